/*
 * Arranges players into two teams of two slots each. m_teamComposition holds a player index or -1
 * for each slot. m_numPlayersInTeams counts only joined players placed, and it is compared with
 * the player count read on the first activation. Left and right first take a player out of the
 * opposite team, then put it into the chosen one. Once every joined player is placed, free slots
 * are filled with non-joined players, and Start or Submit passes the teams on.
 */
using Rewired;
using UnityEngine;

public class TeamSelectionBehavior : Behavior
{
	private bool m_initPage = true;
	public State m_nextState;
	[SerializeField] private GameObject[] m_silhouettes;

	int[,] m_teamComposition;
	int m_numPlayersInTeams;

	int m_numPlayers;

	public override void activate()
	{
		if (m_initPage)
		{
			m_teamComposition = new int[2, 2];
			for (int i = 0; i < 2; ++i)
			{
				for (int j = 0; j < 2; ++j)
				{
					m_teamComposition[i, j] = -1;
				}
			}

			m_numPlayersInTeams = 0;
			m_numPlayers = SceneSingleton<RewiredManager>.Instance.GetPlayerCount();

			// Default layout: players 0 and 1 in team 0, players 2 and 3 in team 1.
			for (int i = 0; i < 4; ++i)
			{
				CheckJoinTeam(i / 2, i);
			}
		}
		else
		{
			// When returning to this screen with everyone placed, the avatars are put back into
			// their slots.
			if (m_numPlayers == m_numPlayersInTeams)
			{
				for (int i = 0; i < 2; ++i)
				{
					for (int j = 0; j < 2; ++j)
					{
						SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeam(m_teamComposition[i, j], i, j);
					}
				}
			}
		}

		m_initPage = false;
	}

	public override void update()
	{
		// This snapshot makes the fill and the removal below run only on the frame when the
		// all-placed condition changes.
		var allPlacedBefore = m_numPlayersInTeams == m_numPlayers;

		for (int i = 0; i < 8; ++i)
		{
			if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UILeft"))
			{
				// A player in team 1 pressing left only leaves that team and stands unassigned; a
				// second press joins team 0 if a slot is free.
				if (!CheckLeaveTeam(1, i))
				{
					if (CheckJoinTeam(0, i))
					{
						AudioHelper.PlayUIMoveWeak();
					}
				}
				else
				{
					AudioHelper.PlayUIMoveWeak();
				}
			}

			else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRight"))
			{
				if (!CheckLeaveTeam(0, i))
				{
					if (CheckJoinTeam(1, i))
					{
						AudioHelper.PlayUIMoveWeak();
					}
				}
				else
				{
					AudioHelper.PlayUIMoveWeak();
				}
			}
		}

		if (m_numPlayersInTeams == m_numPlayers)
		{
			// once all joined players are placed, fill the free slots with players that have not joined
			if (!allPlacedBefore)
			{
				for (int i = 0; i < 8; ++i)
				{
					if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) &&
					    !CheckJoinTeam(0, i))
						CheckJoinTeam(1, i);
				}
			}

			for (int i = 0; i < 8; ++i)
			{
				if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIStart") ||
				    SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UISubmit"))
				{
					Continue();
				}
			}
		}
		// check if a player has left the game and remove him from the team selection
		else 
		if (allPlacedBefore)
		{
			// This also fires when a joined player steps out of a team, and it frees the slots
			// held by non-joined players.
			for (int i = 0; i < 8; ++i)
			{
				if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) &&
				    !CheckLeaveTeam(0, i))
					CheckLeaveTeam(1, i);
			}
		}
		
		for (int i = 0; i < 2; ++i)
		{
			for (int j = 0; j < 2; ++j)
			{
				// The silhouette index is team * 2 + slot, and a silhouette shows only for an
				// empty slot.
				m_silhouettes[i * 2 + j].SetActive(m_teamComposition[i, j] == -1);
			}
		}

		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
		{
			Back();
		}
	}

	void Continue()
	{
		AudioHelper.PlayUISelectStrong();
		SceneSingleton<GameCommon>.Instance.SetTeamsQM(m_teamComposition);
		m_oState.ChangeState(m_nextState, null, false, false);
	}

	void Back()
	{
		m_initPage = true;
		m_oState.BackToPreviousState();
	}

	bool CheckLeaveTeam(int teamIndex, int playerIndex)
	{
		for (int i = 0; i < 2; ++i)
		{
			if (m_teamComposition[teamIndex, i] == playerIndex)
			{
				m_teamComposition[teamIndex, i] = -1;
				SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeamCenter(playerIndex);

				// Only joined players are counted, so moving non-joined players never changes the
				// count.
				if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
					m_numPlayersInTeams--;

				return true;
			}
		}

		return false;
	}

	bool CheckJoinTeam(int teamIndex, int playerIndex)
	{
		for (int i = 0; i < 2; ++i)
		{
			// Returns false if the player is already in this team or if both slots are taken.
			if (m_teamComposition[teamIndex, i] == playerIndex) return false;
		}

		for (int i = 0; i < 2; ++i)
		{
			if (m_teamComposition[teamIndex, i] == -1)
			{
				m_teamComposition[teamIndex, i] = playerIndex;
				SceneSingleton<MenuVisuals>.Instance.MoveAvatarToTeam(playerIndex, teamIndex, i);
				
				if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
					m_numPlayersInTeams++;
				return true;
			}
		}

		return false;
	}
}
