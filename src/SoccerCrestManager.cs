/*
 * Keeps one painted texture per team name in memory and stores them all as one saved dictionary of
 * PNG bytes. Start asks the platform to load that file, Update polls until the load is done and
 * decodes every entry once, and saveCrests encodes the whole dictionary back and saves it over the
 * file.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crests the player paints, by team name, saved through the platform as image bytes.
/// </summary>
public class SoccerCrestManager : SceneSingleton<SoccerCrestManager>
{
    public const string CRESTS_FILENAME = "UserCrests";
    public const int CREST_SIZE = 128;

    Dictionary<string, Texture2D> m_oCrests = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Set on the first frame the platform reports the load as done, even when nothing was saved,
    /// so Update stops polling after a single pass.
    /// </summary>
    bool m_bLoadDone = false;

    //====================================================================================================================
    void Start()
    {
        PlatformManager.Current.Load(CRESTS_FILENAME);
    }
    //====================================================================================================================
    void Update()
    {
        if (m_bLoadDone || !PlatformManager.Current.IsLoadDone(CRESTS_FILENAME))
            return;

        m_bLoadDone = true;
        Dictionary<string, byte[]> oSaved = PlatformManager.Current.GetLoadedGame<Dictionary<string, byte[]>>(CRESTS_FILENAME);
        if (oSaved == null)
            return;
        foreach (KeyValuePair<string, byte[]> oCrest in oSaved)
        {
            Texture2D oTexture = newCrestTexture();
            // LoadImage takes its size from the image, so the 128 square holds only for crests
            // saved at that size; bytes that fail to decode are skipped and that team has no
            // crest.
            if (oTexture.LoadImage(oCrest.Value))
                setCrest(oCrest.Key, oTexture);
        }
    }
    //====================================================================================================================
    public bool IsLoadDone()
    {
        return m_bLoadDone;
    }
    //====================================================================================================================
    public static Texture2D newCrestTexture()
    {
        return new Texture2D(CREST_SIZE, CREST_SIZE, TextureFormat.ARGB32, true);
    }
    //====================================================================================================================
    public void setCrest(string _sTeamName, Texture2D _oTexture)
    {
        // The texture is named after its team, and a second call for the same name replaces the
        // earlier texture in the dictionary.
        _oTexture.name = _sTeamName;
        m_oCrests[_sTeamName] = _oTexture;
    }
    //====================================================================================================================
    // The painted crest of the team, or null.
    public Texture2D getCrest(string _sTeamName)
    {
        Texture2D oTexture;
        // The null check comes first because a Dictionary lookup with a null key throws.
        return _sTeamName != null && m_oCrests.TryGetValue(_sTeamName, out oTexture) ? oTexture : null;
    }
    //====================================================================================================================
    public void saveCrests()
    {
        Dictionary<string, byte[]> oSaved = new Dictionary<string, byte[]>();
        foreach (KeyValuePair<string, Texture2D> oCrest in m_oCrests)
            oSaved[oCrest.Key] = oCrest.Value.EncodeToPNG();
        PlatformManager.Current.Save(oSaved, CRESTS_FILENAME, true);
    }
}
