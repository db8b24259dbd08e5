/*
 * Two scene singletons supply display data from assets. FlagManager keeps a list of flag sprites
 * and a parallel array of display names. Both are rebuilt in the editor when m_update is switched
 * on: OnDrawGizmos sorts the sprites by name and then derives one name per sprite. NameGenerator
 * splits four text assets into arrays of lines, once and on first use. It then builds random
 * person names (first name plus surname) and random team names from those arrays.
 */
using UnityEngine;

public class FlagManager : SceneSingleton<FlagManager>
{
    [SerializeField] string[] m_flagsNames;
    [SerializeField] System.Collections.Generic.List<Sprite> m_flags = new System.Collections.Generic.List<Sprite>();
    public bool m_update = false;
    
    /// <summary>
    /// Reads the cached array filled in OnDrawGizmos without a bounds check, so it lines up with
    /// GetFlag only after a rebuild has run.
    /// </summary>
    public string GetFlagName(int index)
    {
        return m_flagsNames[index];
    }

    string CalculateFlagName(int index)
    {
        string flagName = m_flags[index].name;
        // If the sprite name has no underscore, IndexOf gives -1 and the whole name is kept. For a
        // sprite named "flag_new-zealand", the substring is "new-zealand", which becomes "new
        // zealand" on the next step.
        int startIndex = flagName.IndexOf("_") + 1;
        string substring = flagName.Substring(startIndex);
        // Replace hyphens with spaces
        substring = substring.Replace("-", " ");

        // Convert the first letter to capital
        substring = UnityUtils.firstLetterToUpper(substring);
        return substring;
    }


    /// <summary>
    /// Unlike GetFlagName, an out-of-range index is logged and yields null instead of throwing.
    /// </summary>
    public Sprite GetFlag(int flagIndex)
    {
        if (flagIndex >= 0 && flagIndex < m_flags.Count)
            return m_flags[flagIndex];

        Debug.Log("FlagManager error: " + flagIndex);
        return null;
    }

    public int GetRandomIndex()
    {
        // The integer overload of Random.Range excludes the upper bound, so the result is 0 to
        // Count-1. An empty list gives 0, which GetFlag then rejects.
        return Random.Range(0, m_flags.Count);
    }

    /// <summary>
    /// m_update works as a one-shot switch: it is cleared before the rebuild, so ticking it once
    /// rebuilds once.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (m_update)
        {
            m_update = false;

            // Sorting has to happen before the names are computed so that m_flagsNames[i]
            // describes m_flags[i]. Any index stored before a rebuild may point to a different
            // flag afterwards.
            m_flags.Sort(delegate (Sprite s1, Sprite s2)
            {
                return s1.name.CompareTo(s2.name);
            });

            m_flagsNames = new string[m_flags.Count];

            for(int i = 0; i < m_flagsNames.Length; i++)
            {
                m_flagsNames[i] = CalculateFlagName(i);
            }
        }
    }
}

public class NameGenerator : SceneSingleton<NameGenerator>
{
    private bool m_initialized = false;
    public TextAsset m_maleNames;
    public TextAsset m_femaleNames;
    public TextAsset m_surnames;
    public TextAsset m_teamNames;

    [SerializeField] string[] m_maleNameList;
    [SerializeField] string[] m_femaleNameList;
    [SerializeField] string[] m_surnameList;
    [SerializeField] string[] m_teamNameList;

    public void Start()
    {
        if (!m_initialized)
            Initialize();
    }

    /// <summary>
    /// Parsing is skipped when the serialized male list already has entries, so arrays saved by an
    /// earlier UpdateStuff are reused. Only the male list is checked.
    /// </summary>
    public void Initialize()
    {
        m_initialized = true;
        if(m_maleNameList.Length == 0)
            UpdateStuff();
    }

    public string GetName(bool male)
    {
        if(!m_initialized)
            Initialize();

        if (male)
            return m_maleNameList[Random.Range(0, m_maleNameList.Length)] + " " + m_surnameList[Random.Range(0, m_surnameList.Length)];

        return m_femaleNameList[Random.Range(0, m_femaleNameList.Length)] + " " + m_surnameList[Random.Range(0, m_surnameList.Length)];
    }

    public string GetTeamName()
    {
        if (!m_initialized)
            Initialize();

        return m_teamNameList[Random.Range(0, m_teamNameList.Length)];
    }

    public void UpdateStuff()
    {
        // "\r\n" is listed before "\n", so Windows line endings leave no trailing carriage return.
        // RemoveEmptyEntries drops blank lines, so each non-empty line becomes one entry.
        m_maleNameList = m_maleNames.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        m_femaleNameList = m_femaleNames.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        m_surnameList = m_surnames.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        m_teamNameList = m_teamNames.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
