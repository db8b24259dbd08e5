/*
 * Team-assignment screen. Each input has an icon that slides between the Left, None and Right
 * columns. OnEnable restores saved control modes and the previous team split. Update reads each
 * input's actions, moves icons, counts team members and enables Continue when the counts satisfy
 * m_oConfig. On submit it writes the split into the match settings, turns playing-player
 * requirements back on, raises "accept" and saves control modes only when they changed.
 */
using System.Linq;
using UnityEngine;
using TMPro;

public class PickTeamUI : MonoBehaviour
{
    /// <summary>
    /// Static, so it is set by callers before the screen is enabled; OnEnable rewrites its required
    /// counts for locked sides.
    /// </summary>
    public struct Config
    {
        public bool m_bCanSelectTeamLeft;
        public bool m_bCanSelectTeamRight;
        public int m_iRequiredPadsTeamLeft;
        public int m_iRequiredPadsTeamRight;
    }

    /// <summary>
    /// The order is load-bearing: Left=0, None=1, Right=2. Moving left or right adds -1 or +1, and
    /// the values index m_aoGroups and m_abGroupIsSelectable. Max sizes those arrays.
    /// </summary>
    public enum Group
    {
        Left,
        None,
        Right,
        Max
    }

    public TextMeshProUGUI m_oLeftGroupName;
    public GameObject m_oLeftMissingPlayers;
    public TextMeshProUGUI m_oRightGroupName;
    public GameObject m_oRightMissingPlayers;
    public SuperAvatar m_oLeftGroupCrest;
    public SuperAvatar m_oRightGroupCrest;
    /// <summary>
    /// Column anchors indexed by Group; at least three entries are needed.
    /// </summary>
    public Transform[] m_aoGroups;
    /// <summary>
    /// One entry per input id. Its length must not exceed MaxPlayers, because OnEnable reads
    /// aModes[i] for each entry.
    /// </summary>
    public PlayerData[] m_aoPlayerData;
    public GameObject m_oAccept;

    /// <summary>
    /// None is always selectable, so an input can always step back to the middle column.
    /// </summary>
    private bool[] m_abGroupIsSelectable = new bool[(int)Group.Max];

    public static Config m_oConfig;

    [System.Serializable]
    public struct PlayerData
    {
        public Transform m_oPlayer;
        public TextMeshProUGUI m_oControlModeFEEFA;
        public TextMeshProUGUI m_oControlModeEVO;
        public UnityEngine.Transform  m_oCanGoLeft;
        public UnityEngine.Transform  m_oCanGoRight;
        [HideInInspector]
        public Group m_iGroup;
        [HideInInspector]
        public SoccerMatchSettings.eControlMode m_iControlMode;
        [HideInInspector]
        public Vector2 m_vInputOld;
    }

    private void Awake()
    {
        m_oLeftGroupCrest.InitAvatar();
        m_oRightGroupCrest.InitAvatar();
    }

    public void OnEnable()
    {
        //load modo control from DD
        int[] aModes = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_aiControlMode;
        // Missing or too short saved data falls back to an all-zero array of MaxPlayers entries,
        // so the loop below can index it.
        if (UnityUtils.isNullOrEmpty(aModes) || aModes.Length < PlatformManager.Current.MaxPlayers)
        {
            aModes = new int[PlatformManager.Current.MaxPlayers];
        }

        // Every entry starts unassigned and hidden; Update shows the icons of joined inputs on its
        // next pass.
        for (int i = 0; i < m_aoPlayerData.Length; i++)
        {
            m_aoPlayerData[i].m_iGroup = Group.None;
            m_aoPlayerData[i].m_oPlayer.gameObject.SetActive(false);

            m_aoPlayerData[i].m_iControlMode = (SoccerMatchSettings.eControlMode)aModes[i];
        }

        //init the teams that are selected in the data manager
        SoccerMatchSettings matchSettings = GameplayManager.getSoccerMatchSettings(false);
        // Only team 0 is checked for null; team 1 is read as set whenever team 0 is.
        if (matchSettings != null && matchSettings.m_oSoccerTeam0 != null)
        {
            m_oLeftGroupName.text = matchSettings.m_oSoccerTeam0.m_oName;
            SoccerTeamExtension.SetCrest(m_oLeftGroupCrest, matchSettings.m_oSoccerTeam0, "?");
            m_oRightGroupName.text = matchSettings.m_oSoccerTeam1.m_oName;
            SoccerTeamExtension.SetCrest(m_oRightGroupCrest, matchSettings.m_oSoccerTeam1, "?");
        }

        m_abGroupIsSelectable[0] = m_oConfig.m_bCanSelectTeamLeft;
        m_abGroupIsSelectable[1] = true;
        m_abGroupIsSelectable[2] = m_oConfig.m_bCanSelectTeamRight;

        // Restores the previous split. Each stored input id indexes m_aoPlayerData directly, and
        // team 1's array is read whenever team 0's exists.
        if (matchSettings != null && matchSettings.m_aoPlayerInputsForTeam0 != null)
        {
            for (int i = 0; i < matchSettings.m_aoPlayerInputsForTeam0.Length; i++)
            {
                SoccerMatchSettings.PlayerInput _pPlayerInput = matchSettings.m_aoPlayerInputsForTeam0[i];
                m_aoPlayerData[_pPlayerInput.m_iInputId].m_iGroup = Group.Left;
                SetInGroup(_pPlayerInput.m_iInputId);
            }

            for (int i = 0; i < matchSettings.m_aoPlayerInputsForTeam1.Length; i++)
            {
                SoccerMatchSettings.PlayerInput _pPlayerInput = matchSettings.m_aoPlayerInputsForTeam1[i];
                m_aoPlayerData[_pPlayerInput.m_iInputId].m_iGroup = Group.Right;
                SetInGroup(_pPlayerInput.m_iInputId);
            }
        }

        // A side that cannot be picked requires no players, so it cannot block Continue.
        if (!m_oConfig.m_bCanSelectTeamLeft)
        {
            m_oConfig.m_iRequiredPadsTeamLeft = 0;
        }

        if (!m_oConfig.m_bCanSelectTeamRight)
        {
            m_oConfig.m_iRequiredPadsTeamRight = 0;
        }

        // Playing-player requirements stay off while picking and are turned back on at submit.
        SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(false);
        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(true);
    }

