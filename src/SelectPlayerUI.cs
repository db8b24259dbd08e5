/*
 * Drives a three-level player picker (group, team, player) and stages the choice in static fields
 * for the next screen. A caller sets the starting team and member with the static configure.
 * OnEnable restores that selection, or jumps to the user-avatars group when editor avatars exist,
 * then cascades through onGroupChanged, onTeamChanged and onPlayerChanged, which fill the
 * selectors and the avatar and crest previews. Each frame Update refreshes the navigation buttons;
 * on Submit it stores the chosen team and index and raises the global "playerSelected" event,
 * which the listener reads back through getSelected. Avatar-editor players are wrapped in a fresh
 * random team at member 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectPlayerUI : MonoBehaviour
{
	/// <summary>
	/// Previewed player's name and type. A null name means nothing is selectable, and no Continue
	/// is added for it.
	/// </summary>
	public static string m_oAvatarName;
	public static SuperAvatar.eAvatarType m_iAvatarType;

	public bool m_bAllowNewPlayer;

	public ButtonSelector m_oGroupSelector;
	public ButtonSelector m_oTeamSelector;
	public ButtonSelector m_oPlayerSelector;
	public GameObject	  m_oFavoriteMark;

	public Button m_oNewPlayerButton;

	public SuperAvatar m_oCrest;
	public SuperAvatar m_oSuperAvatar;

	/// <summary>
	/// Staged team and member shared by configure, OnEnable, Update and getSelected; being static,
	/// one selection exists across all instances.
	/// </summary>
	private static SoccerTeam m_oSoccerTeam;
	private static int		  m_iMemberIndex;

	public PlayerSelectedEvent m_oPlayerSelectedEvent;

	public CreateNewPlayerEvent m_oCreateNewPlayerEvent;

	private void Awake()
	{
		m_oCrest.InitAvatar();
		m_oSuperAvatar.InitAvatar();        
    }

	public static void configure(SoccerTeam oSoccerTeam, int iMemberIndex)
	{
		m_oSoccerTeam  = oSoccerTeam;

		if(oSoccerTeam != null)
		{
			// Clamped to 0..10, so for example 14 becomes 10; without a team the index is always
			// 0.
			m_iMemberIndex = UnityUtils.clamp(iMemberIndex, 0, 10);
		}
		else
		{
			m_iMemberIndex = 0;
		}     
	}

	/// <summary>
	/// Returns the staged pair and resets it, so a second read yields null and 0 until configure or
	/// Update stages a new one.
	/// </summary>
	public static void getSelected(out SoccerTeam oSoccerTeam, out int iMemberIndex)
	{
		oSoccerTeam = m_oSoccerTeam;
		iMemberIndex = m_iMemberIndex;
		m_oSoccerTeam = null;
		m_iMemberIndex = 0;
	}

	private void OnEnable()
	{
		// Existing editor avatars take priority over a configured team: the picker opens on the
		// user-avatars group at its first player.
		if( SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0 )
		{
			// Select editor avatars
			m_oGroupSelector.m_iSelectedOption = SceneSingleton<SoccerTeamManager>.Instance.getGroupNames().IndexOf(SoccerTeamManager.USER_AVATARS_GROUP);
			m_oPlayerSelector.m_iSelectedOption = 0;
		}
		else if( m_oSoccerTeam != null )
		{
			// Select team used when entering
			m_oGroupSelector.m_iSelectedOption = SceneSingleton<SoccerTeamManager>.Instance.getGroupNames().IndexOf(m_oSoccerTeam.m_oGroup);
			m_oTeamSelector.m_iSelectedOption = SceneSingleton<SoccerTeamManager>.Instance.getTeamNamesFromGroup(m_oSoccerTeam.m_oGroup).IndexOf(m_oSoccerTeam.m_oName);
			m_oPlayerSelector.m_iSelectedOption = m_iMemberIndex;
		}

		// Clears the previous preview before the cascade; onPlayerChanged sets it again once a
		// player is found.
		m_oAvatarName = null;
		m_iAvatarType = SuperAvatar.eAvatarType.GAME;
		m_oGroupSelector.setOptions(SceneSingleton<SoccerTeamManager>.Instance.getGroupNames());
		// The group change rebuilds the team and player lists, so it has to run before the player
		// option is read below.
		onGroupChanged(m_oGroupSelector.getSelectedOption());
		m_oNewPlayerButton.gameObject.SetActive(m_bAllowNewPlayer);
		onPlayerChanged(m_oPlayerSelector.getSelectedOption());
	}

	private void updateNavigationButtons()
	{
	    MenuNavigation.Button iButtons = MenuNavigation.Button.Back;
	    
		// When new players are allowed and editor avatars are below the platform limit,
		// DuplicateAndEdit is shown, or Continue while the new-player button has focus.
		if(m_bAllowNewPlayer && SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() < PlatformManager.Current.MaxAvatars)
	    {
			if(EventSystem.current.currentSelectedGameObject != m_oNewPlayerButton.gameObject)
			{
				iButtons |= MenuNavigation.Button.DuplicateAndEdit;
			}
			else
			{
				iButtons |= MenuNavigation.Button.Continue;
			}
		}

		// Continue is also added whenever a player is previewed.
		iButtons |= (m_oAvatarName != null) ? MenuNavigation.Button.Continue : 0;

		SceneSingleton<MenuNavigation>.Instance.setButtons(iButtons);
	}

	public void onGroupChanged(string oGroupName)
	{
		System.Collections.Generic.List<SoccerTeam> oSoccerTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeamsFromGroup(oGroupName);
		System.Collections.Generic.List<string> oTeamNames = SceneSingleton<SoccerTeamManager>.Instance.getTeamNames(oSoccerTeams);
		m_oTeamSelector.setOptions(oTeamNames);
		// An empty team option means the group has no teams. Only the user-avatars group can still
		// list players then, and it takes them from the avatar manager's editor avatar names.
		bool bTeams = !UnityUtils.isNullOrEmpty(m_oTeamSelector.getSelectedOption());
		bool bPlayers = bTeams;

		if(bTeams)
		{
			onTeamChanged(m_oTeamSelector.getSelectedOption());
		}
		else
		{
			m_oTeamSelector.setOptions(null);

			if(oGroupName == SoccerTeamManager.USER_AVATARS_GROUP)
			{
				System.Collections.Generic.List<string> oEditorAvatarNames = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarNames();
				bPlayers = oEditorAvatarNames.Count > 0;
				if(bPlayers)
				{
					m_oPlayerSelector.setOptions(oEditorAvatarNames);
					onPlayerChanged(m_oPlayerSelector.getSelectedOption());
				}
			}
			else
			{
				// Other empty groups hide the crest, and passing null hides the avatar and clears
				// the staged name.
				m_oCrest.gameObject.SetActive(false);
				onPlayerChanged(null);
			}
		}

		m_oTeamSelector.gameObject.SetActive(bTeams);
		m_oPlayerSelector.gameObject.SetActive(bPlayers);
	}

	public void onTeamChanged(string oTeamName)
	{
		string oGroupName = m_oGroupSelector.getSelectedOption();
		SoccerTeam oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeam(oTeamName, oGroupName);
		m_oPlayerSelector.setOptions(oSoccerTeam.getPlayerNames());
		// The name passed here only decides emptiness; onPlayerChanged previews the member at the
		// player selector's current index.
		onPlayerChanged(oSoccerTeam.m_aoMembers[0].m_avatarName);
	}

	public void onPlayerChanged(string _oPlayerName)
	{                
        m_oSuperAvatar.gameObject.SetActive(!string.IsNullOrEmpty(_oPlayerName));

        if (string.IsNullOrEmpty(_oPlayerName))
		{
			m_oAvatarName = null;
			m_iAvatarType = SuperAvatar.eAvatarType.GAME;
			return;
		}

		string oGroupName = m_oGroupSelector.getSelectedOption();
		string oTeamName = m_oTeamSelector.getSelectedOption();

        // A team option decides the source: team members are taken by selector index, and editor
        // avatars are taken by name.
        if (!string.IsNullOrEmpty(oTeamName))
        {
			SoccerTeam oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeam(oTeamName, oGroupName);
            int iMemberIndex = m_oPlayerSelector.m_iSelectedOption;
			m_oAvatarName = oSoccerTeam.m_aoMembers[iMemberIndex].m_avatarName;
			m_iAvatarType = oSoccerTeam.m_aoMembers[iMemberIndex].m_avatarType;
			m_oCrest.gameObject.SetActive(true);
			m_oCrest.SetCrest(oSoccerTeam, "?");
            oSoccerTeam.setAvatar(iMemberIndex, m_oSuperAvatar, false);
		}
        else
        {
			m_oAvatarName = _oPlayerName;
			m_iAvatarType = SuperAvatar.eAvatarType.EDITOR;
			m_oCrest.gameObject.SetActive(false);
			SoccerTeam.setAvatar(m_oSuperAvatar, _oPlayerName);
			m_oSuperAvatar.SetTeamData(SceneSingleton<AvatarEditor>.Instance.m_oAvatarEditorKit, true);
		}
	}

	private void Update()
	{
		updateNavigationButtons();

		// Submit does nothing while nothing is previewed or while the new-player button has focus.
		if(m_oAvatarName != null && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") && (EventSystem.current.currentSelectedGameObject != m_oNewPlayerButton.gameObject))
		{
			SoccerTeam oSoccerTeam = null;
			int iMemberIndex = 0;

			if(m_oTeamSelector.getOptionsCount() > 0)
			{
				// Selection from a team
				oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeam(m_oTeamSelector.getSelectedOption(), m_oGroupSelector.getSelectedOption());
				iMemberIndex = m_oPlayerSelector.m_iSelectedOption;
			}
			else
			{
				// Selection of an avatar editor player
				oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.createRandomTeam();
				oSoccerTeam.m_oName = "";
				oSoccerTeam.m_aoMembers[0].m_avatarName = m_oAvatarName;
				oSoccerTeam.m_aoMembers[0].m_avatarType = SuperAvatar.eAvatarType.EDITOR;
				oSoccerTeam.m_aoMembers[0].m_iShirtNumber = 10;
			}

			// Staged before triggering, because the handler, for example SelectAvatarBehavior's,
			// reads it synchronously through getSelected.
			m_oSoccerTeam = oSoccerTeam;
			m_iMemberIndex = iMemberIndex;
			Singleton<EventManager>.Instance.TriggerEvent("playerSelected");
		}
	}

	public void onNewPlayer()
	{
		// Ignored unless new players are allowed, so no "createNewPlayer" is raised from a screen
		// that hides the button.
		if(m_bAllowNewPlayer)
		{
			Singleton<EventManager>.Instance.TriggerEvent("createNewPlayer");
		}
	}
}
