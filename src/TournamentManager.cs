/*
 * Holds the built-in tournament definitions, the user-created ones and the saved progress states,
 * and keeps one state as current. Loading runs across frames: Load sets m_oLoadAction and Update
 * invokes it each frame. state_requestLoad starts platform reads of both files, and state_loadData
 * polls until both finish, then deserializes the definitions, reads the lists and re-links each
 * state to its definition by name. Tournament.State calls back here for the current state and to
 * write progress, and endMatch records a played result and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//-----------------------------------------------------------------------------------------------------------

public class TournamentManager : SceneSingleton<TournamentManager>
{
	//-----------------------------------------------------------------------------------------------------------
	// CONSTANTS
	//-----------------------------------------------------------------------------------------------------------

	public const string TOURNAMENT_PROGRESS_FILE_NAME = "TournamentProgress";
	/// <summary>
	/// Passed to the platform layer; user definitions and progress states are written to separate
	/// files.
	/// </summary>
	public const string USER_TOURNAMENTS_FILE_NAME = "UserTournaments";

	//-----------------------------------------------------------------------------------------------------------
	// INSPECTOR VARIABLES
	//-----------------------------------------------------------------------------------------------------------

	public TextAsset[] m_aoGameTournamentFiles;

	/// <summary>
	/// Replaced wholesale when loading finishes.
	/// </summary>
	public List<Tournament> m_aoUserTournaments = new List<Tournament>();

	//-----------------------------------------------------------------------------------------------------------
	// PRIVATE PARAMETERS
	//-----------------------------------------------------------------------------------------------------------

	private List<Tournament> m_aoGameTournaments;
	/// <summary>
	/// One state per tournament name; getState finds them by name.
	/// </summary>
	private List<Tournament.State> m_aoTournamentStates = new List<Tournament.State>();

	//-----------------------------------------------------------------------------------------------------------

	private Action m_oLoadAction = null;

	//-----------------------------------------------------------------------------------------------------------

	private Tournament.State m_oCurrentTournamentState = null;

	//-----------------------------------------------------------------------------------------------------------
	// FUNCTIONS
	//-----------------------------------------------------------------------------------------------------------

	public Boolean canCreateMoreTournaments()
	{
		// The cap comes from the platform layer.
		return m_aoUserTournaments.Count < PlatformManager.Current.MaxTournaments;
	}

	//-----------------------------------------------------------------------------------------------------------

	public void Load()
	{
		// Nothing loads here; the work starts on the next Update.
		m_oLoadAction = state_requestLoad;
	}

	public void Reload()
	{
		Load();
	}

	/// <summary>
	/// m_oLoadAction acts as a small state machine in which null means idle.
	/// </summary>
	private void Update()
	{
		if (m_oLoadAction != null)
		{
			m_oLoadAction();
		}
	}

	//-----------------------------------------------------------------------------------------------------------

	private void state_requestLoad()
	{
		// Both reads are requested together, then the action switches to polling.
		PlatformManager.Current.Load(USER_TOURNAMENTS_FILE_NAME);
		PlatformManager.Current.Load(TOURNAMENT_PROGRESS_FILE_NAME);
		m_oLoadAction = state_loadData;
	}

	//-----------------------------------------------------------------------------------------------------------

	public void state_loadData()
	{
		// Returns and retries next frame until both reads are done.
		if (!PlatformManager.Current.IsLoadDone(USER_TOURNAMENTS_FILE_NAME)
		    || !PlatformManager.Current.IsLoadDone(TOURNAMENT_PROGRESS_FILE_NAME))
		{
			return;
		}

		// game and user tournaments
		{
			m_aoGameTournamentFiles = m_aoGameTournamentFiles ?? new TextAsset[0];
			m_aoGameTournaments = new List<Tournament>();
			for (int i = 0; i < m_aoGameTournamentFiles.Length; ++i)
			{
				// Built-in definitions come from asset bytes, not save data; bytes that do not
				// deserialize to a Tournament add null through the as cast.
				m_aoGameTournaments.Add(UnityUtils.fromByteArray(m_aoGameTournamentFiles[i].bytes) as Tournament);
			}

			m_aoUserTournaments = PlatformManager.Current.GetLoadedGame<List<Tournament>>(USER_TOURNAMENTS_FILE_NAME) ?? new List<Tournament>();
			m_aoTournamentStates = PlatformManager.Current.GetLoadedGame<List<Tournament.State>>(TOURNAMENT_PROGRESS_FILE_NAME) ?? new List<Tournament.State>();
			// States whose tournament name no longer resolves are dropped; the rest get their
			// unsaved layout fields rebuilt by initialize.
			for (int i = 0; i < m_aoTournamentStates.Count;)
			{
				Tournament oTournament = getTournament(m_aoTournamentStates[i].m_oTournamentName);
				if (oTournament != null)
				{
					m_aoTournamentStates[i].initialize(oTournament);
					i++;
				}
				else
				{
					m_aoTournamentStates.RemoveAt(i);
				}
			}
		}

		// Clearing the action ends polling; the lists above are complete only from here on.
		m_oLoadAction = null;
	}

	//-----------------------------------------------------------------------------------------------------------

	public void save(Tournament oTournamentToAdd)
	{
		// Renamed first so the new entry cannot take a built-in or existing user name.
		oTournamentToAdd.m_oName = getUniqueTournamentName(oTournamentToAdd.m_oName);
		m_aoUserTournaments.Add(oTournamentToAdd);
		PlatformManager.Current.Save(m_aoUserTournaments, USER_TOURNAMENTS_FILE_NAME, false);
	}

	//-----------------------------------------------------------------------------------------------------------

	public void erase(Tournament oTournament)
	{
		// Built-in tournaments cannot be erased.
		if (oTournament == null || !oTournament.m_bUserCreated)
		{
			return;
		}

		// try erasing on tournament state
		Tournament.State oTournamentState = m_aoTournamentStates.Find((Tournament.State x) => x.getTournament() == oTournament);
		if (oTournamentState != null)
		{
			m_aoTournamentStates.Remove(oTournamentState);
			if (m_oCurrentTournamentState == oTournamentState)
			{
				m_oCurrentTournamentState = null;
			}
		}

		// try erasing on tournament list
		m_aoUserTournaments.Remove(oTournament);

		// save
		var oCurrentTournamentState = m_oCurrentTournamentState;
		// save() appends the current state when it is missing from the list; clearing it for this
		// one call means the write adds no state that is not already listed.
		m_oCurrentTournamentState = null;
		save();
		m_oCurrentTournamentState = oCurrentTournamentState;

		// save
		PlatformManager.Current.Save(m_aoUserTournaments, USER_TOURNAMENTS_FILE_NAME, false);
	}

	//-----------------------------------------------------------------------------------------------------------

	public void save(Boolean bAndEraseFinishedTournaments = false)
	{
		// if current tournament is not in the tournament state list, add
		if (m_oCurrentTournamentState != null && getState(m_oCurrentTournamentState.getTournament()) == null)
		{
			// A freshly created current state joins the saved list on its first save.
			m_aoTournamentStates.Add(m_oCurrentTournamentState);
		}

		// erase finished tournaments
		if (bAndEraseFinishedTournaments)
		{
			int i = 0;
			while (i < m_aoTournamentStates.Count)
			{
				// Also drops states whose definition cannot be found; if the current state is
				// among them it is cleared first.
				if (m_aoTournamentStates[i].isFinished() || getTournament(m_aoTournamentStates[i].m_oTournamentName) == null)
				{
					if (m_oCurrentTournamentState == m_aoTournamentStates[i])
					{
						setCurrentTournament(null);
					}
					m_aoTournamentStates.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		// save states
		PlatformManager.Current.Save(m_aoTournamentStates, TOURNAMENT_PROGRESS_FILE_NAME, false);
	}

	//-----------------------------------------------------------------------------------------------------------

	public void restartCurrentTournament()
	{
		if (m_oCurrentTournamentState == null)
		{
			return;
		}

		Tournament oTournament = m_oCurrentTournamentState.getTournament();

		// Removing the state and then saving clears its progress from the file;
		// setCurrentTournament then finds no state and builds a new one, which stays out of the
		// list until the next save.
		m_aoTournamentStates.Remove(m_oCurrentTournamentState);
		setCurrentTournament(null);
		TournamentManager.Instance.save();

		setCurrentTournament(oTournament);
	}

	//-----------------------------------------------------------------------------------------------------------

	public Tournament.State getState(Tournament oTournament)
	{
		// Matched by name, so renaming a definition detaches its saved progress.
		return m_aoTournamentStates.Find((Tournament.State oState) =>
		{
			return oState.m_oTournamentName == oTournament.m_oName;
		});
	}

	//-----------------------------------------------------------------------------------------------------------

	public void setCurrentTournament(Tournament oTournament)
	{
		if (oTournament != null)
		{
			// Reuses saved progress when a state with this name exists.
			m_oCurrentTournamentState = getState(oTournament);
			if (m_oCurrentTournamentState == null)
			{
				m_oCurrentTournamentState = new Tournament.State();
				m_oCurrentTournamentState.initialize(oTournament);
			}
		}
		else
		{
			m_oCurrentTournamentState = null;
		}
	}

	//-----------------------------------------------------------------------------------------------------------

	public Tournament.State getCurrentTournament()
	{
		return m_oCurrentTournamentState;
	}

	//-----------------------------------------------------------------------------------------------------------

	public Tournament getTournament(String oName)
	{
		Tournament oFound = m_aoGameTournaments.Find((Tournament oTournament) => oTournament.m_oName == oName);
		// Built-in tournaments are searched first, so they shadow a user tournament of the same
		// name.
		return oFound == null ? m_aoUserTournaments.Find((Tournament oTournament) => oTournament.m_oName == oName) : oFound;
	}

	//-----------------------------------------------------------------------------------------------------------

	public void endMatch(int iScoreTeam0, int iScoreTeam1)
	{
		// Ignored with no current tournament or after it has finished.
		if (m_oCurrentTournamentState == null || m_oCurrentTournamentState.isFinished())
		{
			return;
		}

		m_oCurrentTournamentState.closeNextMatch(iScoreTeam0, iScoreTeam1);
		save();
	}

	//-----------------------------------------------------------------------------------------------------------

	public List<Tournament> getTournamentList(Boolean bGameOrUserTournaments)
	{
		// true returns the built-in list, false the user-created one.
		return bGameOrUserTournaments ? m_aoGameTournaments : m_aoUserTournaments;
	}

	//-----------------------------------------------------------------------------------------------------------

	public String getUniqueTournamentName(String sName)
	{
		String[] tournamentNames = new String[m_aoGameTournaments.Count + m_aoUserTournaments.Count];
		int j = 0;
		for (int i = 0; i < m_aoGameTournaments.Count; ++i)
		{
			tournamentNames[j++] = m_aoGameTournaments[i].m_oName;
		}
		for (int i = 0; i < m_aoUserTournaments.Count; ++i)
		{
			tournamentNames[j++] = m_aoUserTournaments[i].m_oName;
		}

		// Checks against both lists.
		return UnityUtils.getUniqueName(sName, tournamentNames);
	}
}
