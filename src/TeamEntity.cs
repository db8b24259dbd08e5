/*
 * Runs one side of a match. initializeTeam ties the players in m_aoPlayers to the team, gives them
 * members from the SoccerTeam by index and picks the formation, then reInitializeTeam hands each
 * human input to a nearby player. Each frame, update decides attack or defence from the ball's
 * owner or the AI's possession prediction and recomputes the formation spots, which
 * getFormationPosition and isInFormation read until the next update. Player masks throughout are
 * bit fields over m_iIndexInTeam, and m_iTeamIndex 0 selects the Team1 side of the AI's
 * predictions.
 */
using UnityEngine;

/// <summary>
/// One side of the match, on the scene's team1/team2 object: its players, which of them the human
/// inputs control, its formation (interpolated from the ball's position), side, colours and score,
/// and the team-level queries of the AI.
/// </summary>
public class TeamEntity : MonoBehaviour
{
    /// <summary>
    /// Offensive and Defensive force the formation side; update sets the mode back to Auto whenever
    /// the ball is in play.
    /// </summary>
    public enum Attack
    {
        Auto,       // follows m_bAttack
        Offensive,
        Defensive,
    }

    public enum ID
    {
        Team1,
        Team2,
    }

    /// <summary>
    /// RightToLeft orders by falling world x, LeftToRight by rising x, and ByDistance by squared
    /// ground distance to a reference point.
    /// </summary>
    public enum Sort
    {
        RightToLeft,
        LeftToRight,
        ByDistance,
    }

    // One human input playing for the team; it controls the player whose m_iPlayerIndex is m_iInputIndex.
    [System.Serializable]
    public class PlayerInputData
    {
        public int m_iInputIndex;
        public SoccerMatchSettings.eControlMode m_iControlMode;
    }

    // variables

    [System.NonSerialized] public PlayerEntity[] m_aoPlayers = new PlayerEntity[0];
    /// <summary>
    /// Length 0 means the whole team is CPU; isHumanTeam and isCpuOnlyTeam go by this array, not by
    /// the players.
    /// </summary>
    [System.NonSerialized] public PlayerInputData[] m_aoPlayerInputData = new PlayerInputData[0];
    [System.NonSerialized] public ID m_iID;
    /// <summary>
    /// Selects the collision mask and which side of the AI prediction belongs to this team: 0 for
    /// Team1 and player 1, anything else for Team2 and player 2.
    /// </summary>
    [System.NonSerialized] public int m_iTeamIndex;
    // true: plays on the left, attacking +x.
    [System.NonSerialized] public bool m_bLeftOrRightSide = true;
    [System.NonSerialized] public bool m_bAwayColors;
    [System.NonSerialized] public int m_iScore;
    // The side the Auto formation takes: attack or defence.
    [System.NonSerialized] public bool m_bAttack;
    /// <summary>
    /// True while at least one input is assigned; reInitializeTeam and setAllPlayersToCpu keep it
    /// in step with m_aoPlayerInputData.
    /// </summary>
    [System.NonSerialized] public bool m_bPlayerControl;
    [System.NonSerialized] public Attack m_iAttackMode = Attack.Auto;

    [Header("formations")]
    public FormationData m_oFormation;
    public FormationData m_oFormationCorner;
    public FormationData m_oFormationKickOff;
    public FormationData m_oFormationPenalty;
    public FormationData m_oFormationThrowIn;
    // A player nearer his spot than this is in formation.
    public float m_fInFormationDistance = 3.0f;

    /// <summary>
    /// The formation in use; setFormation replaces it for a restart, and update resets it to
    /// m_oFormation while the ball is in play.
    /// </summary>
    FormationData m_oCurrentFormation;
    /// <summary>
    /// Spots in world space by index in team, refreshed by computeFormationPositions;
    /// m_avRelativePositions holds the same spots in the formation's normalized space.
    /// </summary>
    Vector3[] m_avFormationPositions = new Vector3[FormationData.POSITIONS_MAX];
    Vector3[] m_avRelativePositions = new Vector3[FormationData.POSITIONS_MAX];
    SoccerTeam m_oSoccerTeam;

    // methods

