/*
 * Runs the tournament avatar picker. Each bracket slot, human players first and then CPU slots,
 * picks either an avatar from a paged button grid or a randomized one, and each confirmed pick is
 * stored in GameCommon and parked at its bracket position. initialize builds the fixed button grid
 * once. activate either resets the whole selection or, when the screen is re-entered after a
 * completed selection, re-places the chosen avatars. update turns menu input into moves of a
 * per-page cursor, while PlayerSelected and PlayerCancelled step m_currentPlayer forward and back
 * until every slot is filled and submit moves to the singles or doubles state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class TournamentCharacterSelectionBehavior : Behavior
{
    [Header("Navigation")]
    public State m_nextStateSingles;
    public State m_nextStateDoubles;

    [Header("Selection panel")]
    public GameObject m_sourceButton;
    /// <summary>
    /// Spacing between grid buttons, with x per column and y per row; the selection marker uses the
    /// same spacing.
    /// </summary>
    public Vector2 m_buttonDelta;
    public TextMeshPro m_marker;
    /// <summary>
    /// Where the marker sits while the current slot shows a randomized avatar instead of a grid
    /// avatar.
    /// </summary>
    public Transform m_markerInRandom;
    public Transform m_avatarPos, m_namePos;
    public PageMarker m_pageMarker;

    [Header("Selected avatars")]
    public GameObject m_bgsNot4, m_bgs8, m_bgs16;
    public Transform[] m_avatarSelectedPos8, m_nameSelectedPos8;
    public GameObject[] m_shadows8;
    public Transform[] m_avatarSelectedPos16, m_nameSelectedPos16;
    public GameObject[] m_shadows16;

    [Header("Misc")]
    public GameObject m_continueText;
    public string m_animationSelecting, m_animationSelected;

    /// <summary>
    /// Page size is m_maxCols * m_maxRows, so a 3x3 grid shows 9 avatars per page.
    /// </summary>
    public int m_maxCols = 3;
    public int m_maxRows = 3;
    private List<AvatarManager.AvatarEntry> m_allAvatars = new List<AvatarManager.AvatarEntry>();
    /// <summary>
    /// True means the next activate resets the whole selection; Back sets it, and the end of
    /// activate clears it.
    /// </summary>
    private bool m_initPage = true;
    /// <summary>
    /// Global avatar index picked by each slot, or -1 when the slot took a randomized avatar.
    /// </summary>
    private int[] m_playerAvatarIndex;
    /// <summary>
    /// Indexed [col, row].
    /// </summary>
    private GameObject[,] m_buttons;
    private Vector3 m_markerInitPos;
    /// <summary>
    /// Row-major position on the current page: row = index / m_maxCols and col = index % m_maxCols.
    /// </summary>
    private int m_cursorIndex;
    private int m_currentPage;
    /// <summary>
    /// Number of filled buttons on the current page, set by FillButtons; only the last page can
    /// hold fewer than a full page.
    /// </summary>
    private int m_buttonCount;
    private int m_numPages;
    /// <summary>
    /// Slot that is currently choosing; it equals m_playerCount once every slot is chosen.
    /// </summary>
    private int m_currentPlayer;
    /// <summary>
    /// Set when activate re-enters a finished selection, so that the next update enables the
    /// continue button.
    /// </summary>
    private bool m_activateButton;
    private int m_playerCount;
    private bool m_showingRandom;
    /// <summary>
    /// Last grid avatar shown, used so the move sound plays only when the shown avatar changes.
    /// </summary>
    private int m_lastAvatarIndex;
    bool m_updateAfterEnable = true;

    /// <summary>
    /// Global indices already taken by grid picks; only RandomizeLeftPlayers consults it to avoid
    /// repeats.
    /// </summary>
    List<int> m_selectedAvatars = new List<int>();
    /// <summary>
    /// Mutes the per-avatar move and select sounds while RandomizeLeftPlayers confirms several
    /// slots in one frame.
    /// </summary>
    bool m_randomizingAll;

    /// <summary>
    /// These three arrays come from MenuVisuals and are indexed by bracket slot.
    /// </summary>
    SuperAvatar[] m_avatars;
    Animator[] m_animators;
    PlayerName[] m_avatarNames;

    public override void initialize()
    {
        base.initialize();
        m_avatars = SceneSingleton<MenuVisuals>.Instance.m_tournamentPlayers;
        m_animators = SceneSingleton<MenuVisuals>.Instance.m_tournamentAnimators;
        m_avatarNames = SceneSingleton<MenuVisuals>.Instance.m_tournamentPlayerNames;

        m_buttons = new GameObject[m_maxCols, m_maxRows];
        // The marker's starting position is the position of cursor 0; UpdateMarker offsets from
        // it.
        m_markerInitPos = m_marker.transform.position;
        CreateButtons();
    }

    public override void activate()
    {
        base.activate();
        m_updateAfterEnable = true;

        if (m_initPage)
        {
            // Init tournament
            ReadAllAvatars();
            // A draw of 8 in doubles gives 16 slots, and in singles 8 slots.
            m_playerCount = SceneSingleton<GameCommon>.Instance.m_tournamentDrawSize * (SceneSingleton<GameCommon>.Instance.IsDoubles() ? 2 : 1);
            m_playerAvatarIndex = new int[m_playerCount];

            // Every avatar is hidden first; SetSelectingPlayer then shows only slot 0.
            for (int i = 0; i < m_avatars.Length; ++i)
            {
                m_avatars[i].gameObject.SetActive(false);
                m_avatarNames[i].gameObject.SetActive(false);
            }

            SetButtonsVisible(true);

            // Init player selection
            m_currentPlayer = 0;
            m_currentPage = 0;
            m_cursorIndex = 0;
            m_lastAvatarIndex = 0;
            m_showingRandom = false;

            SetSelectingPlayer(m_currentPlayer);
            FillButtons(m_currentPage);
            SetContinueEnabled(false);

            m_pageMarker.SetVisible(true);

            // For 4 slots only m_bgs8 is shown; for 8 slots m_bgsNot4 and m_bgs8 are shown; for 16
            // slots m_bgsNot4 and m_bgs16 are shown.
            m_bgsNot4.SetActive(m_playerCount != 4);
            m_bgs8.SetActive(m_playerCount != 16);
            m_bgs16.SetActive(m_playerCount == 16);

        }
        else
        {
            // Returning from a later state: every slot was already chosen, so each avatar goes
            // back to its bracket position, using the 8-slot set below 16 slots.
            for (int i = 0; i < m_playerCount; ++i)
            {
                m_animators[i].Play(m_animationSelected);
                if (m_playerCount < 16)
                {
                    m_avatars[i].transform.SetParent(m_avatarSelectedPos8[i], false);
                    m_avatarNames[i].transform.SetParent(m_nameSelectedPos8[i], false);
                }
                else
                {
                    m_avatars[i].transform.SetParent(m_avatarSelectedPos16[i], false);
                    m_avatarNames[i].transform.SetParent(m_nameSelectedPos16[i], false);
                }
            }

            // The continue button is enabled on the next update rather than here.
            m_activateButton = true;
        }

        m_initPage = false;
    }


    public override void update()
    {
        base.update();

        if (m_activateButton)
        {
            m_activateButton = false;
            SetContinueEnabled(true);
        }

        // Cancel before any slot is chosen leaves the screen; later cancels reach PlayerCancelled
        // instead, which keeps m_currentPlayer above zero there.
        if (m_currentPlayer == 0 && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            Back();
            return;
        }

        // With all slots chosen, the grid is hidden, so only continue or a cancel that reopens the
        // last slot are handled.
        if (m_currentPlayer == m_playerCount)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                Next();
                return;
            }
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                PlayerCancelled();
                return;
            }
            return;
        }

        // Update the selection
        {
            bool updateUI = false;
            bool animate = true;

            // The first update after activation refreshes the grid and snaps the avatar without
            // animation; a player in random mode keeps the random avatar.
            if (m_updateAfterEnable)
            {
                m_updateAfterEnable = false;
                FillButtons(m_currentPage);
                updateUI = !m_showingRandom;
                animate = false;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom"))
            {
                AudioHelper.PlayUIMoveWeak();
                // Setting -1 makes the next grid avatar play the move sound even if it has the
                // same index as before.
                m_lastAvatarIndex = -1;
                RandomizeAvatar(m_currentPlayer, true);
                m_marker.transform.position = m_markerInRandom.position;
                m_showingRandom = true;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UILeft"))
            {
                // Left from the first button goes to the last button of the previous page, for
                // example index 8 on a 3x3 grid; pages before the last are always full.
                if (m_cursorIndex == 0 && m_currentPage > 0)
                {
                    PageUp();
                    m_cursorIndex = m_maxCols * m_maxRows - 1;
                    updateUI = true;
                }
                else
                if(m_cursorIndex > 0)
                {
                    m_cursorIndex--;
                    updateUI = true;
                }
                else if(m_showingRandom)
                {
                    updateUI = true;
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIRight"))
            {
                // Right from the last button on a page goes to the first button of the next page.
                if (m_cursorIndex < m_buttonCount - 1)
                {
                    m_cursorIndex++;
                    updateUI = true;
                }
                else
                if (m_currentPage < m_numPages - 1)
                {
                    PageDown();
                    m_cursorIndex = 0;
                    updateUI = true;
                }
                else if (m_showingRandom)
                {
                    updateUI = true;
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIDown"))
            {
                // The integer division already floors, so this tests for the bottom row: on a 3x3
                // grid, cursor 7 gives 7 / 3 = 2, which is the last row.
                if (Mathf.CeilToInt(m_cursorIndex / m_maxCols) == m_maxRows - 1)
                {
                    if (m_currentPage < m_numPages - 1)
                    {
                        // Moves to the same column on the next page, so 7 becomes 1. The cursor
                        // changes before PageDown so that PageDown can clamp the new index to the
                        // new page's button count.
                        m_cursorIndex -= m_maxCols * (m_maxRows - 1);
                        PageDown();
                    }
                }
                else
                {
                    // On a partial last page the move is clamped, so with 5 buttons cursor 3 goes
                    // to 4 instead of 6.
                    m_cursorIndex = Mathf.Min(m_cursorIndex + m_maxCols, m_buttonCount - 1);
                }
                updateUI = true;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionRepeating("UIUp"))
            {
                // Up from the top row goes to the same column on the bottom row of the previous
                // page, so on a 3x3 grid 1 becomes 7; on page 0 the cursor stays put.
                if (m_cursorIndex < m_maxCols)
                {
                    if (PageUp())
                    {
                        m_cursorIndex += m_maxCols * (m_maxRows - 1);
                    }

                }
                else
                {
                    // The cursor is at least m_maxCols here, so this is cursor - m_maxCols, for
                    // example 4 becomes 1; the modulo only keeps the sum in range.
                    m_cursorIndex = (m_cursorIndex + m_buttonCount - m_maxCols) % m_buttonCount;
                }
                updateUI = true;
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageDown"))
            {
                if (PageDown())
                {
                    updateUI = true;
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIPageUp"))
            {
                if (PageUp())
                {
                    updateUI = true;
                }
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
            {
                PlayerSelected();
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                AudioHelper.PlayUISelectStrong();
                RandomizeLeftPlayers();
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
            {
                PlayerCancelled();
            }

            // UpdateMarker also ends random mode, so any UI update shows the grid avatar under the
            // cursor.
            if (updateUI)
            {
                UpdateMarker();
                SetAvatarToMarker(animate);
            }
        }
    }

    /// <summary>
    /// Applies a list entry to the current slot's avatar and name tag.
    /// </summary>
    private void SetAvatarToIndex(int avatarIndex, bool animate)
    {
        m_avatars[m_currentPlayer].SetAvatarData(m_allAvatars[avatarIndex].m_avatarData, animate, false, true);
        m_avatarNames[m_currentPlayer].SetName(m_allAvatars[avatarIndex].m_avatarName);
        m_avatarNames[m_currentPlayer].SetFlag(m_allAvatars[avatarIndex].m_avatarData.GetFlagIndex());

        // The move sound plays only for a change of avatar, and never during RandomizeLeftPlayers.
        if (avatarIndex != m_lastAvatarIndex)
        {
            m_lastAvatarIndex = avatarIndex;
            if (!m_randomizingAll)
            {
                AudioHelper.PlayUIMoveWeak();
            }
        }
    }

    private void SetAvatarToMarker(bool animate)
    {
        // Global index = page * page size + cursor, so on a 3x3 grid page 2 with cursor 4 gives
        // 22.
        int avatarIndex = m_currentPage * m_maxCols * m_maxRows + m_cursorIndex;
        SetAvatarToIndex(avatarIndex, animate);
    }

    private void Back()
    {
        // Makes the next activate rebuild the selection from scratch.
        m_initPage = true;
        for (int i = 0; i < m_avatars.Length; ++i)
        {
            m_avatars[i].gameObject.SetActive(false);
            m_avatarNames[i].gameObject.SetActive(false);
        }

        m_oState.BackToPreviousState();
    }

    private void Next()
    {
        AudioHelper.PlayUISelectStrong();
        SceneSingleton<GameCommon>.Instance.SetGameMode(eGameMode.Tournament);

        if (SceneSingleton<GameCommon>.Instance.IsSingles())
        {
            m_oState.ChangeState(m_nextStateSingles);
        }
        else
        {
            m_oState.ChangeState(m_nextStateDoubles);
        }
    }

    /// <summary>
    /// Also ends random mode, because the marker now points at a grid button.
    /// </summary>
    private void UpdateMarker()
    {
        m_showingRandom = false;
        int avatarCol = m_cursorIndex % m_maxCols;
        int avatarRow = m_cursorIndex / m_maxCols;

        UnityUtils.setAlpha(m_marker, 1f);

        // Cursor 5 on a 3-column grid gives col 2 and row 1, so the marker moves by twice delta.x
        // and once delta.y.
        Vector3 target = m_markerInitPos + new Vector3(m_buttonDelta.x * avatarCol, m_buttonDelta.y * avatarRow, 0f);
        m_marker.transform.position = target;
    }

    /// <summary>
    /// Moves the slot's avatar to the preview position with the selecting animation. Every caller
    /// passes m_currentPlayer as index, and the data below is read for m_currentPlayer.
    /// </summary>
    private void SetSelectingPlayer(int index)
    {
        m_avatars[index].gameObject.SetActive(true);
        m_avatarNames[index].gameObject.SetActive(true);

        m_avatars[index].transform.SetParent(m_avatarPos, false);
        m_avatarNames[index].transform.SetParent(m_namePos, false);

        m_animators[index].Play(m_animationSelecting);

        // Only PlayerCancelled reaches this branch with random mode on; it restores the randomized
        // avatar that PlayerSelected stored in GameCommon for this slot.
        if (m_showingRandom)
        {
            string avatarName;
            AvatarData avatarData;
            SceneSingleton<GameCommon>.Instance.GetTournamentAvatar(m_currentPlayer, out avatarName, out avatarData);

            m_avatars[m_currentPlayer].SetAvatarData(avatarData, false, false, true);
            m_avatarNames[m_currentPlayer].SetName(avatarName);
            m_avatarNames[m_currentPlayer].SetFlag(avatarData.GetFlagIndex());
        }
        else
        {
            int avatarIndex = m_currentPage* (m_maxCols * m_maxRows) + m_cursorIndex;
            m_avatars[m_currentPlayer].SetAvatarData(m_allAvatars[avatarIndex].m_avatarData, false, false, true);
            m_avatarNames[m_currentPlayer].SetName(m_allAvatars[avatarIndex].m_avatarName);
            m_avatarNames[m_currentPlayer].SetFlag(m_allAvatars[avatarIndex].m_avatarData.GetFlagIndex());
        }

        // Slots at or past the human player count are labelled CPU, so with 2 humans slots 0 and 1
        // show P1 and P2 and slot 2 onward shows CPU.
        if (index >= SceneSingleton<GameCommon>.Instance.m_tournamentPlayerCount)
        {
            m_marker.text = "CPU";
            m_avatarNames[m_currentPlayer].SetNumber("CPU");
        }
        else
        {
            m_marker.text = "P" + (m_currentPlayer + 1);
            m_avatarNames[m_currentPlayer].SetNumber("P" + (m_currentPlayer + 1));
        }
    }

    /// <summary>
    /// Confirms every remaining slot with a random grid avatar. Each slot draws an index, steps
    /// forward with wraparound past indices already in m_selectedAvatars, and confirms it through
    /// PlayerSelected, which adds it to that list.
    /// </summary>
    private void RandomizeLeftPlayers()
    {
        m_randomizingAll = true;
        for (int i = m_currentPlayer; i < m_playerCount; ++i)
        {
            int avatarIndex = UnityEngine.Random.Range(0, m_allAvatars.Count);
            while (m_selectedAvatars.Contains(avatarIndex))
            {
                // With 20 avatars, a taken draw of 19 moves on to 0.
                avatarIndex = (avatarIndex + 1) % m_allAvatars.Count;
            }

            // Page and cursor are derived from the index so that PlayerSelected records it; on a
            // 3x3 grid index 22 gives page 2 and cursor 4.
            m_currentPage = avatarIndex / (m_maxCols * m_maxRows);
            m_cursorIndex = avatarIndex - (m_currentPage * m_maxCols * m_maxRows);
            // Clearing random mode makes PlayerSelected store this as a grid pick and not as -1.
            m_showingRandom = false;

            SetAvatarToIndex(avatarIndex, false);

            PlayerSelected();
        }
        m_randomizingAll = false;
    }

    /// <summary>
    /// Replaces the slot's avatar with a generated one and gives it a generated name that matches
    /// the avatar's gender.
    /// </summary>
    private void RandomizeAvatar(int playerIndex, bool animated = true)
    {
        var randomizer = SceneSingleton<AvatarRandomizer>.Instance;
        randomizer.RandomizeAvatar(m_avatars[playerIndex], animated);
        m_avatarNames[playerIndex].SetName(SceneSingleton<NameGenerator>.Instance.GetName(m_avatars[playerIndex].IsMale()));
    }

    /// <summary>
    /// Parks the current slot's avatar at its bracket position, hides that position's shadow,
    /// stores the avatar in GameCommon, records its index and advances to the next slot.
    /// </summary>
    private void PlayerSelected()
    {
        if (m_playerCount < 16)
        {
            m_avatars[m_currentPlayer].transform.SetParent(m_avatarSelectedPos8[m_currentPlayer], false);
            m_avatarNames[m_currentPlayer].transform.SetParent(m_nameSelectedPos8[m_currentPlayer], false);
            m_shadows8[m_currentPlayer].SetActive(false);
        }
        else
        {
            m_avatars[m_currentPlayer].transform.SetParent(m_avatarSelectedPos16[m_currentPlayer], false);
            m_avatarNames[m_currentPlayer].transform.SetParent(m_nameSelectedPos16[m_currentPlayer], false);
            m_shadows16[m_currentPlayer].SetActive(false);
        }

        m_animators[m_currentPlayer].Play(m_animationSelected);

        SceneSingleton<GameCommon>.Instance.SetTournamentAvatar(m_currentPlayer, m_avatarNames[m_currentPlayer].GetName(), m_avatars[m_currentPlayer].GetAvatarData());

        if (m_showingRandom)
        {
            // Randomized avatars are marked -1 and stay out of m_selectedAvatars.
            m_playerAvatarIndex[m_currentPlayer] = -1;
        }
        else
        {
            m_playerAvatarIndex[m_currentPlayer] = m_currentPage * (m_maxCols * m_maxRows) + m_cursorIndex;
            m_selectedAvatars.Add(m_playerAvatarIndex[m_currentPlayer]);
        }

        m_currentPlayer++;
        // The last slot is filled, so the grid, the marker and the page marker are hidden and
        // continue is offered.
        if (m_currentPlayer == m_playerCount)
        {
            SetButtonsVisible(false);
            m_marker.gameObject.SetActive(false);
            SetContinueEnabled(true);
            m_pageMarker.SetVisible(false);
        }
        else
        {
            // The next slot starts one past this pick and wraps after the last avatar; with 20
            // avatars on a 3x3 grid, index 19 gives 0, which is page 0 and cursor 0.
            int newAvatarIndex = ((m_currentPage * (m_maxCols * m_maxRows) + m_cursorIndex + 1) % m_allAvatars.Count);
            m_cursorIndex = newAvatarIndex % (m_maxRows * m_maxCols);
            m_currentPage = newAvatarIndex / (m_maxRows * m_maxCols);
            // FillButtons runs first so that m_buttonCount matches the new page before the marker
            // and the preview update.
            FillButtons(m_currentPage);
            UpdateMarker();
            SetSelectingPlayer(m_currentPlayer);
        }

        if (!m_randomizingAll)
        {
            AudioHelper.PlayUISelect();
        }
    }

    /// <summary>
    /// Reopens the previous slot for choosing and restores its earlier pick as the starting point.
    /// </summary>
    private void PlayerCancelled()
    {
        // While choosing, the current slot's unconfirmed avatar is hidden; after all slots are
        // chosen, the grid and markers come back and continue is withdrawn.
        if (m_currentPlayer < m_playerCount)
        {
            m_avatars[m_currentPlayer].gameObject.SetActive(false);
            m_avatarNames[m_currentPlayer].gameObject.SetActive(false);
        }
        else
        {
            m_marker.gameObject.SetActive(true);
            SetButtonsVisible(true);
            SetContinueEnabled(false);
            m_pageMarker.SetVisible(true);
        }

        // update calls this only with m_currentPlayer above zero, so the index stays valid after
        // the decrement.
        m_currentPlayer--;
        if (m_playerCount < 16)
        {
            m_shadows8[m_currentPlayer].SetActive(true);       
        }
        else
        {
            m_shadows16[m_currentPlayer].SetActive(true);
        }
        
        // A randomized pick reopens in random mode; SetSelectingPlayer then reloads that avatar
        // from GameCommon.
        if (m_playerAvatarIndex[m_currentPlayer] == -1)
        {
            m_cursorIndex = 0;
            m_currentPage = 0;
            m_marker.transform.position = m_markerInRandom.position;
            m_showingRandom = true;
        }
        else
        {
            // Decodes the global index back into page and cursor, and frees the index so that
            // RandomizeLeftPlayers may pick it again.
            m_cursorIndex = m_playerAvatarIndex[m_currentPlayer] % (m_maxRows * m_maxCols);
            m_currentPage = m_playerAvatarIndex[m_currentPlayer] / (m_maxRows * m_maxCols);
            UpdateMarker();

            m_selectedAvatars.Remove(m_playerAvatarIndex[m_currentPlayer]);
        }
        FillButtons(m_currentPage);
        SetSelectingPlayer(m_currentPlayer);

        AudioHelper.PlayUIBack();
    }

    /// <summary>
    /// Moves to the next page, stopping at the last one, and returns whether the page changed.
    /// </summary>
    private bool PageDown()
    {
        int prevPage = m_currentPage;
        m_currentPage = Mathf.Min(m_numPages - 1, m_currentPage + 1);

        if (prevPage != m_currentPage)
        {
            FillButtons(m_currentPage);
            // The last page may be partial, so with 5 buttons there cursor 7 is clamped to 4.
            m_cursorIndex = Mathf.Min(m_cursorIndex, m_buttonCount - 1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns whether the page changed; no clamp is needed, because every earlier page is full.
    /// </summary>
    private bool PageUp()
    {
        if (m_currentPage > 0)
        {
            m_currentPage--;
            FillButtons(m_currentPage);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clones the template button once per grid cell under the same parent, offset by
    /// m_buttonDelta, and then hides the template.
    /// </summary>
    private void CreateButtons()
    {
        for (int col = 0; col < m_maxCols; ++col)
        {
            for (int row = 0; row < m_maxRows; ++row)
            {
                var go = Instantiate(m_sourceButton, m_sourceButton.transform.parent);
                m_buttons[col, row] = go;
                go.transform.position = m_sourceButton.transform.position + new Vector3(m_buttonDelta.x * col, m_buttonDelta.y * row, 0f);
                go.name = "Button" + col + "-" + row;
            }
        }

        m_sourceButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Showing the buttons turns on every cell; only FillButtons turns empty cells off again.
    /// </summary>
    public void SetButtonsVisible(bool value)
    {
        for (int col = 0; col < m_maxCols; ++col)
        {
            for (int row = 0; row < m_maxRows; ++row)
            {
                m_buttons[col, row].SetActive(value);
            }
        }
    }

    private void ReadAllAvatars()
    {
        m_allAvatars = SceneSingleton<AvatarManager>.Instance.GetAllAvatars();
        // 20 avatars at 9 per page gives ceil(2.22) = 3 pages.
        m_numPages = Mathf.CeilToInt((float)m_allAvatars.Count / (m_maxRows * m_maxCols));
    }

    /// <summary>
    /// Every caller passes m_currentPage, which the page marker also reads.
    /// </summary>
    private void FillButtons(int page)
    {
        if (page < m_numPages - 1)
        {
            m_buttonCount = m_maxCols * m_maxRows;
        }
        else
        {
            // The last page holds the remainder, so 20 avatars at 9 per page leave 20 - 18 = 2
            // buttons on page 2.
            m_buttonCount = m_allAvatars.Count - page * m_maxCols * m_maxRows;
        }

        m_pageMarker.UpdateMarker(m_currentPage, m_numPages);

        var cameraTransform = Camera.main.transform;

        for (int col = 0; col < m_maxCols; ++col)
        {
            for (int row = 0; row < m_maxRows; ++row)
            {
                // Row-major numbering, matching the cursor layout that UpdateMarker uses.
                int buttonIndex = page * m_maxCols * m_maxRows + row * m_maxCols + col;

                if (buttonIndex < m_allAvatars.Count)
                {
                    var button = m_buttons[col, row];
                    button.SetActive(true);

                    button.GetComponentInChildren<SuperAvatar>().SetAvatarData(m_allAvatars[buttonIndex].m_avatarData, false, true, true);
                    button.GetComponentInChildren<TextMeshProUGUI>().text = m_allAvatars[buttonIndex].m_avatarName;
                }
                else
                {
                    m_buttons[col, row].SetActive(false);
                }
            }
        }
    }

    private void SetContinueEnabled(bool value)
    {
        m_continueText.SetActive(value);
        if (value)
        {
            // Clearing first makes the continue button go through selection again even when it was
            // already the selected object.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(m_continueText.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
        }
    }
}