    public void OnDisable()
    {
        // The instance check covers teardown, when the manager may already be destroyed.
        if (SceneSingleton<RewiredManager>.Instance)
        {
            SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
        }
    }

    public void Update()
    {
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            Singleton<EventManager>.Instance.TriggerEvent("Back");
        }

        int iMemberLeftCount = 0;
        int iMemberRightCount = 0;

        // Every counted input must end up in a team before Continue is offered.
        int iNumInputs = SceneSingleton<RewiredManager>.Instance.GetPlayerCount();

        for (int i = 0; i < m_aoPlayerData.Length; i++)
        {
            bool bPlayerJoined = SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(i);

            Group iOldGroup = m_aoPlayerData[i].m_iGroup;
            Group iNewGroup = iOldGroup;

            m_aoPlayerData[i].m_oPlayer.gameObject.SetActive(bPlayerJoined);

            // Input 0 cannot leave by cancel; its cancel goes to the menu-level check above, which
            // triggers "Back". An input that leaves also leaves its team.
            if (i > 0 && SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UICancel"))
            {
                SceneSingleton<RewiredManager>.Instance.PlayerLeaves(i);
                iNewGroup = Group.None;
            }

            // Left and right take priority over UIRandom; at most one of the three acts per frame.
            if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UILeft"))
            {
                // Clamped: None(1) moves to Left(0), and Left stays Left.
                iNewGroup += (iNewGroup > Group.Left ? -1 : 0);
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRight"))
            {
                iNewGroup += (iNewGroup < Group.Right ? 1 : 0);
            }
            else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRandom"))
            {
                // Toggles the mode between the values 0 and 1.
                m_aoPlayerData[i].m_iControlMode = (SoccerMatchSettings.eControlMode)(((int)m_aoPlayerData[i].m_iControlMode + 1) % 2);
            }

            // A move into a locked column is undone, so the counts and arrows below use the group
            // actually kept. Leaving by cancel always succeeds because None is selectable.
            if (iOldGroup != iNewGroup && m_abGroupIsSelectable[(int)iNewGroup])
            {
                m_aoPlayerData[i].m_iGroup = iNewGroup;
            }
            else
            {
                iNewGroup = iOldGroup;
            }

            // Counts use every entry's stored group, including entries restored in OnEnable.
            switch (iNewGroup)
            {
                case Group.Left:
                    ++iMemberLeftCount;
                    break;
                case Group.Right:
                    ++iMemberRightCount;
                    break;
            }

            SetInGroup(i);

            m_aoPlayerData[i].m_oControlModeEVO.gameObject.SetActive(m_aoPlayerData[i].m_iControlMode == SoccerMatchSettings.eControlMode.Evolution);
            m_aoPlayerData[i].m_oControlModeFEEFA.gameObject.SetActive(m_aoPlayerData[i].m_iControlMode == SoccerMatchSettings.eControlMode.Standard);
            // An arrow shows only when the neighbouring column exists and is selectable. For
            // example, in None with the left side locked, only the right arrow shows.
            m_aoPlayerData[i].m_oCanGoLeft.gameObject.SetActive(iNewGroup != Group.Left ? m_abGroupIsSelectable[(int)iNewGroup - 1] : false);
            m_aoPlayerData[i].m_oCanGoRight.gameObject.SetActive(iNewGroup != Group.Right ? m_abGroupIsSelectable[(int)iNewGroup + 1] : false);
        }

        // Example: 2 inputs, requiring 1 left and 1 right. It is true only when both inputs are in
        // teams and neither side is empty.
        bool bAllPadJoined = (iMemberLeftCount + iMemberRightCount) >= iNumInputs && iMemberLeftCount >= m_oConfig.m_iRequiredPadsTeamLeft && iMemberRightCount >= m_oConfig.m_iRequiredPadsTeamRight;

        // The shared prompt bar is preferred; the local accept object is the fallback when no
        // MenuNavigation exists.
        if (SceneSingleton<MenuNavigation>.Instance)
        {
            SceneSingleton<MenuNavigation>.Instance.setButtons(MenuNavigation.Button.Back | MenuNavigation.Button.ControlMode | (bAllPadJoined ? MenuNavigation.Button.Continue : 0));
        }
        else if (m_oAccept != null)
        {
            m_oAccept.SetActive(bAllPadJoined);
        }

        // The warning shows only for a selectable side that is still short of players.
        m_oLeftMissingPlayers.SetActive(iMemberLeftCount < m_oConfig.m_iRequiredPadsTeamLeft && m_oConfig.m_bCanSelectTeamLeft);
        m_oRightMissingPlayers.SetActive(iMemberRightCount < m_oConfig.m_iRequiredPadsTeamRight && m_oConfig.m_bCanSelectTeamRight);

        if (bAllPadJoined)
        {
            // Only submit confirms; the menu player's cancel has triggered "Back" at the top of Update.
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
            {
                SoccerMatchSettings _pSoccerMatchSettings = GameplayManager.getSoccerMatchSettings(false);

                // The arrays are sized from this frame's counts, so fillArrayWithPlayerInputsFor
                // fills them exactly.
                _pSoccerMatchSettings.m_aoPlayerInputsForTeam0 = new SoccerMatchSettings.PlayerInput[iMemberLeftCount];
                _pSoccerMatchSettings.m_aoPlayerInputsForTeam1 = new SoccerMatchSettings.PlayerInput[iMemberRightCount];

                fillArrayWithPlayerInputsFor(Group.Left, _pSoccerMatchSettings.m_aoPlayerInputsForTeam0);
                fillArrayWithPlayerInputsFor(Group.Right, _pSoccerMatchSettings.m_aoPlayerInputsForTeam1);

                // Runs after both input arrays are replaced, so the update sees the new split.
                GameplayManager.updateMatchSettings();

                SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(true);

                Singleton<EventManager>.Instance.TriggerEvent("accept");

                //save the control mode to Data Manager
                int[] aControlModes = new int[PlatformManager.Current.MaxPlayers];
                for (int i = 0; i < _pSoccerMatchSettings.m_aoPlayerInputsForTeam0.Length; i++)
                {
                    int input = _pSoccerMatchSettings.m_aoPlayerInputsForTeam0[i].m_iInputId;
                    if (input != -1) { aControlModes[input] = (int)_pSoccerMatchSettings.m_aoPlayerInputsForTeam0[i].m_iControlMode; }
                }
                for (int i = 0; i < _pSoccerMatchSettings.m_aoPlayerInputsForTeam1.Length; i++)
                {
                    int input = _pSoccerMatchSettings.m_aoPlayerInputsForTeam1[i].m_iInputId;
                    if (input != -1) { aControlModes[input] = (int)_pSoccerMatchSettings.m_aoPlayerInputsForTeam1[i].m_iControlMode; }
                }
                if (!aControlModes.SequenceEqual(SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_aiControlMode))
                {
                    SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_aiControlMode = aControlModes;
                    SceneSingleton<DataManager>.Instance.SaveGame();
                }
            }
        }
    }

    /// <summary>
    /// Moves an icon under its group's anchor but keeps the icon's own height, so each input stays
    /// on its row.
    /// </summary>
    private void SetInGroup(int _iIndex)
    {
        Vector3 position = m_aoGroups[(int)m_aoPlayerData[_iIndex].m_iGroup].transform.position;
        position.y = m_aoPlayerData[_iIndex].m_oPlayer.transform.position.y;
        m_aoPlayerData[_iIndex].m_oPlayer.transform.position = position;
    }

    /// <summary>
    /// j scans the player entries and i fills the output, stopping when either runs out. Example:
    /// groups [Right, Left, Right] fill Right with ids 0 and 2.
    /// </summary>
    private void fillArrayWithPlayerInputsFor(Group iGroup, SoccerMatchSettings.PlayerInput[] aoPlayerInputs)
    {
        int i, j;
        for (i = j = 0; j < m_aoPlayerData.Length && i < aoPlayerInputs.Length; ++j)
        {
            if (m_aoPlayerData[j].m_iGroup == iGroup)
            {
                aoPlayerInputs[i].m_iInputId = j;
                aoPlayerInputs[i].m_iControlMode = m_aoPlayerData[j].m_iControlMode;
                ++i;
            }
        }
    }
}
