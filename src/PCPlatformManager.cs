/*
 * Stores save slots as files. Load reads one slot's file in full and keeps the bytes in m_dLoaded.
 * IsLoadDone then reports true straight away, and GetLoadedGame deserializes those bytes on
 * request. Save serializes and writes a file directly and does not touch m_dLoaded, so
 * GetLoadedGame keeps returning what the last Load read. Callers must call Load before IsLoadDone
 * or GetLoadedGame can see a slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The PC (Steam) platform: each save slot is a file under the persistent data folder, written with
/// BinaryFormatter and read back through VersionDeserializationBinder. Reads finish at once.
/// </summary>
public class PCPlatformManager : PlatformManagerSingleton<PCPlatformManager>
{
    // The bytes read by the last Load of each slot; null when there was no file.
    Dictionary<string, byte[]> m_dLoaded = new Dictionary<string, byte[]>();

    //====================================================================================================================
    public PCPlatformManager()
    {
        // Limits this platform reports through the base class properties.
        MaxAvatars = 100;
        MaxTeams = 100;
        MaxPlayers = 4;
        MaxTournaments = 20;
    }
    //====================================================================================================================
    public static string getFolder()
    {
        return Path.Combine(Application.persistentDataPath, DataManager.FOLDERNAME);
    }
    //====================================================================================================================
    public override void Load(string _sFileName)
    {
        string sPath = Path.Combine(getFolder(), _sFileName);
        byte[] abData = null;
        try
        {
            // A missing file is not an error: the slot is recorded with null bytes.
            if (File.Exists(sPath))
                abData = File.ReadAllBytes(sPath);
        }
        catch (Exception e)
        {
            Debug.LogError("Can't read " + sPath + ": " + e.Message);
        }
        // Stored even when reading failed, so IsLoadDone turns true and GetLoadedGame returns null
        // instead of waiting forever.
        m_dLoaded[_sFileName] = abData;
    }
    //====================================================================================================================
    public override bool IsLoadDone(string _sFileName)
    {
        // True from the first Load of a slot on, since entries are never removed.
        return m_dLoaded.ContainsKey(_sFileName);
    }
    //====================================================================================================================
    public override T GetLoadedGame<T>(string _sFileName)
    {
        byte[] abData;
        // No Load yet, or no readable file, gives null.
        if (!m_dLoaded.TryGetValue(_sFileName, out abData) || abData == null)
            return null;

        try
        {
            BinaryFormatter oFormatter = new BinaryFormatter();
            // Every type in the stream is resolved through VersionDeserializationBinder.
            oFormatter.Binder = new VersionDeserializationBinder();
            using (MemoryStream oStream = new MemoryStream(abData))
                return oFormatter.Deserialize(oStream) as T;
        }
        catch (Exception e)
        {
            // Corrupt data, or a stream whose root is not a T, ends in null; the "as" cast gives
            // null rather than throwing on a type mismatch.
            Debug.LogError("Can't read save " + _sFileName + ": " + e.Message);
            return null;
        }
    }
    //====================================================================================================================
    public override void Save(object _oData, string _sFileName, bool _bUserData)
    {
        string sFolder = getFolder();
        // Creates the save folder on first save and does nothing when it already exists.
        Directory.CreateDirectory(sFolder);

        using (MemoryStream oStream = new MemoryStream())
        {
            // The whole object graph is serialized into memory first, then written in one call
            // that replaces any existing file.
            new BinaryFormatter().Serialize(oStream, _oData);
            File.WriteAllBytes(Path.Combine(sFolder, _sFileName), oStream.ToArray());
        }
    }
    //====================================================================================================================
    public override void UnlockChallenge(Achievement _oAchievement)
    {
        // Achievements are passed to Steam only once SteamManager has initialized; otherwise the
        // call does nothing.
        if (SteamManager.Initialized)
            SteamManager.Instance.unlockAchievement(_oAchievement);
    }
}
