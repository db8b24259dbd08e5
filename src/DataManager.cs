/*
 * Holds the game's save data and drives its asynchronous load through the current platform. Load
 * starts the request, Update polls each frame until the platform reports completion, and
 * CompleteLoad then takes the result, falling back to first-time defaults when it is null.
 * SaveGame passes the current data, or a fresh SaveData, back to the platform. Also gathers screen
 * resolutions that are distinct by width and height.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager : SceneSingleton<DataManager>
{
    public const string FOLDERNAME = "SuperSoccerBlast";
    public const string SAVEDATA_FILENAME = "SavedGame";

    public SaveData m_saveData;

    private bool m_loadDone = false;

    public void InitializeVolumes()
    {
        // Both calls dereference m_saveData, so this must run only after CompleteLoad has set it.
        m_saveData.SetMusicVolume();
        m_saveData.SetSoundVolume();
    }

    public void Load()
    {
        m_loadDone = false;
        PlatformManager.Current.Load (SAVEDATA_FILENAME);
    }

    public void Reload()
    {
        Load();
    }
        
    public bool IsLoadDone()
    {
        return m_loadDone;
    }

    public void Update()
    {
        if (!m_loadDone)
        {
            if (PlatformManager.Current.IsLoadDone(SAVEDATA_FILENAME))
            {
                CompleteLoad ();
            }
        }
    }

    public void CompleteLoad()
    {
        m_saveData = PlatformManager.Current.GetLoadedGame<SaveData> (SAVEDATA_FILENAME);

        m_loadDone = true;

        if (m_saveData == null)
        {
            m_saveData = new SaveData ();
            m_saveData.FirstTimeInitialize ();
        }

        m_saveData.OnLoadCompleted ();
    }

    public void SaveGame()
    {
        var gameData = m_saveData != null ? m_saveData : new SaveData ();

        PlatformManager.Current.Save (gameData, SAVEDATA_FILENAME, false);
    }

    private List<Resolution> m_resolutions = new List<Resolution>();

    public void InitializeResolutions()
    {
        foreach (var resolution in Screen.resolutions)
        {
            // Screen.resolutions can list one size several times at different refresh rates, so
            // only the first entry per width and height is kept, and repeated calls add nothing
            // new.
            if (!ContainsResolution(resolution))
            {
                m_resolutions.Add(resolution);
            }
        }
    }

    private bool ContainsResolution(Resolution resolution)
    {
        foreach (var res in m_resolutions)
        {
            if (res.width == resolution.width && res.height == resolution.height)
            {
                return true;
            }
        }

        return false;
    }

    public List<Resolution> GetResolutions()
    {
        return m_resolutions;
    }
}
