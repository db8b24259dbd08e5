using UnityEngine;
using System;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : SceneSingleton<SteamManager>
{
	/// <summary>
	/// Stays set until StoreStats succeeds, so Update keeps retrying.
	/// </summary>
	[HideInInspector]
	public bool m_bStoreStats = false;
	
	/// <summary>
	/// Passed to RestartAppIfNecessary, so it must be this game's Steam app ID.
	/// </summary>
	public uint m_iAppId = 0;
	
	/// <summary>
	/// Static so it survives scene loads. It is set only after a successful Init, so a failed Init
	/// does not block a later attempt.
	/// </summary>
	private static bool s_EverInialized = false;
	private bool m_bInitialized = false;
	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	private CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	/// <summary>
	/// Read through the scene singleton instance, not necessarily this object.
	/// </summary>
	public static bool Initialized { get { return SceneSingleton<SteamManager>.Instance.m_bInitialized; } }

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	public void unlockAchievement(Achievement _oAchievement)
	{
		// Only marks the achievement locally; it reaches the server when a later Update stores
		// stats.
		SteamUserStats.SetAchievement(_oAchievement.m_name);
		m_bStoreStats = true;
	}

	static void SteamAPIDebugTextHook( int nSeverity, System.Text.StringBuilder pchDebugText )
	{
		Debug.LogWarning( pchDebugText );
	}

	public override void Awake()
	{
		base.Awake();
		// Only one instance of SteamManager at a time!
		if (SteamManager.s_EverInialized)
		{
			// This is almost always an error.
			// The most common case of this happening is one of the Unity scenes containing the
			// SteamManager gets loaded twice.
			throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
		}

		// These checks only log an error; startup carries on.
		if (!Packsize.Test())
		{
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}
		
		if (!DllCheck.Test())
		{
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try
		{
			// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
			// Steam client and also launches the game again.
			if (SteamAPI.RestartAppIfNecessary((AppId_t)m_iAppId))
			{
				// The relaunched process takes over, so this one stops here without initializing.
				Application.Quit();
				return;
			}
		}
		catch (System.DllNotFoundException e) 
		{ // We catch this exception here, as it will be the first occurence of it.
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
			
			Application.Quit();
			return;
		}

		// Initializes the Steamworks API.
		// If this returns false then this indicates one of the following conditions:
		// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
		// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
		// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
		// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
		// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
		// Valve's documentation for this is located here:
		// https://partner.steamgames.com/documentation/bootstrap_issue
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}
		
		SteamManager.s_EverInialized = true;
	}

	// This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
	void OnEnable()
	{
		if (!m_bInitialized)
			return;

		if (m_SteamAPIWarningMessageHook == null)
		{
			// Set up our callback to recieve warning messages from Steam.
			// You must launch with "-debug_steamapi" in the launch args to recieve warnings.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}

		// Used to drop callbacks meant for other game IDs.
		m_GameID = new CGameID(SteamUtils.GetAppID());

		// Kept in fields so the callbacks stay registered and are not collected.
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create( OnUserStatsReceived );
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create( OnAchievementStored );

		// Reset so stats are requested again after a re-enable.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}

	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if ( !Initialized ) { return; }
		if ( (ulong)m_GameID == pCallback.m_nGameID )
		{
			if ( EResult.k_EResultOK == pCallback.m_eResult )
			{
				Debug.Log( "Received stats and achievements from Steam\n" );
				m_bStatsValid = true;
				// Achievements completed before the stats arrived, or while Steam was away, are set now.
				StateMachineSingleton<AchievementsManager>.Instance.ReGiveAchievements();
			}
			else
			{
				Debug.Log( "RequestStats - failed, " + pCallback.m_eResult );
			}
		}
	}

	void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		if ( (ulong)m_GameID == pCallback.m_nGameID )
		{
			// A maximum progress of zero marks a full unlock rather than a progress update.
			if ( 0 == pCallback.m_nMaxProgress )
			{
				Debug.Log( "Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!" );
			}
			else
			{
				Debug.Log( "Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")" );
			}
		}
	}

	// OnApplicationQuit gets called too early to shutdown the SteamAPI.
	// Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
	// Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
	void OnDestroy()
	{
		if (!m_bInitialized)
			return;

		SteamAPI.Shutdown();
	}

	void Update()
	{
		if (!m_bInitialized)
			return;

		// Pending requests and stores go out before this frame's callbacks are run.
		updateStatsAndAchievements();

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}
	
	private void updateStatsAndAchievements()
	{
		// Stats are requested once. A false result leaves the flag unset, so the request is
		// retried next frame.
		if ( !m_bRequestedStats )
		{
			if ( !Initialized )
			{
				// Cannot request stats, but don't want to get stuck trying
				// repeatedly
				m_bRequestedStats = true;
				return;
			}
			bool bSuccess = SteamUserStats.RequestCurrentStats();

			// This function should only return false if we weren't logged in, and we
			// already checked that.  But handle it being false again anyway.
			m_bRequestedStats = bSuccess;
		}

		if ( m_bStoreStats )
		{
			// Stat names must match the stats defined for this app on Steam; the values come from
			// the save data.
			SteamUserStats.SetStat( "Goals", SceneSingleton<DataManager>.Instance.m_saveData.m_goalsScored );
			SteamUserStats.SetStat( "UniqueWTTournaments", SceneSingleton<DataManager>.Instance.m_saveData.m_uniqueWTTournaments );
			SteamUserStats.SetStat( "WoodHits", SceneSingleton<DataManager>.Instance.m_saveData.m_woodHits );
			SteamUserStats.SetStat( "AvatarsCreated", SceneSingleton<DataManager>.Instance.m_saveData.m_avatarsCreated );

			bool bSuccess = SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try
			// again later.
			m_bStoreStats = !bSuccess;
		}
	}
}
