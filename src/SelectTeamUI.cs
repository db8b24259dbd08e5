/*
 * Drives a two-level team picker (group, then team), previews the crest and reacts to controller
 * actions on the focused button. OnEnable rewires the selectors' change events, takes the one-shot
 * static filter of excluded team names, and lists the groups without the user-avatars group. It
 * then restores the last selected team or falls back to the first group. Choosing a group rebuilds
 * its team list minus filtered names; choosing a team updates m_oSelectedTeam and the crest. Each
 * frame Update refreshes the navigation buttons, then handles submit, favorite, duplicate, create
 * and delete, passing them on through UnityEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectTeamUI : MonoBehaviour
{
	public TeamSelectedEvent	m_oTeamSelectedEvent = new TeamSelectedEvent();
	public DuplicateTeam		m_oDuplicateTeamEvent = new DuplicateTeam();
	public CreateNewTeam        m_oCreateNewTeamEvent = new CreateNewTeam();

	public bool					m_bAllowNewTeam = true;
	public bool					m_bAllowDeleteUserTeam = false; // Do not Set it to true, if Allow New Team is false, otherwise behavior may be unexpected.

	public ButtonSelector		m_oGroupButtonSelector;
	public ButtonSelector		m_oTeamButtonSelector;
	public GameObject			m_oGroupButton;
	public GameObject			m_oTeamButton;
	public GameObject			m_oCreateNewTeam;
	public GameObject			m_oDeleteUserTeam;
	public SuperAvatar			m_oCrest;
	public GameObject			m_oFavoriteMark;

	[System.NonSerialized]
	public SoccerTeam			m_oSelectedTeam;

	/// <summary>
	/// Gates input and the selector buttons; updateNavigationButtons re-applies it every frame.
	/// </summary>
	private bool				m_bActive = true;

	// Variables for team filtering
	private List<string> m_aoCurrentTeamFilter;
	/// <summary>
	/// Because it is consumed on enable, a filter applies to one opening of one instance only.
	/// </summary>
	public static List<string> m_aoTeamFilter = null; // It will be cleared after read in OnEnable

	void Awake()
	{
		m_oCrest.InitAvatar();

		m_oGroupButtonSelector.initialize();
		m_oTeamButtonSelector.initialize();
	}

	void OnEnable()
	{
		// Reset events to avoid duplicates or invalid componente usage
		m_oGroupButtonSelector.m_oOptionChangeEvent.RemoveAllListeners();
		m_oGroupButtonSelector.m_oOptionChangeEvent.AddListener(onGroupChanged);

		m_oTeamButtonSelector.m_oOptionChangeEvent.RemoveAllListeners();
		m_oTeamButtonSelector.m_oOptionChangeEvent.AddListener(onTeamChanged);

		// Load static member (control múltiple instances)
		m_aoCurrentTeamFilter = m_aoTeamFilter;
		m_aoTeamFilter = null;

		// Cargar lista de teams de memoria
		List<string> oListOfGroups = SceneSingleton<SoccerTeamManager>.Instance.getGroupNames();
		oListOfGroups.Remove(SoccerTeamManager.USER_AVATARS_GROUP); // Avatar editor is intentionally not included in the Menu since it is an avanced option

		m_oGroupButtonSelector.setOptions(oListOfGroups);

		// Autoselect the previous selected option
		string oTeamName = m_oSelectedTeam?.m_oName;
		// Restoring needs three checks to pass: a remembered team, its group still listed and its
		// name found in that group; otherwise the first group is selected.
		if(m_oSelectedTeam == null || 
		   !m_oGroupButtonSelector.setSelectedOption(m_oSelectedTeam.m_oGroup) || 
		   !m_oTeamButtonSelector.setSelectedOption(oTeamName))
		{
			m_oGroupButtonSelector.setSelectedOption(0);
		}

		// Re-enables input that an earlier SetActive(false) may have turned off.
		SetActive(true);
	}

	public void onGroupChanged(string oGroupName)
	{
        List<SoccerTeam> oSoccerTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeamsFromGroup(oGroupName);
        List<string> oTeamNames = SceneSingleton<SoccerTeamManager>.Instance.getTeamNames(oSoccerTeams);

		if(m_aoCurrentTeamFilter != null)
		{
			for(int i = 0; i < m_aoCurrentTeamFilter.Count; i++)
			{
				// List.Remove drops only the first match for each filtered name.
				oTeamNames.Remove(m_aoCurrentTeamFilter[i]);
			}
		}

		m_oTeamButtonSelector.setOptions(oTeamNames);

		// Selects the first team. On an empty list this fails, so the selection and crest are
		// cleared here.
		bool bTeamFound = m_oTeamButtonSelector.setSelectedOption(0);
		if(!bTeamFound)
		{
			m_oSelectedTeam = null;
			updateCrest();
		}

		if(oTeamNames.Count == 0)
		{
			// An empty list blocks the selector and shows the translated no-teams text.
			m_oTeamButtonSelector.setInteractive(false, UnityUtils.getTranslation("menus and UIs/noTeams"));
		}
		else
		{
			m_oTeamButtonSelector.setInteractive(true, null);
		}
	}

	public void onTeamChanged(string oTeamName)
	{
		// Looked up by team name alone, without the current group.
		m_oSelectedTeam = SoccerTeamManager.Instance.getTeamNoRandom(oTeamName);
		updateCrest();
	}

	private void updateCrest()
	{
		if(m_oSelectedTeam != null)
		{
			m_oCrest.SetCrest(m_oSelectedTeam, "?");
		}

		m_oCrest.gameObject.SetActive(m_oSelectedTeam != null);
	}

	private void updateNavigationButtons(GameObject _oCurrentButton)
	{
		// Continue and Back always show. Favorite, and DuplicateAndEdit when creation is allowed
		// and under the platform's team limit, show only while the team button has focus.
		MenuNavigation.Button iButtons   = MenuNavigation.Button.Continue | MenuNavigation.Button.Back;
		
		bool bTeamSelected = !string.IsNullOrEmpty( m_oTeamButtonSelector.getSelectedOption() );
		bool bShowCreateNewTeamButton = m_bAllowNewTeam && (SoccerTeamManager.Instance.getTeamCount() < PlatformManager.Current.MaxTeams);
		bool bShowDeleteUserTeamButton = m_bAllowDeleteUserTeam && (m_oSelectedTeam != null && m_oSelectedTeam.isUserTeam());
		// The null-conditional compared with true treats a missing team as not favorite.
		bool bTeamFavorite = bTeamSelected && m_oSelectedTeam?.m_bFavorite == true;
		if(_oCurrentButton == m_oTeamButton)
		{	
			iButtons |= MenuNavigation.Button.Favorite;
			iButtons |= bShowCreateNewTeamButton ? MenuNavigation.Button.DuplicateAndEdit : 0;
		}

		m_oFavoriteMark.SetActive( bTeamFavorite );

		SceneSingleton<MenuNavigation>.Instance.setButtons(iButtons);
		m_oCreateNewTeam.SetActive(bShowCreateNewTeamButton);
		m_oDeleteUserTeam.SetActive(bShowDeleteUserTeamButton);

		SetActive(m_bActive);
	}

	public void SetActive(bool _bValue)
	{
		m_bActive = _bValue;
		m_oGroupButtonSelector.setButtonEnabled(m_bActive);
		m_oTeamButtonSelector.setButtonEnabled(m_bActive);
	}

	void Update()
	{
		GameObject oCurrentButton = EventSystem.current.currentSelectedGameObject;

		updateNavigationButtons(oCurrentButton);

		// Buttons still refresh while inactive or while a confirmation is open, but no input is
		// handled then.
		if (!m_bActive || !SceneSingleton<ConfirmationMessage>.Instance.IsFinished())
			return;

		if(oCurrentButton == m_oGroupButton)
		{
			if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
			{
				if(m_oSelectedTeam != null) // It means we need to do an action so we need to be in team selection
				{
					EventSystem.current.SetSelectedGameObject(m_oTeamButton);
				}
			}
		}
		else if(oCurrentButton == m_oTeamButton)
		{	
			if(m_oSelectedTeam != null)
			{
				// Each action fires only while its button is visible, so the visibility set by
				// updateNavigationButtons this frame gates it.
				if(SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Favorite))
				{
					if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
					{
						m_oSelectedTeam.m_bFavorite = !m_oSelectedTeam.m_bFavorite;
						m_oFavoriteMark.SetActive(m_oSelectedTeam.m_bFavorite);
						// Unfavoriting while viewing the favourites group re-applies the current
						// group selection, so that list can drop the team.
						if(!m_oSelectedTeam.m_bFavorite && m_oGroupButtonSelector.getSelectedOption().Equals(SoccerTeamManager.FAVOURITES_GROUP))
						{
							m_oGroupButtonSelector.setSelectedOption(m_oGroupButtonSelector.m_iSelectedOption);
						}
					}
				}

				if(SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.DuplicateAndEdit))
				{
					if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
					{
						// Duplicate is bound to the UIDelete action.
						m_oDuplicateTeamEvent.Invoke(m_oSelectedTeam);
					}
				}
                
				if(SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
				{
					m_oTeamSelectedEvent.Invoke(m_oSelectedTeam);
				}
			}
		}
		else if(oCurrentButton == m_oCreateNewTeam)
		{
			if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
			{
				m_oCreateNewTeamEvent.Invoke();
			}
		}
		else if(oCurrentButton == m_oDeleteUserTeam)
		{
			if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
			{
				// Deletion waits for the Yes/No answer; deleteAnswer runs as its callback.
				SceneSingleton<ConfirmationMessage>.Instance.AddMessage(UnityUtils.getTranslation("menus and UIs/askDeleteUserTeam"), deleteAnswer, ConfirmationMessage.ConfirmationButtons.YesNo);
			}
		}
	}

	public void deleteAnswer()
	{
		// A No answer leaves everything unchanged.
		if (SceneSingleton<ConfirmationMessage>.Instance.GetResult())
		{
			SceneSingleton<SoccerTeamManager>.Instance.RemoveTeam(m_oSelectedTeam);
			SceneSingleton<SoccerTeamManager>.Instance.saveTeams();
			// Calls OnEnable again to rebuild the lists without the removed team; the deleted team
			// is still in m_oSelectedTeam, so its group lookup fails and the first group is
			// selected. The screen's filter is handed back for OnEnable to read again.
			m_aoTeamFilter = m_aoCurrentTeamFilter;
			OnEnable();
		}
	}
}
