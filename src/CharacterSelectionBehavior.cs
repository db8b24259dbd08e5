/*
 * Runs the per-player avatar selection grid, where each player slot owns a paged grid of buttons,
 * a cursor within the current page and a state (not joined, selecting, ready). Activate restores
 * each slot's saved avatar as a page and cursor. Update reads every slot's input to move cursors,
 * turn pages or change state. Once a ready player confirms, Next sets a done flag so the following
 * update switches to the singles or doubles state. While player 0 is ready it can also choose the
 * avatar of a not-joined slot, or randomize the avatars of all not-joined slots.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharacterSelectionBehavior : Behavior
{

	private enum ePlayerState { NotJoined, Selecting, Ready }
	/// <summary>
	/// Flat avatar list, where global index = page * (m_maxCols * m_maxRows) + cursor; it is
	/// re-read on any activation while m_initPage is true.
	/// </summary>
	private List<AvatarManager.AvatarEntry> m_allAvatars = new List<AvatarManager.AvatarEntry>();

	public int m_maxCols = 3;
	public int m_maxRows = 3;

	/// <summary>
	/// Per-player index inside the current page, in row-major order: column = cursor % m_maxCols,
	/// row = cursor / m_maxCols.
	/// </summary>
	int[] m_cursors = new int[RewiredManager.MAX_PLAYERS];
	int[] m_currentPages = new int[RewiredManager.MAX_PLAYERS];
	/// <summary>
	/// Number of visible cells on each player's current page; this is a full page except on the
	/// last page.
	/// </summary>
	int[] m_buttonCount = new int[RewiredManager.MAX_PLAYERS];
	/// <summary>
	/// Global avatar index last applied per player, set to -1 after a random pick.
	/// </summary>
	int[] m_avatarIndex = new int[RewiredManager.MAX_PLAYERS];
	ePlayerState[] m_playerStates = new ePlayerState[RewiredManager.MAX_PLAYERS];
	/// <summary>
	/// True until the first activation finishes and again after Back; while true, the avatar list
	/// is re-read and the join and move sounds stay silent.
	/// </summary>
	bool m_initPage = true;

	public State m_nextStateSingles;
	public State m_nextStateDoubles;

	public GameObject m_sourceButton;
	public Vector2 m_buttonDelta;
	public float m_playerDelta;

	public RectTransform[] m_markers;
	public TextMeshProUGUI[] m_joinTexts;
	public TextMeshProUGUI[] m_readyTexts;
	public TextMeshProUGUI[] m_pressAToContinueTexts;
	public Transform[] m_markerInRandom;
	public TextMeshProUGUI m_otherCharactersText;

	public Transform[] m_playerPanels;

	public GameObject[] m_doublesStuff;

	public string m_idleAnim;
	public string m_joinedAnim;
	public string m_selectedAnim;
	public string m_allSelectedAnim;

	/// <summary>
	/// Slot whose avatar player 0 is choosing while ready, or -1 when none. That slot's stored
	/// state stays NotJoined because its visuals are changed with realChange false.
	/// </summary>
	int m_changingOtherIndex = -1;

	public PageMarker[] m_pageMarker;

	/// <summary>
	/// Cells indexed as [player, column, row].
	/// </summary>
	GameObject[,,] m_buttons;

	int m_numPages = 0;

	/// <summary>
	/// Set by Next; the following update then leaves for the next state instead of reading input.
	/// </summary>
	bool m_done = false;

	public override void initialize()
	{
		base.initialize();

		// The buttons are built only here, while activate later overwrites both cursors and pages.
		System.Array.Clear(m_cursors, 0, m_cursors.Length);
		System.Array.Clear(m_currentPages, 0, m_currentPages.Length);

		CreateButtons();
	}

	public override void activate()
	{
		base.activate();

		m_done = false;

		SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(true);
		SceneSingleton<MenuVisuals>.Instance.SetAvatarsVisible(true);
		SceneSingleton<MenuVisuals>.Instance.MoveAvatarsToCharacterSelection();

		if (m_initPage)
		{
			ReadAllAvatars();

			for (int i = 0; i < m_doublesStuff.Length; ++i)
			{
				m_doublesStuff[i].SetActive(SceneSingleton<GameCommon>.Instance.IsDoubles());
			}
		}

		for (int i = 0; i < RewiredManager.MAX_PLAYERS; ++i)
		{
			int index = i;
			// With no saved avatar, or a saved avatar no longer in the list, slot i starts on
			// avatar i.
			if (SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[i].Length > 0)
			{
				int avatarIndex = AvatarManager.GetIndexInList(m_allAvatars, SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[i], SceneSingleton<DataManager>.Instance.m_saveData.m_avatarTypes[i]);
				if (avatarIndex > -1)
				{
					index = avatarIndex;
				}
			}

			// Example with a 3x3 grid: saved index 20 gives page 2, cursor 2.
			m_cursors[i] = index % (m_maxRows * m_maxCols);
			m_currentPages[i] = index / (m_maxRows * m_maxCols);

			UpdateMarker(i);
			// Passing anim false keeps the restored choice from being written back to save data.
			SetPlayerAvatarToCursor(i, false);
			// Joined slots go to Selecting and the rest to NotJoined; on the first activation no
			// join sound plays, because m_initPage is cleared only after this loop.
			SetPlayerState(i, m_playerStates[i], (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i) ? ePlayerState.Selecting : ePlayerState.NotJoined));
			m_pressAToContinueTexts[i].enabled = false;
		}

		m_initPage = false;
		SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(false);
	}

	public override void deactivate()
	{
		base.deactivate();

		SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
	}

	public override void update()
	{
		base.update();

		if (!m_done)
		{
			// Back
			if (m_playerStates[0] == ePlayerState.Selecting && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
			{
				Back();
			}

			for (int i = 0; i < RewiredManager.MAX_PLAYERS; ++i)
			{
				// The prompt appears only once no slot is still selecting, the same condition
				// under which a ready player may start.
				m_pressAToContinueTexts[i].enabled = m_playerStates[i] == ePlayerState.Ready && !IsAnyPlayerSelecting();

				// A slot not joined in Rewired is forced to NotJoined and skipped, unless player 0
				// is choosing for it.
				if (!SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i))
				{
					if (m_playerStates[i] != ePlayerState.NotJoined)
					{
						SetPlayerState(i, m_playerStates[i], ePlayerState.NotJoined);
					}
					if (m_changingOtherIndex != i)
						continue;
				}
				else 
				{
					// A real player joining the slot that player 0 was choosing for takes that
					// slot over.
					if (i == m_changingOtherIndex)
						m_changingOtherIndex = -1;
				}

				// Input for the slot player 0 is choosing for is read from player 0's controls.
				int rewiredPlayerIndex = i;
				if (m_changingOtherIndex == i)
					rewiredPlayerIndex = 0;

				bool hasMoved = false;

				// This branch is reached with NotJoined only for a slot that has just joined in
				// Rewired, so that slot starts selecting.
				if (m_playerStates[i] == ePlayerState.NotJoined && m_changingOtherIndex != i)
				{
					SetPlayerState(i, ePlayerState.NotJoined, ePlayerState.Selecting);
				}
				else if (m_playerStates[i] == ePlayerState.Selecting || m_changingOtherIndex == i)
				{
					// The slot player 0 drives also enters here even though its stored state is
					// NotJoined. It can navigate and randomize, but it cannot confirm or cancel,
					// because those actions require Selecting.
					if (SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UIRandom"))
					{
						SceneSingleton<MenuVisuals>.Instance.RandomizeAvatar(i);
						UpdateMarkerToRandom(i);
                        // This makes the next cursor move play its sound even if it lands on the
                        // avatar shown before the random pick.
                        m_avatarIndex[i] = -1;
                        AudioHelper.PlayUIMoveWeak();
					}

					else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(rewiredPlayerIndex, "UILeft"))
					{
						// From the first cell of a later page, the cursor goes to the last cell of
						// the previous page, which is full because only the last page can be
						// partial. At cell 0 of page 0 the cursor stays put, yet hasMoved still
						// reapplies the cursor's avatar.
						if (m_cursors[i] == 0 && m_currentPages[i] > 0)
						{
							PageUp(i);
							m_cursors[i] = m_maxCols * m_maxRows - 1;
						}
						else if (m_cursors[i] > 0)
						{
							m_cursors[i]--;
						}

						hasMoved = true;
					}
					else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(rewiredPlayerIndex, "UIRight"))
					{
						// The cursor steps within the page, then on to cell 0 of the next page. On
						// the very last avatar it stays put, but the avatar is still reapplied.
						if (m_cursors[i] < m_buttonCount[i] - 1)
						{
							m_cursors[i]++;
						}
						else 
						{
							if (m_currentPages[i] < m_numPages - 1)
							{
								PageDown(i);
								m_cursors[i] = 0;
							}
						}

						hasMoved = true;
					}

					else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(rewiredPlayerIndex, "UIDown"))
					{
						// Integer division already yields the row, so this tests for the bottom
						// row. Example with a 3x3 grid: cursor 7 becomes 1, then PageDown clamps
						// it if the next page is shorter.
						if (Mathf.CeilToInt(m_cursors[i] / m_maxCols) == m_maxRows - 1)
						{
							if (m_currentPages[i] < m_numPages - 1)
							{
								m_cursors[i] -= m_maxCols * (m_maxRows - 1);
								PageDown(i);
							}
						}
						else
						{
							// Example: cursor 4 with 5 cells shown gives min(7, 4) = 4, so a
							// partial row below keeps the cursor on the last cell.
							m_cursors[i] = Mathf.Min(m_cursors[i] + m_maxCols, m_buttonCount[i] - 1);
						}

						hasMoved = true;
					}
					else if (SceneSingleton<RewiredManager>.Instance.GetActionRepeating(rewiredPlayerIndex, "UIUp"))
					{
						// From the top row, the cursor lands on the same column in the previous
						// page's bottom row. From lower rows, cursor - m_maxCols is already in
						// range, so the modulo leaves it unchanged; for example, cursor 4 with 3
						// columns gives 1.
						if (m_cursors[i] < m_maxCols)
						{
							if (PageUp(i))
							{
								m_cursors[i] += m_maxCols * (m_maxRows - 1);
							}
						}
						else
						{
							m_cursors[i] = (m_cursors[i] - m_maxCols + m_buttonCount[i]) % m_buttonCount[i];
						}

						hasMoved = true;
					}

					else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UIPageDown"))
					{
						if (PageDown(i))
						{
							hasMoved = true;
						}
					}
					else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UIPageUp"))
					{
						if (PageUp(i))
						{
							hasMoved = true;
						}
					}
					else if (m_playerStates[i] == ePlayerState.Selecting)
					{
						if (SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UISubmit") || SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UIStart"))
						{
							AudioHelper.PlayUISelect();
							SetPlayerState(i, ePlayerState.Selecting, ePlayerState.Ready);
						}
						else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(rewiredPlayerIndex, "UICancel") && i != 0)
						{
							// Player 0 is excluded here; its cancel while selecting leaves the
							// screen through Back instead.
							AudioHelper.PlayUIBack();
							SetPlayerState(i, ePlayerState.Selecting, ePlayerState.NotJoined);
						}
					}
				}
				else if (m_playerStates[i] == ePlayerState.Ready)
				{
					// Any ready slot may start the match, but only once no slot is selecting. The
					// slot player 0 drives is stored as NotJoined, so it never blocks the start.
					if (!IsAnyPlayerSelecting() && (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UISubmit") || SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIStart")))
					{
						Next();
					}
					else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UICancel"))
					{
						AudioHelper.PlayUIBack();
						SetPlayerState(i, ePlayerState.Ready, ePlayerState.Selecting);

						// When player 0 goes back to selecting, it also stops choosing for another
						// slot and returns that slot to its not-joined visuals.
						if (i == 0 && m_changingOtherIndex > 0)
						{

							SetPlayerState(m_changingOtherIndex, ePlayerState.Selecting, ePlayerState.NotJoined, false);

							m_changingOtherIndex = -1;
						}
					}
				}

				// Moving also writes the new choice to save data.
				if (hasMoved)
				{
					UpdateMarker(i);
					SetPlayerAvatarToCursor(i);
				}
			}

			if (m_playerStates[0] == ePlayerState.Ready)
			{
				if (m_changingOtherIndex > 0)
				{
					// The delete action moves control to the next not-joined slot after resetting
					// the current one.
					if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
					{

						//Reset
						SetPlayerState(m_changingOtherIndex, ePlayerState.Selecting, ePlayerState.NotJoined, false);

						// New
						m_changingOtherIndex = GetNextNotJoinedPlayer(m_changingOtherIndex);
						// The search wraps around and checks the current slot last; that slot is
						// still stored as NotJoined, so the search finds a slot.
						SetPlayerState(m_changingOtherIndex, ePlayerState.NotJoined, ePlayerState.Selecting, false);
					}
				}
				else
				{
					if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
					{
						// Each not-joined slot gets a random avatar, which is also saved. Example
						// with 9 avatars per page: 13 becomes page 1, cursor 4.
						for (int i = 1; i < RewiredManager.MAX_PLAYERS; ++i)
						{
							if (m_playerStates[i] == ePlayerState.NotJoined)
							{
								int rand = Random.Range(0, m_allAvatars.Count);

								int page = rand / (m_maxCols * m_maxRows);

								m_currentPages[i] = page;
								m_cursors[i] = rand - page * m_maxCols * m_maxRows;

								UpdateMarker(i);
								SetPlayerAvatarToCursor(i);
							}
						}
					}
					else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIDelete"))
					{
						// A result of 0 means no slot used by the current mode is free.
						m_changingOtherIndex = GetNextNotJoinedPlayer(0);

						if (m_changingOtherIndex > 0)
						{
							SetPlayerState(m_changingOtherIndex, ePlayerState.NotJoined, ePlayerState.Selecting, false);
						}
					}
				}
			}
			else
			{
				// Whenever player 0 is not ready, no slot is being chosen for.
				m_changingOtherIndex = -1;
			}
		}
		else
		{
			if (SceneSingleton<GameCommon>.Instance.IsSingles())
			{
				// In singles, player 0 forms team 0 and player 1 forms team 1.
				int[,] teamsAssignment = new int[,]
				{
					{ 0 },
					{ 1 }
				};

				SceneSingleton<GameCommon>.Instance.SetTeamsQM(teamsAssignment);
				m_oState.ChangeState(m_nextStateSingles, null, false, false);
			}
			else
			{
				// go to team selections
				m_oState.ChangeState(m_nextStateDoubles, null, false, false);
			}
		}
	}

	/// <summary>
	/// Searches the slots after playerIndex, wrapping from the last slot the mode uses back to 1,
	/// and returns the first NotJoined one, or 0 if there is none. Example in doubles starting from
	/// 2: checks 3, 1, 2.
	/// </summary>
	int GetNextNotJoinedPlayer(int playerIndex)
	{
		int numPlayers = (SceneSingleton<GameCommon>.Instance.IsDoubles() ? 4 : 2);

		for (int i = 1; i < numPlayers; ++i)
		{
			playerIndex++;

			if (playerIndex >= numPlayers)
			{
				playerIndex = 1;
			}

			if (m_playerStates[playerIndex] == ePlayerState.NotJoined)
				return playerIndex;
		}

		return 0;
	}

	void UpdateMarker(int playerIndex)
	{
		// Example with 3 columns: cursor 5 is column 2, row 1.
		int col = m_cursors[playerIndex] % m_maxCols;
		int row = m_cursors[playerIndex] / m_maxCols;

		// With worldPositionStays false, the marker keeps its local offset on the new cell.
		m_markers[playerIndex].SetParent(m_buttons[playerIndex, col, row].transform, false);
	}

	void UpdateMarkerToRandom(int playerIndex)
	{
		m_markers[playerIndex].SetParent(m_markerInRandom[playerIndex], false);
	}

	bool IsAnyPlayerSelecting()
	{
		for (int i = 0; i < RewiredManager.MAX_PLAYERS; ++i)
		{
			if (m_playerStates[i] == ePlayerState.Selecting)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Applies the visuals for newState, but stores the state only when realChange is true. This
	/// lets a slot that player 0 drives look as if it is selecting while it stays NotJoined and
	/// AI-controlled.
	/// </summary>
	void SetPlayerState(int playerIndex, ePlayerState oldState, ePlayerState newState, bool realChange = true)
	{
		switch (oldState)
		{
			case ePlayerState.NotJoined:
				// The join sound plays whenever a slot leaves NotJoined, except while m_initPage
				// is true.
				if (!m_initPage && newState != ePlayerState.NotJoined)
				{
					AudioHelper.PlayUISelect();
				}
				break;
			case ePlayerState.Selecting:
				break;
			case ePlayerState.Ready:
				break;
		}

		m_markers[playerIndex].gameObject.SetActive(newState == ePlayerState.Selecting);
		m_joinTexts[playerIndex].enabled = newState == ePlayerState.NotJoined;
		m_pageMarker[playerIndex].SetVisible(newState == ePlayerState.Selecting);

		// Shows every cell first; for Selecting, FillButtons below hides the cells past the last
		// avatar again, so this order matters.
		SetButtonsVisible(playerIndex, newState == ePlayerState.Selecting);

		m_readyTexts[playerIndex].enabled = newState == ePlayerState.Ready;
		if (playerIndex == 0)
		{
			m_otherCharactersText.enabled = newState == ePlayerState.Ready;
		}

		switch (newState)
		{
			case ePlayerState.NotJoined:
				SceneSingleton<MenuVisuals>.Instance.SetAI(playerIndex);
				// This also runs with realChange false, when the slot player 0 was driving is
				// reset.
				SceneSingleton<RewiredManager>.Instance.PlayerLeaves(playerIndex);
				SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_idleAnim);
				break;
			case ePlayerState.Selecting:
				FillButtons(playerIndex, m_currentPages[playerIndex]);
				if (realChange)
				{
					// A slot driven by player 0 is not switched to human control.
					SceneSingleton<MenuVisuals>.Instance.SetHuman(playerIndex);
				}

				SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_joinedAnim);
				break;
			case ePlayerState.Ready:
				SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(playerIndex, m_selectedAnim);
				break;
		}

		if (realChange)
		{
			m_playerStates[playerIndex] = newState;
		}
	}

	void SetPlayerAvatarToCursor(int playerIndex, bool anim = true)
	{
		// Example with a 3x3 grid: page 1, cursor 4 is avatar 13.
		int index = m_currentPages[playerIndex] * m_maxCols * m_maxRows + m_cursors[playerIndex];

		SceneSingleton<MenuVisuals>.Instance.SetAvatar(playerIndex, m_allAvatars[index].m_avatarName, m_allAvatars[index].m_avatarData, anim);
		// Only animated changes are written to save data, so activate restores choices without
		// rewriting them.
		if (anim)
		{
			SceneSingleton<DataManager>.Instance.m_saveData.m_avatarNames[playerIndex] = m_allAvatars[index].m_avatarName;
			SceneSingleton<DataManager>.Instance.m_saveData.m_avatarTypes[playerIndex] = m_allAvatars[index].m_avatarType;
		}

        // The move sound plays only when the shown avatar actually changes, and never while
        // m_initPage is true.
        if (!m_initPage && index != m_avatarIndex[playerIndex])
        {
            AudioHelper.PlayUIMoveWeak();
        }

        m_avatarIndex[playerIndex] = index;
    }

	bool PageDown(int playerIndex)
	{
		// The page is clamped to the last page, and the method returns false when already there so
		// callers know nothing moved.
		int page = Mathf.Min(m_numPages - 1, m_currentPages[playerIndex] + 1);

		if (page != m_currentPages[playerIndex])
		{
			m_currentPages[playerIndex] = page;

			FillButtons(playerIndex, m_currentPages[playerIndex]);
			// The new page may be the short last one, so the cursor is pulled back onto an
			// existing cell.
			m_cursors[playerIndex] = Mathf.Min(m_cursors[playerIndex], m_buttonCount[playerIndex] - 1);

			return true;
		}

		return false;
	}

	bool PageUp(int playerIndex)
	{
		// Going back needs no cursor clamp, since every page before the last is full.
		if (m_currentPages[playerIndex] > 0)
		{
			m_currentPages[playerIndex]--;
			FillButtons(playerIndex, m_currentPages[playerIndex]);
			return true;
		}

		return false;
	}

	void Next()
	{
		SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
		AudioHelper.PlayUISelect();

		SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.QuickMatch);

		// The state change itself happens in the next update, through the m_done branch.
		m_done = true;

		for (int i = 0; i < 8; ++i)
		{
			SceneSingleton<MenuVisuals>.Instance.PlayAnimationOnAvatar(i, m_allSelectedAnim);
		}

		SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(true);
	}

	void Back()
	{
		SceneSingleton<MenuVisuals>.Instance.SetAvatarsVisible(false);
		// This makes the next activation re-read the avatar list and restore saved choices without
		// sounds.
		m_initPage = true;
		m_oState.BackToPreviousState();
	}

	public void SetButtonsVisible(int player, bool value)
	{
		for (int i = 0; i < m_maxCols; ++i)
		{
			for (int j = 0; j < m_maxRows; ++j)
			{
				m_buttons[player, i, j].SetActive(value);
			}
		}
	}

	private void ReadAllAvatars()
	{
		m_allAvatars = SceneSingleton<AvatarManager>.Instance.GetAllAvatars();
		// Example: 20 avatars on a 3x3 grid give 3 pages, the last holding 2.
		m_numPages = Mathf.CeilToInt(((float)m_allAvatars.Count) / (m_maxRows * m_maxCols));
	}

	private void CreateButtons()
	{
		// Creates one hidden copy of the template for each player and cell, offset by
		// m_playerDelta per player and m_buttonDelta per column and row. Each copy then moves
		// under its player's panel, keeping its world position, and each marker starts on its
		// player's first cell.
		m_buttons = new GameObject[RewiredManager.MAX_PLAYERS, m_maxCols, m_maxRows];

		for (int k = 0; k < RewiredManager.MAX_PLAYERS; ++k)
		{
			for (int i = 0; i < m_maxCols; ++i)
			{
				for (int j = 0; j < m_maxRows; ++j)
				{
					GameObject go = GameObject.Instantiate(m_sourceButton, m_sourceButton.transform.parent);
					m_buttons[k, i, j] = go;
					go.transform.position = m_sourceButton.transform.position + new Vector3(m_playerDelta * k + m_buttonDelta.x * i, m_buttonDelta.y * j, 0);
					go.SetActive(false);
					go.name = "Player" + k + "-" + i + "-" + j;

					go.transform.SetParent(m_playerPanels[k], true);
				}
			}
			m_markers[k].SetParent(m_buttons[k, 0, 0].transform, true);
		}

		m_sourceButton.gameObject.SetActive(false);
	}

	private void FillButtons(int playerIndex, int page)
	{
		// Only the last page can be partial: with 20 avatars and 9 per page, page 2 holds 20 - 18
		// = 2.
		if (page < m_numPages - 1)
		{
			m_buttonCount[playerIndex] = m_maxCols * m_maxRows;
		}
		else
		{
			m_buttonCount[playerIndex] = m_allAvatars.Count - page * m_maxCols * m_maxRows;
		}

		m_pageMarker[playerIndex].UpdateMarker(m_currentPages[playerIndex], m_numPages);

		for (int i = 0; i < m_maxCols; ++i)
		{
			for (int j = 0; j < m_maxRows; ++j)
			{
				// This uses the same row-major order as the cursor, so cell (column i, row j)
				// matches cursor j * m_maxCols + i.
				int avatarIndex = page * m_maxCols * m_maxRows + j * m_maxCols + i;
				if (avatarIndex < m_allAvatars.Count)
				{
					GameObject go = m_buttons[playerIndex, i, j];
					go.SetActive(true);
					SuperAvatar avatar = go.GetComponentInChildren<SuperAvatar>(true);
					avatar.SetAvatarData(m_allAvatars[avatarIndex].m_avatarData);
					go.GetComponentInChildren<TextMeshProUGUI>().text = m_allAvatars[avatarIndex].m_avatarName;
				}
				else
				{
					m_buttons[playerIndex, i, j].SetActive(false);
				}
			}
		}
	}
}