    //====================================================================================================================
    public void initializeTeam(int[] _aiInputs, SoccerMatchSettings.eControlMode[] _aiControlModes, ID _iID, Attack _iAttack, SoccerTeam _oSoccerTeam)
    {
        m_iID = _iID;
        m_oSoccerTeam = _oSoccerTeam;
        m_iAttackMode = _iAttack;
        // Only Offensive starts the team attacking; Auto and Defensive start it defending until
        // update or a teleport changes that.
        m_bAttack = (_iAttack == Attack.Offensive);

        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            oPlayer.m_oMyTeam = this;
            oPlayer.m_iIndexInTeam = i;
            oPlayer.m_iAttackMode = _iAttack;
            oPlayer.m_iTeamCollisions = GameUtils.getTeamCollisionsMask(m_iTeamIndex);
            oPlayer.m_bIsOffside = false;
            // Players beyond the team's member count keep their previous m_oConfig and name.
            if (_oSoccerTeam != null && _oSoccerTeam.m_aoMembers != null && i < _oSoccerTeam.m_aoMembers.Length)
            {
                oPlayer.m_oConfig = _oSoccerTeam.m_aoMembers[i];
                oPlayer.m_sName = null;
            }
        }

        // The formation is set before the inputs, and the inputs go to players by their current
        // positions.
        setFormation(m_oFormation);
        reInitializeTeam(_aiInputs, _aiControlModes);
    }
    //====================================================================================================================
    // Hands the inputs to the players nearest the ball, the goalkeeper last; everyone else is CPU.
    public void reInitializeTeam(int[] _aiInputs, SoccerMatchSettings.eControlMode[] _aiControlModes)
    {
        int iInputs = (_aiInputs != null ? _aiInputs.Length : 0);
        m_aoPlayerInputData = new PlayerInputData[iInputs];
        m_bPlayerControl = (iInputs > 0);

        // Every input is taken away first, so no player keeps one from an earlier call.
        for (int i = 0; i < m_aoPlayers.Length; i++)
            m_aoPlayers[i].m_iPlayerIndex = -1;

        for (int i = 0; i < iInputs; i++)
        {
            m_aoPlayerInputData[i] = new PlayerInputData();
            m_aoPlayerInputData[i].m_iInputIndex = _aiInputs[i];
            // A missing or short control-mode array gives Standard to the inputs without a mode.
            m_aoPlayerInputData[i].m_iControlMode = (_aiControlModes != null && i < _aiControlModes.Length ? _aiControlModes[i] : SoccerMatchSettings.eControlMode.Standard);

            // With no ball, distances are measured from the world origin.
            Vector3 vBall = (GameUtils.ball != null ? GameUtils.ball.transform.position : Vector3.zero);
            PlayerEntity oPlayer = getNearestPlayerToPosition(vBall, PlayerEntity.ControlledBy.Cpu, PlayerEntity.MASK_NO_GOALKEEPER);
            // Only when no CPU outfield player is left does the goalkeeper become a candidate;
            // when no CPU player is left at all, the input goes unassigned but stays in
            // m_aoPlayerInputData.
            if (oPlayer == null)
                oPlayer = getNearestPlayerToPosition(vBall, PlayerEntity.ControlledBy.Cpu);
            if (oPlayer != null)
                giveInput(m_aoPlayerInputData[i], oPlayer);
        }
    }
    //====================================================================================================================
    void giveInput(PlayerInputData _oInput, PlayerEntity _oPlayer)
    {
        // One input drives one player: whoever held this input loses it before the new player
        // takes it.
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            if (m_aoPlayers[i].m_iPlayerIndex == _oInput.m_iInputIndex)
                m_aoPlayers[i].m_iPlayerIndex = -1;
        }
        _oPlayer.m_iPlayerIndex = _oInput.m_iInputIndex;
        // Any control mode other than Standard sets m_bStandardOrEvo to false.
        _oPlayer.m_bStandardOrEvo = (_oInput.m_iControlMode == SoccerMatchSettings.eControlMode.Standard);
    }
    //====================================================================================================================
    // Gives a CPU player a human input: _iInputIndex, or with -1 the input (its bit set in _iMask) whose player is
    // nearest. That player goes to the CPU.
    public void setInputIndexToCpuPlayer(int _iInputIndex, PlayerEntity _oPlayer, int _iMask = PlayerEntity.MASK_ALL_PLAYERS)
    {
        // Only a CPU-controlled player can receive an input; null or human players leave
        // everything unchanged.
        if (_oPlayer == null || !_oPlayer.isCpuControlled())
            return;

        PlayerInputData oBest = null;
        float fBest = float.MaxValue;
        for (int i = 0; i < m_aoPlayerInputData.Length; i++)
        {
            PlayerInputData oInput = m_aoPlayerInputData[i];
            // With an index of 0 or more, only that input qualifies; with -1, an input qualifies
            // when bit m_iInputIndex is set in _iMask, so mask 0b10 allows only input 1.
            if (_iInputIndex >= 0 ? oInput.m_iInputIndex != _iInputIndex : (_iMask & (1 << oInput.m_iInputIndex)) == 0)
                continue;

            PlayerEntity oHolder = getPlayerWithInput(oInput.m_iInputIndex);
            // An input that no player holds scores distance 0, so it wins over any held input
            // farther away; on equal scores the earlier input in the array wins.
            float fDistance = (oHolder != null ? (oHolder.m_vPosXZ - _oPlayer.m_vPosXZ).sqrMagnitude : 0.0f);
            if (fDistance < fBest)
            {
                fBest = fDistance;
                oBest = oInput;
            }
        }

        if (oBest != null)
            giveInput(oBest, _oPlayer);
    }
    //====================================================================================================================
    PlayerEntity getPlayerWithInput(int _iInputIndex)
    {
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            // Returns the first match in array order; giveInput keeps each input on one player at
            // most.
            if (m_aoPlayers[i].m_iPlayerIndex == _iInputIndex)
                return m_aoPlayers[i];
        }
        return null;
    }
    //====================================================================================================================
    public void setAllPlayersToCpu()
    {
        // Replaces the input array instead of clearing it, so isHumanTeam turns false at once.
        m_aoPlayerInputData = new PlayerInputData[0];
        m_bPlayerControl = false;
        for (int i = 0; i < m_aoPlayers.Length; i++)
            m_aoPlayers[i].m_iPlayerIndex = -1;
    }
    //====================================================================================================================
    public bool isHumanTeam()
    {
        return m_aoPlayerInputData.Length > 0;
    }
    //====================================================================================================================
    public bool isCpuOnlyTeam()
    {
        return m_aoPlayerInputData.Length == 0;
    }
    //====================================================================================================================
    public TeamEntity getRivalTeam()
    {
        return StateMachineSingleton<GameplayManager>.Instance.getRivalTeam(this);
    }
    //====================================================================================================================
    public SoccerTeam getSoccerTeam()
    {
        return m_oSoccerTeam;
    }
    //====================================================================================================================
    public void update()
    {
        // In play the formation side follows who has, or is expected to win, the ball.
        if (GameplayManager.BallInPlay)
        {
            // The current owner decides first; with no owner the prediction decides, and an
            // Uncertain prediction leaves m_bAttack as it was.
            PlayerEntity oOwner = GameUtils.ball.m_oPlayerOwner;
            ePredictedPossession iPossession = StateMachineSingleton<AIManager>.Instance.m_oPrediction.m_iPossession;
            if (oOwner != null)
                m_bAttack = (oOwner.m_oMyTeam == this);
            else if (iPossession != ePredictedPossession.Uncertain)
                m_bAttack = (iPossession == (m_iTeamIndex == 0 ? ePredictedPossession.Team1 : ePredictedPossession.Team2));

            // The restart's formation lasts until the ball is back in play.
            m_oCurrentFormation = m_oFormation;
            m_iAttackMode = Attack.Auto;
        }

        // Runs every frame, in play or not; out of play, the mode and formation set for the
        // restart stay in use.
        computeFormationPositions(m_iAttackMode);
    }
    //====================================================================================================================
    public void lateUpdate()
    {
        // The annulled hit inputs run out with the players' own timers; nothing else is due after the frame.
    }
    //====================================================================================================================
    public void setFormation(FormationData _oFormation)
    {
        // Null selects the default m_oFormation.
        m_oCurrentFormation = (_oFormation != null ? _oFormation : m_oFormation);
    }
    //====================================================================================================================
    // The spots for the ball's position (or the one forced on the ball), in world space, by index in team.
    void computeFormationPositions(Attack _iAttack)
    {
        FieldManager oField = SceneSingleton<FieldManager>.Instance;
        // The field's two-dimensional size maps onto x and z of a 3D vector, with y set to 1.
        Vector3 vFieldSize = new Vector3(oField.m_vFieldSize.x, 1.0f, oField.m_vFieldSize.y);
        BallEntity oBall = GameUtils.ball;
        // A transform set on the ball overrides its real position as the point the formation
        // reacts to.
        Vector3 vTarget = (oBall.m_oForceFormationAtTransform != null ? oBall.m_oForceFormationAtTransform.position : oBall.transform.position);

        // Formations are drawn for a team attacking +x: the right team sees the pitch mirrored.
        Vector3 vRelative = FormationData.toNormalized(vTarget, vFieldSize);
        if (!m_bLeftOrRightSide)
            vRelative.x = -vRelative.x;

        bool bAttack = (_iAttack == Attack.Offensive || (_iAttack == Attack.Auto && m_bAttack));
        FormationData oFormation = (m_oCurrentFormation != null ? m_oCurrentFormation : m_oFormation);
        // The attack choice goes in as 0xF or 0, and the right-side team passes
        // FormationData.Mirror.X as well as its mirrored ball position.
        oFormation.interpolatePositions(vRelative, bAttack ? 0xF : 0, m_avRelativePositions, m_bLeftOrRightSide ? 0 : FormationData.Mirror.X);

        for (int i = 0; i < m_avFormationPositions.Length; i++)
            m_avFormationPositions[i] = FormationData.fromNormalized(m_avRelativePositions[i], vFieldSize);
    }
    //====================================================================================================================
    public Vector3 getFormationPosition(PlayerEntity _oPlayer)
    {
        // The modulo wraps an index past the spot array back to its start instead of reading past
        // its end.
        return m_avFormationPositions[_oPlayer.m_iIndexInTeam % m_avFormationPositions.Length];
    }
    //====================================================================================================================
    // Puts every player on his spot, stopped and facing the ball; what they had pending is dropped.
    public void teleportToFormationDestination(Attack _iAttack)
    {
        m_iAttackMode = _iAttack;
        // Auto keeps the current m_bAttack; Offensive or Defensive also set it.
        if (_iAttack != Attack.Auto)
            m_bAttack = (_iAttack == Attack.Offensive);

        computeFormationPositions(_iAttack);
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            oPlayer.m_iAttackMode = _iAttack;
            oPlayer.clearPendingTransitions();
            // The position is written straight to the transform rather than walked to, and the
            // player is then stopped and turned toward the ball.
            oPlayer.transform.position = getFormationPosition(oPlayer);
            oPlayer.stop(true);
            oPlayer.SetWantedForward((GameUtils.ball.transform.position - oPlayer.transform.position).toYAt(0.0f), true);
        }
    }
    //====================================================================================================================
    // Every outfield player is near his spot.
    public bool isInFormation()
    {
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            // Goalkeepers are never checked; distance is measured on the ground plane against
            // m_fInFormationDistance, 3 by default, and a team with no players counts as in
            // formation.
            if (!oPlayer.m_bGoalkeeper && (oPlayer.m_vPosXZ - getFormationPosition(oPlayer).toVector2xz()).magnitude > m_fInFormationDistance)
                return false;
        }
        return true;
    }
    //====================================================================================================================
    public PlayerEntity[] getPlayersSortedBy(Sort _iSort, Vector2 _vReference = default(Vector2))
    {
        // Sorting a clone leaves the order of m_aoPlayers, and so any index-based logic,
        // untouched; Array.Sort is not stable, so equal keys may come back in any order.
        PlayerEntity[] aoSorted = (PlayerEntity[])m_aoPlayers.Clone();
        switch (_iSort)
        {
            case Sort.RightToLeft:
                System.Array.Sort(aoSorted, (a, b) => b.transform.position.x.CompareTo(a.transform.position.x));
                break;
            case Sort.LeftToRight:
                System.Array.Sort(aoSorted, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
                break;
            case Sort.ByDistance:
                // With no reference given, distances are to the origin.
                System.Array.Sort(aoSorted, (a, b) => (a.m_vPosXZ - _vReference).sqrMagnitude.CompareTo((b.m_vPosXZ - _vReference).sqrMagnitude));
                break;
        }
        return aoSorted;
    }
    //====================================================================================================================
    // Nearest on the ground among the players whose index in team has its bit set in _iMask.
    public PlayerEntity getNearestPlayerToPosition(Vector3 _vPosition, PlayerEntity.ControlledBy _iControlledBy = PlayerEntity.ControlledBy.Any, int _iMask = PlayerEntity.MASK_ALL_PLAYERS)
    {
        PlayerEntity oNearest = null;
        float fMin = float.MaxValue;
        Vector2 vPosition = _vPosition.toVector2xz();
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            // Bit m_iIndexInTeam of the mask must be set: with mask 0b101 only players 0 and 2
            // count.
            if ((_iMask & (1 << oPlayer.m_iIndexInTeam)) == 0)
                continue;
            if (_iControlledBy != PlayerEntity.ControlledBy.Any && _iControlledBy != oPlayer.getControlledBy())
                continue;

            // Squared distances give the same order as real ones without a square root; null comes
            // back when no player passes both filters.
            float fDistance = (oPlayer.m_vPosXZ - vPosition).sqrMagnitude;
            if (fDistance < fMin)
            {
                fMin = fDistance;
                oNearest = oPlayer;
            }
        }
        return oNearest;
    }
    //====================================================================================================================
    // The nearest human to the ball; in a CPU team, the nearest outfield player.
    public PlayerEntity getNearestHumanToBall()
    {
        Vector3 vBall = GameUtils.ball.transform.position;
        PlayerEntity oPlayer = getNearestPlayerToPosition(vBall, PlayerEntity.ControlledBy.Player);
        // The fallback uses MASK_NO_GOALKEEPER with any controller, and returns null when no
        // player fits that mask.
        return (oPlayer != null ? oPlayer : getNearestPlayerToPosition(vBall, PlayerEntity.ControlledBy.Any, PlayerEntity.MASK_NO_GOALKEEPER));
    }
    //====================================================================================================================
    // The quickest player (bit of his index in _iMask) to a point the ball reaches in _fTime seconds, among the
    // _iCandidates nearest, and the time he needs. The last toucher (his touch sends the ball on ahead of him) needs
    // _fCompensation less.
    public Pair<PlayerEntity, float> getQuickestPlayerToReach(Vector2 _vPosition, float _fTime, float _fCompensation, int _iMask, int _iCandidates)
    {
        PlayerEntity[] aoSorted = getPlayersSortedBy(Sort.ByDistance, _vPosition);
        Pair<PlayerEntity, float> oBest = new Pair<PlayerEntity, float>(null, float.MaxValue);
        int iChecked = 0;
        // Players outside the mask are skipped without counting toward _iCandidates, so up to
        // _iCandidates players in the mask, nearest first, are timed.
        for (int i = 0; i < aoSorted.Length && iChecked < _iCandidates; i++)
        {
            PlayerEntity oPlayer = aoSorted[i];
            if ((_iMask & (1 << oPlayer.m_iIndexInTeam)) == 0)
                continue;

            iChecked++;
            // A goalkeeper is timed at his stats' GK_MAXSPEED, everyone else at GetSpeed(false,
            // true).
            float fSpeed = (oPlayer.m_bGoalkeeper ? oPlayer.stats.GK_MAXSPEED : oPlayer.GetSpeed(false, true));
            float fTime = oPlayer.timeToReachTargetCheap(_vPosition, fSpeed, _fTime);
            // For example, with _fCompensation 0.5, a last toucher needing 1.4 s scores 0.9 and
            // beats a team-mate needing 1.1 s.
            if (oPlayer == GameUtils.ball.m_oLastPlayerWhoTouchMe)
                fTime -= _fCompensation;
            if (fTime < oBest.Second)
                oBest = new Pair<PlayerEntity, float>(oPlayer, fTime);
        }
        // With no player checked, the result is null paired with float.MaxValue.
        return oBest;
    }
    //====================================================================================================================
    // The player carrying the ball, if he is within _fDistance of it.
    public PlayerEntity getPlayerMoveBall(float _fDistance)
    {
        Vector2 vBall = GameUtils.ball.m_vPosXZ;
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            // Returns the first carrier in array order within true ground distance, not the
            // nearest one.
            if (oPlayer.m_oPlayerMoveBall.m_oState.isActiveAndEnabled && (oPlayer.m_vPosXZ - vBall).magnitude <= _fDistance)
                return oPlayer;
        }
        return null;
    }
    //====================================================================================================================
    // This team's player in the current ball prediction.
    public PlayerEntity getPredictedPlayer()
    {
        PredictionResult oPrediction = StateMachineSingleton<AIManager>.Instance.m_oPrediction;
        // m_iTeamIndex 0 reads m_oPlayer1; any other index reads m_oPlayer2.
        return (m_iTeamIndex == 0 ? oPrediction.m_oPlayer1 : oPrediction.m_oPlayer2);
    }
    //====================================================================================================================
    // Whether the team had, or was expected to win, the ball _fTimeAgo seconds ago (0: now).
    public bool isAttacking(float _fTimeAgo)
    {
        PlayerEntity oOwner = GameUtils.ball.m_oPlayerOwner;
        // The current owner is consulted only for the present; for a time in the past only the
        // stored prediction counts, even while someone holds the ball now.
        if (_fTimeAgo <= 0.0f && oOwner != null)
            return oOwner.m_oMyTeam == this;

        ePredictedPossession iPossession = StateMachineSingleton<AIManager>.Instance.getPreviousPrediction(_fTimeAgo).m_iPossession;
        // An Uncertain prediction falls back on m_bAttack as it is now, not as it was then.
        return (iPossession == ePredictedPossession.Uncertain ? m_bAttack : iPossession == (m_iTeamIndex == 0 ? ePredictedPossession.Team1 : ePredictedPossession.Team2));
    }
    //====================================================================================================================
    public Rect getPenaltyArea()
    {
        FieldManager oField = SceneSingleton<FieldManager>.Instance;
        // The left-side team gets the left penalty area, on the same side as the goal
        // getGoalPosition returns for it.
        return (m_bLeftOrRightSide ? oField.m_rPenaltyAreaLeft : oField.m_rPenaltyAreaRight);
    }
    //====================================================================================================================
    // The goal the team defends.
    public Vector3 getGoalPosition()
    {
        return SceneSingleton<FieldManager>.Instance.getGoalPosition(m_bLeftOrRightSide ? FieldManager.eSide.Left : FieldManager.eSide.Right);
    }
    //====================================================================================================================
    public Vector3 getAttackDirection()
    {
        // Matches the formation convention: the left-side team attacks +x.
        return (m_bLeftOrRightSide ? Vector3.right : Vector3.left);
    }
    //====================================================================================================================
    // The goalkeepers drop what they were doing for the ball (a save, a pick-up) before a restart.
    public void removeGKFocus()
    {
        for (int i = 0; i < m_aoPlayers.Length; i++)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            if (!oPlayer.m_bGoalkeeper)
                continue;

            // Each goalkeeper drops pending transitions, leaves the gameplay manager's automated
            // players, cancels any charge and stops, in that order; outfield players are
            // untouched.
            oPlayer.clearPendingTransitions();
            StateMachineSingleton<GameplayManager>.Instance.unregisterAutomatedPlayer(oPlayer);
            oPlayer.cancelCharge();
            oPlayer.stop(true);
        }
    }
    //====================================================================================================================
    public void resetOffside()
    {
        for (int i = 0; i < m_aoPlayers.Length; i++)
            m_aoPlayers[i].m_bIsOffside = false;
    }
    //====================================================================================================================
    public void annulHitInputs(float _fSeconds)
    {
        // Each player's timer is set to the full _fSeconds, replacing whatever remained rather
        // than adding to it.
        for (int i = 0; i < m_aoPlayers.Length; i++)
            m_aoPlayers[i].m_fAnnulHitsTimer = _fSeconds;
    }
}
