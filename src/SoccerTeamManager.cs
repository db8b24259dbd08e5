/*
 * Builds the team list from a text asset in Awake. The parsed built-in teams are kept apart,
 * clones of them go into the live list, and the saved list is merged in once the platform load
 * started in Start finishes. Everything else reads or changes that live list: grouping and name
 * lookups, random and duplicated teams, and saveTeams writing the whole list back. Edit mode holds
 * one live team plus a clone taken when editing starts; the dirty check compares the two, revert
 * copies the clone back, and the restore copies from the untouched built-in team that the edited
 * one names as its source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Owns every team: the built-in ones read from a text asset (one team a line, see Data/Teams.txt) and the
/// player's, saved through the platform together with the changes made to built-in ones. Keeps one team in
/// edit mode with a backup, for the dirty check and revert.
/// </summary>
public class SoccerTeamManager : SceneSingleton<SoccerTeamManager>
{
    public const string USER_AVATARS_GROUP = "My players";
    public const string FAVOURITES_GROUP = "Favourites";
    public const string NEW_TEAMS_GROUP = "My teams";
    public const string TEAMS_FILENAME = "UserTeams";

    /// <summary>
    /// Read only in Awake; each line that is neither empty nor starting with # must parse as a
    /// team, or parsing throws.
    /// </summary>
    public TextAsset m_oGameTeams;

    List<SoccerTeam> m_aoTeams = new List<SoccerTeam>();
    // The built-in teams as read, untouched: the originals that copies are restored to.
    List<SoccerTeam> m_aoOriginalTeams = new List<SoccerTeam>();
    /// <summary>
    /// The team being edited is a live entry of the list, so edits show wherever it is used; the
    /// backup is a clone, so it keeps the values from when editing started or was last saved.
    /// </summary>
    SoccerTeam m_oTeamInEditMode;
    SoccerTeam m_oTeamInEditModeBackup;
    bool m_bLoadDone = false;

    //====================================================================================================================
    public override void Awake()
    {
        base.Awake();
        // Both Windows and Unix line ends are split on and blank lines are dropped, so the asset
        // can be saved with either.
        foreach (string sLine in m_oGameTeams.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (!sLine.StartsWith("#"))
                m_aoOriginalTeams.Add(parseTeam(sLine));
        }
        // The live list holds clones, so edits to it never reach m_aoOriginalTeams, which the
        // restore to the original state reads.
        foreach (SoccerTeam oTeam in m_aoOriginalTeams)
            m_aoTeams.Add(oTeam.clone());
    }
    //====================================================================================================================
    void Start()
    {
        PlatformManager.Current.Load(TEAMS_FILENAME);
    }
    //====================================================================================================================
    // The saved list holds every team: built-in ones replace theirs by id, the player's are added.
    void Update()
    {
        if (m_bLoadDone || !PlatformManager.Current.IsLoadDone(TEAMS_FILENAME))
            return;

        // Set before the null check, so a missing or unreadable save still ends the polling and
        // counts as loaded.
        m_bLoadDone = true;
        List<SoccerTeam> aoSaved = PlatformManager.Current.GetLoadedGame<List<SoccerTeam>>(TEAMS_FILENAME);
        if (aoSaved == null)
            return;
        foreach (SoccerTeam oTeam in aoSaved)
        {
            // A saved built-in team replaces the clone with its id, and one whose id no longer
            // appears in the asset is dropped; player teams are appended whatever their id.
            int iIndex = m_aoTeams.FindIndex(o => o.m_iId == oTeam.m_iId);
            if (oTeam.isUserTeam())
                m_aoTeams.Add(oTeam);
            else if (iIndex >= 0)
                m_aoTeams[iIndex] = oTeam;
        }
    }
    //====================================================================================================================
    public bool IsLoadDone()
    {
        return m_bLoadDone;
    }
    //====================================================================================================================
    public void saveTeams()
    {
        PlatformManager.Current.Save(m_aoTeams, TEAMS_FILENAME, true);
    }
    //====================================================================================================================
    // Groups.
    //====================================================================================================================
    public List<string> getGroupNames()
    {
        // Groups come in the order of their first team, with the two fixed groups always appended
        // at the end, even when no team is in them.
        List<string> asGroups = new List<string>();
        foreach (SoccerTeam oTeam in m_aoTeams)
        {
            if (!asGroups.Contains(oTeam.m_oGroup))
                asGroups.Add(oTeam.m_oGroup);
        }
        asGroups.Add(FAVOURITES_GROUP);
        asGroups.Add(USER_AVATARS_GROUP);
        return asGroups;
    }
    //====================================================================================================================
    public List<SoccerTeam> getTeamsFromGroup(string _sGroup)
    {
        // Favourites is not a stored group: it gathers flagged teams from every group.
        if (_sGroup == FAVOURITES_GROUP)
            return m_aoTeams.FindAll(o => o.m_bFavorite);
        return m_aoTeams.FindAll(o => o.m_oGroup == _sGroup);
    }
    //====================================================================================================================
    public List<string> getTeamNamesFromGroup(string _sGroup)
    {
        return getTeamNames(getTeamsFromGroup(_sGroup));
    }
    //====================================================================================================================
    public List<string> getTeamNames(List<SoccerTeam> _aoTeams = null)
    {
        // With no list given, the names of every team, in list order.
        return (_aoTeams ?? m_aoTeams).ConvertAll(o => o.m_oName);
    }
    //====================================================================================================================
    // Teams.
    //====================================================================================================================
    public List<SoccerTeam> getTeams()
    {
        // A new list, so callers can add or remove entries without changing the manager's, though
        // the teams in it are the same objects.
        return new List<SoccerTeam>(m_aoTeams);
    }
    //====================================================================================================================
    public int getTeamCount()
    {
        return m_aoTeams.Count;
    }
    //====================================================================================================================
    // The team of that name (in that group, when one is given), or null.
    public SoccerTeam getTeamNoRandom(string _sName, string _sGroup = null)
    {
        return m_aoTeams.Find(o => o.m_oName == _sName && (_sGroup == null || o.m_oGroup == _sGroup));
    }
    //====================================================================================================================
    // As getTeamNoRandom, but any team when none matches.
    public SoccerTeam getTeam(string _sName, string _sGroup)
    {
        // Random.Range with ints excludes its upper bound, so any index from 0 to Count - 1 may
        // come back; null only when there are no teams.
        return getTeamNoRandom(_sName, _sGroup) ?? (m_aoTeams.Count > 0 ? m_aoTeams[UnityEngine.Random.Range(0, m_aoTeams.Count)] : null);
    }
    //====================================================================================================================
    public SoccerTeam getTeamWithAvatar(SuperAvatar.eAvatarType _eType, string _sAvatarName)
    {
        // The first team with a member of that avatar type and name, or null.
        return m_aoTeams.Find(o => Array.Exists(o.m_aoMembers, m => m.m_avatarType == _eType && m.m_avatarName == _sAvatarName));
    }
    //====================================================================================================================
    public void AddTeam(SoccerTeam _oTeam)
    {
        m_aoTeams.Add(_oTeam);
    }
    //====================================================================================================================
    public void RemoveTeam(SoccerTeam _oTeam)
    {
        m_aoTeams.Remove(_oTeam);
    }
    //====================================================================================================================
    // A new team that is not in the list: a free generated name, built-in players and a random kit.
    public SoccerTeam createRandomTeam()
    {
        SoccerTeam oTeam = new SoccerTeam();
        // The generated name goes to getUniqueName together with every current team name.
        oTeam.m_oName = UnityUtils.getUniqueName(SceneSingleton<NameGenerator>.Instance.GetTeamName(), getTeamNames().ToArray());
        oTeam.m_oGroup = NEW_TEAMS_GROUP;
        // The away kit swaps the home colours, and the goalkeeper gets a fresh primary colour with
        // the team's secondary.
        Color oPrimary = randomColor();
        Color oSecondary = randomColor();
        oTeam.m_oAvatarTeamData = newKit(oPrimary, oSecondary);
        oTeam.m_oAwayColorsTeamData = newKit(oSecondary, oPrimary);
        oTeam.m_oGoalkeeperTeamData = newKit(randomColor(), oSecondary);

        List<string> asUsed = new List<string>();
        oTeam.m_aoMembers = new SoccerTeam.SoccerTeamMember[SoccerTeam.MEMBERS];
        for (int i = 0; i < SoccerTeam.MEMBERS; i++)
        {
            string sName = SceneSingleton<AvatarManager>.Instance.GetRandomGameAvatarName();
            // Up to ten more draws to avoid a name already in the team; if all of them repeat, the
            // repeat is kept.
            for (int iTry = 0; iTry < 10 && asUsed.Contains(sName); iTry++)
                sName = SceneSingleton<AvatarManager>.Instance.GetRandomGameAvatarName();
            asUsed.Add(sName);
            // Shirt numbers run from 1 to MEMBERS in member order.
            oTeam.m_aoMembers[i] = new SoccerTeam.SoccerTeamMember { m_avatarName = sName, m_avatarType = SuperAvatar.eAvatarType.GAME, m_iShirtNumber = i + 1 };
        }
        // The team is neither added nor saved here; callers do that with AddTeam and saveTeams.
        return oTeam;
    }
    //====================================================================================================================
    // A registered copy under a free name, remembering the built-in team it comes from.
    public SoccerTeam DuplicateTeam(SoccerTeam _oTemplate)
    {
        SoccerTeam oTeam = _oTemplate.clone();
        // Every copy gets id 0, so the id no longer ties it to a built-in team; m_iCopyOfId does
        // that instead.
        oTeam.m_iId = 0;
        // A copy of a copy keeps the first source: duplicating built-in team 12 gives m_iCopyOfId
        // 12, and duplicating that copy gives 12 again.
        oTeam.m_iCopyOfId = _oTemplate.isUserTeam() ? _oTemplate.m_iCopyOfId : _oTemplate.m_iId;
        oTeam.m_bFavorite = false;
        oTeam.m_oName = UnityUtils.getUniqueName(_oTemplate.m_oName, getTeamNames().ToArray());
        AddTeam(oTeam);
        // The list is saved at once, so the duplicate persists without another save.
        saveTeams();
        return oTeam;
    }
    //====================================================================================================================
    // Edit mode.
    //====================================================================================================================
    public void setTeamInEditMode(SoccerTeam _oTeam)
    {
        m_oTeamInEditMode = _oTeam;
        // Passing null leaves no team in edit mode and no backup.
        m_oTeamInEditModeBackup = _oTeam != null ? _oTeam.clone() : null;
    }
    //====================================================================================================================
    public SoccerTeam getTeamInEditMode()
    {
        return m_oTeamInEditMode;
    }
    //====================================================================================================================
    public void saveTeamInEditMode()
    {
        saveTeams();
        // Re-entering edit mode with the same team takes a new backup, so right after a save the
        // team no longer counts as dirty.
        setTeamInEditMode(m_oTeamInEditMode);
    }
    //====================================================================================================================
    public bool isTeamInEditModeDirty()
    {
        // False when no team is being edited.
        return m_oTeamInEditMode != null && !m_oTeamInEditMode.sameAs(m_oTeamInEditModeBackup);
    }
    //====================================================================================================================
    // The backup's values go back into the same object, which the screens hold.
    public void revertChangesInTeamEdited()
    {
        if (m_oTeamInEditMode != null)
            m_oTeamInEditMode.copyFrom(m_oTeamInEditModeBackup, true);
    }
    //====================================================================================================================
    // The copy takes back the kits and players of the built-in team it comes from; its name and group stay.
    public void teamInEditModeToOrigialState()
    {
        // Looked up among the untouched originals by the copy's source id; when no original
        // matches, the team is left as it is.
        SoccerTeam oOriginal = m_aoOriginalTeams.Find(o => o.m_iId == m_oTeamInEditMode.m_iCopyOfId);
        if (oOriginal != null)
            m_oTeamInEditMode.copyFrom(oOriginal, false);
    }
    //====================================================================================================================
    // Data.
    //====================================================================================================================
    // id;group;name;home kit;away kit;goalkeeper kit;members (name/number, comma separated).
    static SoccerTeam parseTeam(string _sLine)
    {
        string[] asFields = _sLine.Split(';');
        SoccerTeam oTeam = new SoccerTeam();
        // int.Parse throws on a malformed id or shirt number, and a line with fewer than seven
        // fields throws on the missing index, so one bad line ends the parse of the asset.
        oTeam.m_iId = int.Parse(asFields[0]);
        oTeam.m_oGroup = asFields[1];
        oTeam.m_oName = asFields[2];
        oTeam.m_oAvatarTeamData = parseKit(asFields[3]);
        oTeam.m_oAwayColorsTeamData = parseKit(asFields[4]);
        oTeam.m_oGoalkeeperTeamData = parseKit(asFields[5]);
        // The member count comes from the line, not from SoccerTeam.MEMBERS; each member is
        // written as name/shirt number and is always a built-in avatar.
        string[] asMembers = asFields[6].Split(',');
        oTeam.m_aoMembers = new SoccerTeam.SoccerTeamMember[asMembers.Length];
        for (int i = 0; i < asMembers.Length; i++)
        {
            string[] asMember = asMembers[i].Split('/');
            oTeam.m_aoMembers[i] = new SoccerTeam.SoccerTeamMember { m_avatarName = asMember[0], m_avatarType = SuperAvatar.eAvatarType.GAME, m_iShirtNumber = int.Parse(asMember[1]) };
        }
        return oTeam;
    }
    //====================================================================================================================
    // control=value pairs: #RRGGBB a colour, a number a float, else an asset name.
    static AvatarData parseKit(string _sKit)
    {
        List<SuperAvatar.ControlValue> aoValues = new List<SuperAvatar.ControlValue>();
        foreach (string sPair in _sKit.Split(','))
        {
            string[] asPair = sPair.Split('=');
            float fValue;
            // For example, a value #FF8000 parses as 0xFF8000, giving red 255/255 = 1, green
            // 128/255 ≈ 0.5 and blue 0, with alpha 1.
            if (asPair[1].StartsWith("#"))
            {
                int iRGB = int.Parse(asPair[1].Substring(1), NumberStyles.HexNumber);
                aoValues.Add(new SuperAvatar.ControlValue(asPair[0], new Color((iRGB >> 16 & 255) / 255f, (iRGB >> 8 & 255) / 255f, (iRGB & 255) / 255f)));
            }
            else if (float.TryParse(asPair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                aoValues.Add(new SuperAvatar.ControlValue(asPair[0], fValue));
            else
                aoValues.Add(new SuperAvatar.ControlValue(asPair[0], asPair[1]));
        }
        return new AvatarData { values = aoValues.ToArray() };
    }
    //====================================================================================================================
    static Color randomColor()
    {
        // Each channel is Random.value, from 0 to 1, and alpha is 1.
        return new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
    }
    //====================================================================================================================
    static AvatarData newKit(Color _oPrimary, Color _oSecondary)
    {
        // Shorts take the secondary colour and socks the primary, so an away kit made with swapped
        // colours swaps these too.
        return new AvatarData { values = new SuperAvatar.ControlValue[] {
            new SuperAvatar.ControlValue(SuperAvatar.kTeamShirtColorPrimary, _oPrimary),
            new SuperAvatar.ControlValue("shirtColorSecondary", _oSecondary),
            new SuperAvatar.ControlValue("shortsColor", _oSecondary),
            new SuperAvatar.ControlValue("socksColor", _oPrimary),
            new SuperAvatar.ControlValue(SuperAvatar.kTeamCrest, "") } };
    }
}
