/// <summary>
/// Connects a SelectTeamUI found under the active menu screen to team editing. The chosen, new or
/// duplicated team is put into the team manager's edit mode, and the state machine then moves on
/// through exit.
/// </summary>
public class SelectTeamBehavior : Behavior
{	
	public State m_oNextState;
	public bool m_bAllowNewTeam = false;

	private SelectTeamUI m_oSelectTeamUI;

	public override void activate()
	{
		base.activate();

		// Looked up on every activation, including inactive children; the owning state has to be a
		// MenuScreenState or the cast throws.
		m_oSelectTeamUI = ((MenuScreenState)m_oState).m_screen.GetComponentInChildren<SelectTeamUI>(true);
		m_oSelectTeamUI.m_bAllowNewTeam = m_bAllowNewTeam;

		// Clearing first keeps a single listener per event across repeated activations.
		m_oSelectTeamUI.m_oTeamSelectedEvent.RemoveAllListeners();
		m_oSelectTeamUI.m_oTeamSelectedEvent.AddListener(onTeamSelected);

		// The create and duplicate events are only rewired when new teams are allowed here;
		// otherwise they are left untouched.
		if(m_bAllowNewTeam)
		{
			m_oSelectTeamUI.m_oCreateNewTeamEvent.RemoveAllListeners();
			m_oSelectTeamUI.m_oCreateNewTeamEvent.AddListener(onNewTeam);

			m_oSelectTeamUI.m_oDuplicateTeamEvent.RemoveAllListeners();
			m_oSelectTeamUI.m_oDuplicateTeamEvent.AddListener(onDuplicateTeam);
		}
	}

	public void onTeamSelected(SoccerTeam _oTeam) 
	{
		SceneSingleton<SoccerTeamManager>.Instance.setTeamInEditMode(_oTeam);
		exit();
	}

	public void onNewTeam()
	{
		// The new team is added and saved before it enters edit mode, and the achievement is
		// reported only after the state change.
		TeamEditorBehavior.ms_bTeamJustCreated = true;
		SoccerTeam oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.createRandomTeam();
		SceneSingleton<SoccerTeamManager>.Instance.AddTeam(oSoccerTeam);
		SceneSingleton<SoccerTeamManager>.Instance.saveTeams();
		SceneSingleton<SoccerTeamManager>.Instance.setTeamInEditMode(oSoccerTeam);
		exit();

		StateMachineSingleton<AchievementsManager>.Instance.TeamCreated();
	}

	public void onDuplicateTeam(SoccerTeam _oTemplateTeam)
	{
		SoccerTeam oSoccerTeam = SceneSingleton<SoccerTeamManager>.Instance.DuplicateTeam(_oTemplateTeam);
		SceneSingleton<SoccerTeamManager>.Instance.setTeamInEditMode(oSoccerTeam);
		exit();
	}

	private void exit()
	{
		// Without a configured next state, the screen returns to the previous one.
		if(m_oNextState != null)
		{
			m_oState.ChangeState(m_oNextState);
		}
		else
		{
			((MenuScreenState)m_oState).BackToPreviousState();
		}
	}
}
