/*
 * Keeps two sets of avatars: built-in ones decoded from serialized TextAssets, and user-made
 * editor avatars saved through PlatformManager under one file name. Load adds the built-in set
 * once and starts an asynchronous read of the editor file. Update polls until that read is done,
 * then CompleteReadAvatars installs the result and the EditorAvatarsLoaded event fires. Each set
 * is held as an entry list plus a name-to-data dictionary, and UpdateAvatarLists rebuilds a
 * combined list, editor entries first. Lookups by an unknown name fall back to a random avatar
 * from the combined list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarManager : SceneSingleton<AvatarManager>
{
	[SerializeField]
	private TextAsset[] m_gameAvatars;

	private Dictionary<string, AvatarData> m_editorAvatarsByName = new Dictionary<string, AvatarData>();
	private Dictionary<string, AvatarData> m_gameAvatarsByName = new Dictionary<string, AvatarData>();
    private AvatarLists m_allAvatarsLists = new AvatarLists();
    private AvatarLists m_gameAvatarLists = new AvatarLists();
	private AvatarLists m_editorAvatarLists = new AvatarLists();

    private const string AvatarsFilename = "UserAvatars";

	private bool m_bLoadDone = false;
	public const string EVENT_EDITOR_AVATARS_LOADED = "EditorAvatarsLoaded";

	public void Load()
	{
		// The built-in avatars are added only once, by the first call; a later Reload only reads
		// the editor saves again.
		if(m_gameAvatarLists.m_avatars.Count == 0)
		{
			foreach(TextAsset avatar in m_gameAvatars)
			{
				AvatarEntry entry = new AvatarEntry();
				entry.m_avatarName = avatar.name;
				entry.m_avatarData = AvatarData.LoadFromBinary(avatar);
				entry.m_avatarType = SuperAvatar.eAvatarType.GAME;

				m_gameAvatarsByName[avatar.name] = entry.m_avatarData;
				m_gameAvatarLists.m_avatars.Add(entry);
			}

			UpdateAvatarLists();
		}

		// Cleared before the read starts, so Update completes the read again after a Reload.
		m_bLoadDone = false;

		//Read all editor saves
        PlatformManager.Current.Load(AvatarsFilename);
	}

	public void Reload()
	{
		Load();
	}


    public void UpdateAvatarLists()
    {
        // Rebuilt from scratch; the combined list is current only after this runs following a
        // change to either set.
        m_allAvatarsLists.m_avatars.Clear();
		m_allAvatarsLists.m_avatars.AddRange(m_editorAvatarLists.m_avatars);
		m_allAvatarsLists.m_avatars.AddRange(m_gameAvatarLists.m_avatars);
    }

    public void CompleteReadAvatars()
	{
        try
        {
            AvatarLists editorRead = PlatformManager.Current.GetLoadedGame<AvatarLists>(AvatarsFilename); 

	        // A null result leaves the editor avatars already loaded in place.
	        if(editorRead != null)
	        {
				// Replaces the list object itself, so lists handed out earlier by GetEditorAvatars
				// keep pointing at the previous one.
				m_editorAvatarLists = editorRead;
	            for (int i = 0; i < m_editorAvatarLists.m_avatars.Count; i++)
	            {
                    m_editorAvatarLists.m_avatars[i].m_avatarData.FixStuff();
                    // When names repeat, the later entry wins in the dictionary.
                    m_editorAvatarsByName[m_editorAvatarLists.m_avatars[i].m_avatarName] = m_editorAvatarLists.m_avatars[i].m_avatarData;
	            }
	            
                UpdateAvatarLists();

                Debug.Log("Avatars Read: " + m_editorAvatarLists.m_avatars.Count);
	            OnScreenLog.Add("Avatars Read: " + m_editorAvatarLists.m_avatars.Count);
	        }
	        else
	        {
	            OnScreenLog.Add("No Avatars Loaded");
	        }
        }
        catch(Exception e)
        {
            // Exceptions are caught and shown on screen, not rethrown.
            OnScreenLog.Add("Exception reading avatars: " + e.Message);
        }
    }

	public void SaveEditorAvatars()
	{
		OnScreenLog.Add("SaveEditorAvatars");
        // Writes the whole editor list as one object.
        PlatformManager.Current.Save(m_editorAvatarLists, AvatarsFilename, true);
    }

	public void SetEditorAvatar(string avatarName, AvatarData avatarData)
	{
		// A new name is appended and the editor list is re-sorted by name with string.CompareTo; a
		// known name has its data replaced in place, without reordering.
		if( ! m_editorAvatarsByName.ContainsKey(avatarName))
		{
			m_editorAvatarLists.m_avatars.Add(new AvatarEntry(avatarName, avatarData, SuperAvatar.eAvatarType.EDITOR));
			m_editorAvatarLists.m_avatars.Sort(delegate(AvatarEntry o1, AvatarEntry o2) { return o1.m_avatarName.CompareTo(o2.m_avatarName); } );
			
			UpdateAvatarLists();
		}
		else
		{
			for(int i = 0; i < m_allAvatarsLists.m_avatars.Count; ++i)
			{
				if(m_allAvatarsLists.m_avatars[i].m_avatarType == SuperAvatar.eAvatarType.EDITOR &&
				   m_allAvatarsLists.m_avatars[i].m_avatarName == avatarName)
				{
					m_allAvatarsLists.m_avatars[i].m_avatarData = avatarData;
					break;
				}
			}

			for(int i = 0; i < m_editorAvatarLists.m_avatars.Count; ++i)
			{
				if(m_editorAvatarLists.m_avatars[i].m_avatarName == avatarName)
				{
					m_editorAvatarLists.m_avatars[i].m_avatarData = avatarData;
					break;
				}
			}
		}

		// Only updates memory; SaveEditorAvatars writes it out.
		m_editorAvatarsByName[avatarName] = avatarData;
	}

	public string GetRandomGameAvatarName()
	{
		// Draws from the asset array, so only built-in names come back.
		return UnityUtils.getRandom(m_gameAvatars).name;
	}

	public AvatarData GetGameAvatar(string avatarName)
	{
		if(m_gameAvatarsByName.ContainsKey(avatarName))
		{
			return m_gameAvatarsByName[avatarName];
		}

		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar().m_avatarData;
	}

	public AvatarData GetEditorAvatar(string avatarName)
	{
		if(m_editorAvatarsByName.ContainsKey(avatarName))
		{
			return m_editorAvatarsByName[avatarName];
		}

		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar().m_avatarData;
	}

	public AvatarData GetAvatar(string avatarName)
	{
		// Built-in names are checked first, so if both sets hold a name the built-in avatar is
		// returned.
		if(m_gameAvatarsByName.ContainsKey(avatarName))
		{
			return m_gameAvatarsByName[avatarName];
		}
		if(m_editorAvatarsByName.ContainsKey(avatarName))
		{
			return m_editorAvatarsByName[avatarName];
		}

		Debug.LogWarning("Avatar not found. Returning a random one.");
		return GetRandomAvatar().m_avatarData;
	}

	public AvatarData GetAvatar(string avatarName, SuperAvatar.eAvatarType avatarType)
	{
		// A null or empty name, or a type other than GAME and EDITOR, yields a random avatar.
		if (avatarName == null || avatarName.Length == 0)
			return GetRandomAvatar().m_avatarData;

		switch(avatarType)
		{
			case(SuperAvatar.eAvatarType.GAME): return GetGameAvatar(avatarName);
			case(SuperAvatar.eAvatarType.EDITOR): return GetEditorAvatar(avatarName);
		}

		return GetRandomAvatar().m_avatarData;
	}

	public AvatarEntry GetRandomAvatar()
	{
		// The integer Range excludes its upper bound, so every index from 0 to Count - 1 can come
		// up.
		int chosenAvatar = UnityEngine.Random.Range(0, m_allAvatarsLists.m_avatars.Count);

		return m_allAvatarsLists.m_avatars[chosenAvatar];
	}

	static public int GetIndexInList(List<AvatarEntry> avatarList, string avatarName)
	{
		// Returns the first match by name, or -1.
		for(int i = 0; i < avatarList.Count; ++i)
		{
			if(avatarList[i].m_avatarName == avatarName)
			{
				return i;
			}
		}

		return -1;
	}

	static public int GetIndexInList(List<AvatarEntry> avatarList, string avatarName, SuperAvatar.eAvatarType avatarType)
	{
		for(int i = 0; i < avatarList.Count; ++i)
		{
			if(avatarList[i].m_avatarName == avatarName &&
				avatarList[i].m_avatarType == avatarType)
			{
				return i;
			}
		}

		return -1;
	}

	public void DeleteEditorAvatar(string avatarName)
	{
		// An unknown name changes nothing and triggers no save.
		int index = GetIndexInList(m_editorAvatarLists.m_avatars, avatarName);
		if(index > -1)
		{
			m_editorAvatarLists.m_avatars.RemoveAt(index);
			m_editorAvatarsByName.Remove(avatarName);

			UpdateAvatarLists();
			// The deletion is written out at once.
			SaveEditorAvatars();
		}
	}

	public bool ExistAvatar(string avatarName)
	{
		return ExistsGameAvatar(avatarName) || ExistsEditorAvatar(avatarName);
	}

	public bool ExistsEditorAvatar(string avatarName)
	{
		return GetIndexInList(m_editorAvatarLists.m_avatars, avatarName) > -1;
	}

	public bool ExistsGameAvatar(string avatarName)
	{
		return GetIndexInList(m_gameAvatarLists.m_avatars, avatarName) > -1;
	}

	public int GetEditorAvatarsCount()
	{
		return m_editorAvatarLists.m_avatars.Count;
	}

	public void GetEditorAvatars(ref List<AvatarEntry> allAvatars)
	{
        // Hands back the live list, not a copy, so the caller sees later in-place changes.
        allAvatars = m_editorAvatarLists.m_avatars;
	}

	public List<AvatarEntry> GetEditorAvatars()
	{
		return m_editorAvatarLists.m_avatars;
	}

	public List<AvatarEntry> GetAllAvatars()
	{
		return m_allAvatarsLists.m_avatars;
	}

	public List<string> GetEditorAvatarNames()
	{
		List<string> names = new List<string>();

		for(int i = 0; i < m_editorAvatarLists.m_avatars.Count; ++i)
		{
            names.Add(m_editorAvatarLists.m_avatars[i].m_avatarName);
		}			

		return names;
	}

	public void Update()
	{
		// The flag makes the completion run once per Load until Load clears it again.
		if(!m_bLoadDone && PlatformManager.Current.IsLoadDone(AvatarsFilename))
		{	
			OnScreenLog.Add("CompleteReadAvatars");
			CompleteReadAvatars();
			m_bLoadDone = true;
			// Raised even when the read returned nothing or threw.
			Singleton<EventManager>.Instance.TriggerEvent(EVENT_EDITOR_AVATARS_LOADED);
		}
	}

	public bool IsLoadDone()
	{
		return m_bLoadDone;
	}
    
	/// <summary>
	/// Name, data and source type of one avatar; serializable so the editor list can be saved.
	/// </summary>
	[Serializable]
	public class AvatarEntry
	{
		public AvatarEntry()
		{
		}

		public AvatarEntry(string avatarName, AvatarData avatarData, SuperAvatar.eAvatarType avatarType)
		{
			m_avatarName = avatarName;
			m_avatarData = avatarData;
			m_avatarType = avatarType;
		}

		public AvatarData m_avatarData;
		public string m_avatarName;
		public SuperAvatar.eAvatarType m_avatarType;
	}

    /// <summary>
    /// Wraps the list so it is saved and loaded as one object.
    /// </summary>
    [Serializable]
    private class AvatarLists
    {
        public List<AvatarEntry> m_avatars = new List<AvatarEntry>();
    }
	
}
