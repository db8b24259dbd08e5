/*
 * Runs one soccer match as a singleton state machine. It reads match settings, connects the two
 * team objects and their players, and then each frame updates AI, teams, ball, players, combat,
 * the active mode and the match rules in a fixed order. updateMatch detects goals and balls
 * leaving the field and passes them to the throw-in, corner and goal-kick handlers. Each handler
 * sets up its Update helper and switches to the matching child state. Offside, foul and penalty
 * are entry points called from outside, and they stop play through setMatchTimeOut. Settings are
 * kept in a static field that survives a scene change only when a restart was requested, and
 * initializeMode must run before startPeriod and the per-frame updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;
//====================================================================================================================
public class GameplayManager : StateMachineSingleton<GameplayManager>
{
    //====================================================================================================================
    [System.NonSerialized]
    public GameplayMode m_oMode;
    /// <summary>
    /// Copy of the mode enum read from the GameplayMode component that initializeMode finds in the
    /// scene.
    /// </summary>
    [System.NonSerialized]
    public eGameplayMode m_iMode;
    /// <summary>
    /// All players of both teams, team 0's first. initializeMode rebuilds it from the children of
    /// the two team objects, and the per-frame loops and nearest-player searches walk this list.
    /// </summary>
    [System.NonSerialized]
    public List<PlayerEntity> m_aoPlayers = new List<PlayerEntity>();
    /// <summary>
    /// Holds the two team objects once initializeMode has run. Index 0 is the object named team1
    /// and index 1 is team2, and most methods index them directly as 0 and 1.
    /// </summary>
    [System.NonSerialized]
    public List<TeamEntity> m_aoTeams = new List<TeamEntity>();
    /// <summary>
    /// Distance in world units added beyond the rival's second player when getValidBoundsForBall
    /// places the offside line.
    /// </summary>
    public float m_fOffsideOffset = 5.0f;
    /// <summary>
    /// Periods, events, side and kick-off flags, and the difficulty taken from settings;
    /// initializeMode creates a fresh instance for every match.
    /// </summary>
    [System.NonSerialized]
    public MatchState m_oMatchState;
    /// <summary>
    /// Input ids of the human slots for team 0. assignPlayerInputs fills it from settings; without
    /// settings the inspector values are used and joined as debug players.
    /// </summary>
    public int[] m_aiInputsForTeam0;
    /// <summary>
    /// Input ids of the human slots for team 1, filled the same way as team 0's.
    /// </summary>
    public int[] m_aiInputsForTeam1;
    /// <summary>
    /// Control mode for each entry of m_aiInputsForTeam0, with the same length and index order.
    /// </summary>
    SoccerMatchSettings.eControlMode[] m_aiInputControlModeForTeam0;
    /// <summary>
    /// Control mode for each entry of m_aiInputsForTeam1, index-aligned with it.
    /// </summary>
    SoccerMatchSettings.eControlMode[] m_aiInputControlModeForTeam1;
    //--------------------------------------------------------------------------------------------------------------------
    [Header("own references")]
    public State m_oIdle;
    public State m_oIntro;
    public State m_oKickOff;
    public State m_oThrowIn;
    public State m_oGoalKick;
    public State m_oGoalIn;
    public State m_oCornerKick;
    public State m_oFreeKick;
    public State m_oPenalty;
    public State m_oFirstHalfEnded;
    public State m_oSecondHalfEnded;
    public State m_oMatchEnd;
    public State m_oGoldenGoalIn;
    /// <summary>
    /// Helpers that each rule handler sets up before entering its state; for example throwIn calls
    /// m_oUpdateThrowIn.setup and then enters m_oThrowIn.
    /// </summary>
    public UpdateKickOff m_oUpdateKickOff;
    public UpdateThrowIn m_oUpdateThrowIn;
    public UpdateCornerKick m_oUpdateCornerKick;
    public UpdateGoalKick m_oUpdateGoalKick;
    public UpdateFreeKick m_oUpdateFreeKick;
    public UpdatePenalty m_oUpdatePenalty;
    public UpdateGoal m_oUpdateGoal;
    /// <summary>
    /// Separate goal helper used when a goal ends the match by golden goal, paired with
    /// m_oGoldenGoalIn.
    /// </summary>
    public UpdateGoal m_oUpdateGoldenGoal;
    [System.NonSerialized]
    public List<BallEntity> m_oBall;
    /// <summary>
    /// Adds Time.deltaTime in update and is exposed through GameTime.
    /// </summary>
    private float m_fGameTime;
    /// <summary>
    /// Adds Time.fixedDeltaTime in fixedUpdate.
    /// </summary>
    private float m_fFixedGameTime;
    /// <summary>
    /// While false, updateMatch skips its goal and out-of-field checks, and foul, penalty and
    /// checkOffside return false without acting.
    /// </summary>
    public bool m_bBallInPlay = false;
    /// <summary>
    /// Found by initializeMode and updated every frame after the rule checks, so update fails until
    /// initializeMode has run.
    /// </summary>
    [NonSerialized]
    public GameplayCamera m_oGameplayCamera;
    //====================================================================================================================
    [Header("Rules")]
    public bool m_bGoalInEnabled;
    public bool m_bThrowInEnabled;
    public bool m_bGoalKickEnabled;
    public bool m_bOffsideEnabled;
    public bool m_bFoulEnabled;
    public bool m_bCornerKickEnabled;
    public bool m_bKickOffEnabled;
    public bool m_bPenaltyEnabled;
    public bool m_bPeriodChangeEnabled;
    /// <summary>
    /// When false, initializeMode replaces the victory rule with golden goal.
    /// </summary>
    public bool m_bAllowDrawMatch;
    public bool m_bAllowExtraTime;
    // Team Behaviours
    [Header("Team Behaviour")]
    public bool m_bDisableFormations = false;
    public bool m_bFormationRandomizeEnabled;
    public bool m_bFormationPredictionEnabled = false;
    public bool m_bFormationAvoidsOffside = false;
    public bool m_bFormationApproachToAttacker = false;
    [Range(0.0f, 1.0f)]
    public float m_fFormationPressureMax;
    [Range(0.0f, 50.0f)]
    public float m_fFormationFillGapsDistance;
	//====================================================================================================================
	// AI
	[Header("AI")]
	public bool m_bFollowFormation;
	public bool m_bCoverPlayers;
    public bool m_bInterceptPasses;
    public bool m_bDoPasses;
    public bool m_bDoReceives;
    public bool m_bDoCovers;

    /// <summary>
    /// True only while interruptAutomatedPlayers walks m_aoAutomatedPlayers. During that walk,
    /// register and unregister use the side list, so the list being walked is not changed.
    /// </summary>
    private bool m_bInterrupting = false;
    //====================================================================================================================
    [Header("player helpers")]
    public float m_fStraightBallDistance = 10.0f;
	/// <summary>
	/// Square of m_fStraightBallDistance, computed once in Awake; later changes to the distance are
	/// not copied here.
	/// </summary>
	public float m_fStraightBallDistanceSqr;
    public float m_fStraightBallAngle = 60.0f;
    public float m_fToMoveBallDistance = 1.5f;
    public float m_fAnnulHitsTimeAfterReceiveChange = 0.4f;
    //====================================================================================================================
    [Header("Injury time")]
    public int m_iInjurySecondsPerFoul = 20;
    //====================================================================================================================
	[Header("offensive/defensive inputs")]
    public float m_fTimeDifferenceToOwn = 0.400f;
    public float m_fTimeToComparePossessionsForOfensiveInput = 0.400f;
    //====================================================================================================================
    private static SoccerMatchSettings m_oSoccerMatchSettings;
    /// <summary>
    /// Set only while a tournament is running. endMatch passes the final score to it and then
    /// clears it, so the score is reported once.
    /// </summary>
    TournamentManager m_oTournamentManager;
    //====================================================================================================================
    [Header("sounds")]
    public SoundUnit m_oWhistleFault;
    /// <summary>
    /// Half whistle for period ends; fouls and penalties use the fault whistle, match end the final
    /// whistle, and restarts the small one.
    /// </summary>
    public SoundUnit m_oWhistleHalf;
    public SoundUnit m_oWhistleFinal;
    public SoundUnit m_oWhistleGoal;
    public SoundUnit m_oWhistleSmall;
    //====================================================================================================================
    private Vector3 m_vOffsideStartPosition;
    /// <summary>
    /// Player whose touch last ran markOffsidePlayers. checkOffside records this player, not the
    /// receiver, as the culprit of an offside.
    /// </summary>
    private PlayerEntity m_oOffsidePlayerStarter;
    //====================================================================================================================
    public static float GameTime { get { return Instance.m_fGameTime; } }
    //====================================================================================================================
    public static bool BallInPlay
    {
        // Both accessors go through Instance. Writing has no side effects; setMatchTimeOut changes
        // the value together with offside flags and automated players.
        get
        {
            return Instance.m_bBallInPlay;
        }
        set
        {
            Instance.m_bBallInPlay = value;
        }
    }
    //====================================================================================================================
    public void SetBallInPlay(bool _bValue)
    {
        // Same effect as assigning the static BallInPlay property.
        BallInPlay = _bValue;
    }
    //====================================================================================================================
    public bool isQuickMatch()
    {
        // A match counts as quick whenever no tournament is current, including matches started
        // straight from a scene.
        return ( SceneSingleton<TournamentManager>.Instance.getCurrentTournament() == null ) ;
    }

    //====================================================================================================================
    private bool m_bRestartMatch = false;

    //====================================================================================================================
    public void restartMatch()
    {
        // update checks this flag at its end and reloads the stadium from the stored settings.
        // While it is true, OnDestroy keeps those settings for the reloaded scene.
        m_bRestartMatch = true;
    }

    //====================================================================================================================
    private bool mustTerminateByGoldenGoal()
    {
        // True only in the two extra-time periods with golden-goal victory, two teams and unequal
        // scores. It is checked right after a goal is recorded, so in golden-goal extra time the
        // first scoring difference ends the match.
        return (
            (
                m_oMatchState.m_iPeriod == MatchState.Period.FIRST_EXTRA ||
                m_oMatchState.m_iPeriod == MatchState.Period.SECOND_EXTRA
            ) &&
            (
                m_oMatchState.m_iVictory == Tournament.Victory.GoldenGoal &&
                m_aoTeams.Count == 2 &&
                m_aoTeams[0].m_iScore != m_aoTeams[1].m_iScore
            )
        );
    }
    //====================================================================================================================
    public static SoccerMatchSettings getSoccerMatchSettings(bool bForceNew = false)
    {
        // The static settings survive scene loads and are cleared in OnDestroy unless a restart is
        // pending. This creates defaults on first use, and bForceNew drops any stored settings,
        // including those kept for a restart.
        if (m_oSoccerMatchSettings == null || bForceNew)
        {
            m_oSoccerMatchSettings = new SoccerMatchSettings();
        }
        return m_oSoccerMatchSettings;
	}
    //====================================================================================================================
    public static void startWithSettings(SoccerMatchSettings oMatchSettings)	//Call from Quick Match Menu (Start Quick Match - anything follows this)
    {
		// Stored before the scene load so initializeMode in the new stadium scene can read them.
		m_oSoccerMatchSettings = oMatchSettings;

        // A running tournament overrides the victory rule chosen in the menu.
        if (SceneSingleton<TournamentManager>.Instance.getCurrentTournament() != null)
        {
            m_oSoccerMatchSettings.m_iVictory = (int)SceneSingleton<TournamentManager>.Instance.getCurrentTournament().getTournament().m_iVictory;
        }

        // Scene names are indexed by m_iStadiumType; the array order is not the order of the
        // scene-name suffixes.
        string[] astrStadiums = new string[]
        {
            "Stadium_01",
            "Stadium_02",
            "Stadium_04",
            "Stadium_03",
        };
        int iStadiumType = oMatchSettings.m_iStadiumType;
        // Keeps the stadium index inside the array before the scene is loaded.
        iStadiumType = UnityUtils.clamp( iStadiumType, 0, astrStadiums.Length - 1 );
        LoadingManager.Instance.LoadScene( astrStadiums[ iStadiumType ] );
	}
    //====================================================================================================================
    public static void updateMatchSettings()
    {
		// Does nothing when no match is loaded. Otherwise it re-reads inputs from the stored
		// settings and reinitializes both teams during the match.
		if (GameplayManager.Instance != null)
		{
			GameplayManager.Instance.AssignInputs();
		}
    }
	//====================================================================================================================
	void AssignInputs()
	{
		// Needs stored settings and both teams in place. The arrays are replaced through ref and
		// then passed to reInitializeTeam.
		assignPlayerInputs(m_oSoccerMatchSettings.m_aoPlayerInputsForTeam0, ref m_aiInputsForTeam0, ref m_aiInputControlModeForTeam0);
		assignPlayerInputs(m_oSoccerMatchSettings.m_aoPlayerInputsForTeam1, ref m_aiInputsForTeam1, ref m_aiInputControlModeForTeam1);

    	m_aoTeams[0].reInitializeTeam( m_aiInputsForTeam0, m_aiInputControlModeForTeam0 );
    	m_aoTeams[1].reInitializeTeam( m_aiInputsForTeam1, m_aiInputControlModeForTeam1 );
	}
    //====================================================================================================================
    public override void Awake()
    {
        base.Awake();
        // Cached so distance checks against the straight-ball distance can compare squared
        // lengths.
        m_fStraightBallDistanceSqr = m_fStraightBallDistance * m_fStraightBallDistance;

    }

    //====================================================================================================================
    public void initializeMode()
    {
        // The scene must contain a GameplayMode component; its mode and a new MatchState are set
        // before the teams are looked up.
        m_oMode = FindObjectOfType<GameplayMode>();
        m_iMode = m_oMode.m_iMode;
        m_oMatchState = new MatchState();

        // The field is initialized before anything asks for field, goal or corner positions.
        SceneSingleton<FieldManager>.Instance.initialize();

        // Settings exist when the match was started through startWithSettings. That path takes the
        // rules, teams, difficulty, length, victory mode, colors and inputs from them.
        if (m_oSoccerMatchSettings != null)
        {
            GameUtils.ball.setAppearance((SoccerMatchSettings.eBallType)m_oSoccerMatchSettings.m_iBallType);
            m_bGoalInEnabled = true;
            m_bThrowInEnabled = true;
            m_bGoalKickEnabled = true;
            m_bOffsideEnabled = true;
            m_bFoulEnabled = true;
            m_bCornerKickEnabled = true;
            m_bKickOffEnabled = true;
            m_bPenaltyEnabled = true;
            m_bPeriodChangeEnabled = true;
            m_bAllowDrawMatch = m_oSoccerMatchSettings.m_bAllowDrawMatch;
            m_bAllowExtraTime = true;
            m_oMatchState.m_aoSoccerTeam0 = m_oSoccerMatchSettings.m_oSoccerTeam0;
            m_oMatchState.m_aoSoccerTeam1 = m_oSoccerMatchSettings.m_oSoccerTeam1;

            // Difficulty is normalized by dividing by 3: a setting of 3 gives 1.0 and 1 gives
            // about 0.333. GameCommon receives it times 100.
            m_oMatchState.m_fDifficulty = (int)m_oSoccerMatchSettings.m_iDifficulty / 3.0f;
            m_oMatchState.m_fMatchTimeInMinutes = m_oSoccerMatchSettings.m_iMatchLength;
            m_oMatchState.m_iVictory = (Tournament.Victory)m_oSoccerMatchSettings.m_iVictory;
            m_oMatchState.m_bAwayColorsTeam0 = m_oSoccerMatchSettings.m_bUseAwayColorsTeam0;
            m_oMatchState.m_bAwayColorsTeam1 = m_oSoccerMatchSettings.m_bUseAwayColorsTeam1;

            // With draws disallowed the victory rule becomes golden goal, which
            // mustTerminateByGoldenGoal uses to end extra time at the first deciding goal.
            if( ! m_bAllowDrawMatch )
            {
                m_oMatchState.m_iVictory = Tournament.Victory.GoldenGoal;
            }

            assignPlayerInputs(m_oSoccerMatchSettings.m_aoPlayerInputsForTeam0, ref m_aiInputsForTeam0, ref m_aiInputControlModeForTeam0);
            assignPlayerInputs(m_oSoccerMatchSettings.m_aoPlayerInputsForTeam1, ref m_aiInputsForTeam1, ref m_aiInputControlModeForTeam1);

            // The tournament manager is kept only when a tournament is current, so endMatch
            // reports results only in that case.
            m_oTournamentManager = SceneSingleton<TournamentManager>.Instance.getCurrentTournament() != null ? SceneSingleton<TournamentManager>.Instance : null;
            
            SceneSingleton<GameCommon>.Instance.SetGameMode( m_oTournamentManager != null ? eGameMode.Tournament : eGameMode.QuickMatch );
            SceneSingleton<GameCommon>.Instance.SetDifficulty(m_oMatchState.m_fDifficulty * 100);
        }
        else
        {
            // Without settings the inspector input arrays are used. Any index not yet joined in
            // Rewired is joined as a debug player and replaced by the index that call returns.
            int iNumberOfTeams = 2;
            for (int team = 0; team < iNumberOfTeams; team++)
            {
                int[] aiInputIndices = (team == 0 ? m_aiInputsForTeam0 : m_aiInputsForTeam1);
                for (int i = 0; i < aiInputIndices.Length; i++)
                {
                    if (! SceneSingleton<RewiredManager>.Instance.IsRewiredIndexJoined(aiInputIndices[i]))
                    {
                        aiInputIndices[i] = SceneSingleton<RewiredManager>.Instance.PlayerJoinsDebug(aiInputIndices[i]);
                    }
                }
            }
        }
        

        // Teams are found by object name; team index 0 is the object named team1.
        m_aoTeams.Add(GameObject.Find("team1").GetComponent<TeamEntity>());
        m_aoTeams.Add(GameObject.Find("team2").GetComponent<TeamEntity>());

        // The flat player list is rebuilt from the two teams' child PlayerEntity components, team
        // 0's players first.
        m_aoPlayers.Clear();
        m_aoTeams[0].m_aoPlayers = m_aoTeams[0].GetComponentsInChildren<PlayerEntity>();
        m_aoTeams[1].m_aoPlayers = m_aoTeams[1].GetComponentsInChildren<PlayerEntity>();

        m_aoPlayers.AddRange(m_aoTeams[0].m_aoPlayers);
        m_aoPlayers.AddRange(m_aoTeams[1].m_aoPlayers);

        // MatchState is reset only after the teams and players exist, and the mode and combat
        // systems are initialized after that.
        m_oMatchState.reset();
        m_oMode.initialize();
        SceneSingleton<CombatManager>.Instance.initialize();

        // From here on, playing players are required and new players cannot join.
        SceneSingleton<RewiredManager>.Instance.RequirePlayingPlayers(true);
        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);

        m_oGameplayCamera = FindObjectOfType<GameplayCamera>();

        StateMachineSingleton<AIManager>.Instance.m_oPrediction.reset();

        // Play stays stopped until a later state resumes it.
        BallInPlay = false;
        
        SceneSingleton<CrowdManager>.Instance.startMatch();
        SceneSingleton<AIDifficultyManager>.Instance.applyTiers();
    }
    //====================================================================================================================
    void OnDestroy()
    {
        // Settings survive the destroy only when a restart is pending. Otherwise a scene loaded
        // without startWithSettings takes the no-settings path in initializeMode.
        if (!m_bRestartMatch)
        {
            m_oSoccerMatchSettings = null;
        }
    }
    //====================================================================================================================
	private void assignPlayerInputs(SoccerMatchSettings.PlayerInput[] aoPlayerInput, ref int[] _aoTeamInputs, ref SoccerMatchSettings.eControlMode[] _aoControlModeInputs)
	{
		// A null input array gives empty arrays, so that team has no entries for human inputs.
		int iNumInputs = (aoPlayerInput != null ? aoPlayerInput.Length : 0);

		// Fresh arrays are created on each call and replace the caller's arrays through ref.
		_aoTeamInputs = new int[iNumInputs];
		_aoControlModeInputs = new SoccerMatchSettings.eControlMode[iNumInputs];

		for (int i=0; i<iNumInputs; i++)
		{
			_aoTeamInputs[i] = aoPlayerInput[i].m_iInputId;
			_aoControlModeInputs[i] = aoPlayerInput[i].m_iControlMode;
		}
	}
    //====================================================================================================================
    public void startPeriod()
    {
        // Only the first half starts the mode and fills missing teams with random ones. A random
        // second team is set to away colors.
        if (m_oMatchState.m_iPeriod == MatchState.Period.FIRST_HALF)
        {
            m_oMode.startMatch();

            if (m_oMatchState.m_aoSoccerTeam0 == null)
            {
                m_oMatchState.m_aoSoccerTeam0 = SceneSingleton<SoccerTeamManager>.Instance.createRandomTeam();
            }

            if (m_oMatchState.m_aoSoccerTeam1 == null)
            {
                m_oMatchState.m_aoSoccerTeam1 = SceneSingleton<SoccerTeamManager>.Instance.createRandomTeam();
                m_oMatchState.m_bAwayColorsTeam1 = true;
            }
        }
                
        // The ball is placed on the y axis above the origin at twice its radius, so a radius of
        // 0.11 puts it at 0.22, and then reset.
        GameUtils.ball.transform.position = Vector3.up * GameUtils.ball.m_fRadius * 2.0f;
        GameUtils.ball.reset();

        // Team indices are set at every period start; getRivalTeam and the event records rely on
        // them.
        m_aoTeams[0].m_iTeamIndex = 0;
        m_aoTeams[1].m_iTeamIndex = 1;
        // Sides and colors are copied from MatchState at each period start, so the swap made in
        // gotoNextMatchPeriod takes effect here.
        m_aoTeams[0].m_bLeftOrRightSide = m_oMatchState.m_bLeftSideForTeam0;	// true : left, false : right
        m_aoTeams[1].m_bLeftOrRightSide = !m_oMatchState.m_bLeftSideForTeam0;
        m_aoTeams[0].m_bAwayColors = m_oMatchState.m_bAwayColorsTeam0;
        m_aoTeams[1].m_bAwayColors = m_oMatchState.m_bAwayColorsTeam1;

        // Scores are cleared only at the start of the first half; later periods keep them.
        if (m_oMatchState.m_iPeriod == MatchState.Period.FIRST_HALF)
        {
            m_aoTeams[0].m_iScore = 0;
            m_aoTeams[1].m_iScore = 0;
        }

        SceneSingleton<InGameUI>.Instance.initializeChargeBars();

        // The MatchState kick-off flag picks which team kicks first and is handed to the kick-off
        // helper.
        TeamEntity oKickFirst = m_aoTeams[ m_oMatchState.m_bKickOffTeam0 ? 0 : 1 ];

        initializeTeamsForKickOff( oKickFirst );

        m_oUpdateKickOff.setKickOffTeam(oKickFirst);
        SceneSingleton<InGameUI>.Instance.initialize();
        updateTextParams();
    }
    //====================================================================================================================
    void initializeTeamsForKickOff( TeamEntity _oKickOffTeam )
    {
        // The kick-off team starts Offensive and the other Defensive; team index 0 gets ID Team1
        // and index 1 gets Team2.
        TeamEntity.Attack iTeam0Attack = (m_aoTeams[ 0 ] == _oKickOffTeam ? TeamEntity.Attack.Offensive : TeamEntity.Attack.Defensive);
        m_aoTeams[0].initializeTeam(m_aiInputsForTeam0, m_aiInputControlModeForTeam0,TeamEntity.ID.Team1, iTeam0Attack, m_oMatchState.m_aoSoccerTeam0);
        TeamEntity.Attack iTeam1Attack = (m_aoTeams[ 1 ] == _oKickOffTeam ? TeamEntity.Attack.Offensive : TeamEntity.Attack.Defensive);
        m_aoTeams[1].initializeTeam(m_aiInputsForTeam1, m_aiInputControlModeForTeam1,TeamEntity.ID.Team2, iTeam1Attack, m_oMatchState.m_aoSoccerTeam1);
    }
    //====================================================================================================================
    private void endPeriod()
    {
        // With period changes disabled, a period running out leaves play stopped but does not
        // change state.
        if (!m_bPeriodChangeEnabled)
        {
            return;
        }

        BallInPlay = false;

        // Make SURE every player is stopped
        for (int i = 0; i < m_aoPlayers.Count; ++i)
        {
            // Each player is forced into the game-stopped state and halted before the
            // end-of-period state is entered.
            m_aoPlayers[i].changeState(m_aoPlayers[i].m_oGameStopped);
            m_aoPlayers[i].stop(false);
        }

        // getNextPeriod only looks ahead. Unless it reports END_MATCH, the switch uses the current
        // period: ending the first half gives next SECOND_HALF, so iPeriod stays FIRST_HALF and
        // m_oFirstHalfEnded is entered.
        MatchState.Period iPeriod = m_oMatchState.getNextPeriod();
        iPeriod = (iPeriod != MatchState.Period.END_MATCH ? m_oMatchState.m_iPeriod : iPeriod);

        switch (iPeriod)
        {
            case MatchState.Period.FIRST_HALF:
            case MatchState.Period.FIRST_EXTRA:
                {
                    changeMatchState(m_oFirstHalfEnded);

                    SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleHalf);
                    break;
                }
            case MatchState.Period.SECOND_HALF:
            case MatchState.Period.SECOND_EXTRA:
                {
                    changeMatchState(m_oSecondHalfEnded);
                    SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleHalf);
                    break;
                }
            // A match that ends or goes to penalties settles players and tournament results first,
            // and then enters the match-end state.
            case MatchState.Period.PENALTY_SHOOTOUTS:
            case MatchState.Period.END_MATCH:
                {
                    endMatch();
                    changeMatchState(m_oMatchEnd);
                    
                    SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleFinal);

                    // Check very special achievements
                    for (int i = 0; i < m_aoTeams.Count; ++i)
                    {
                        // Team index i is the same index that goal events store, so only a human
                        // team with five or more recorded goals triggers the achievement check.
                        if (m_aoTeams[i].isHumanTeam() && m_oMatchState.getEventCountForTeamIndex(MatchState.Event.ID.GOAL, i) >= 5)
                        {
                            StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.FIVE_GOALS);
                        }
                    }

                    break;
                }
        }
    }
    //====================================================================================================================
    public void gotoNextMatchPeriod()
    {
        // Does nothing when period changes are disabled, as in endPeriod.
        if (!m_bPeriodChangeEnabled)
        {
            return;
        }

        // The period returned by advancePeriod decides whether another period starts; at or past
        // END_MATCH nothing restarts, because endPeriod already handled match end.
        bool bIsFinished = (m_oMatchState.advancePeriod() >= MatchState.Period.END_MATCH);

        if (m_oMatchState.m_iPeriod != MatchState.Period.PENALTY_SHOOTOUTS)
        {
            // Change sides
            m_oMatchState.m_bKickOffTeam0 = !m_oMatchState.m_bKickOffTeam0;
            // Sides and kick-off swap on every period change except the move into penalty
            // shootouts.
            m_oMatchState.m_bLeftSideForTeam0 = !m_oMatchState.m_bLeftSideForTeam0;
        }

        // startPeriod applies the swapped sides and kick-off team before the kick-off state is
        // entered.
        if (!bIsFinished)
        {
            startPeriod();
            changeMatchState(m_oKickOff);
        }
    }

    //====================================================================================================================
    public TeamEntity getLeftTeam()
    {
        // Team 0 is on the left unless m_bLeftSideForTeam0 is false. With a single team that team
        // is the left one, and getRightTeam returns null.
        if (m_aoTeams.Count > 1)
        {
            if(!m_oMatchState.m_bLeftSideForTeam0)
                return m_aoTeams[1];
            return m_aoTeams[0];
        }
        if (m_aoTeams.Count > 0)
        {
            return m_aoTeams[0];
        }
        return null;
    }

    //====================================================================================================================
    public TeamEntity getRightTeam()
    {
        if (m_aoTeams.Count > 1)
        {
            if(!m_oMatchState.m_bLeftSideForTeam0)
                return m_aoTeams[0];
            return m_aoTeams[1];
        }
        return null;
    }
    //====================================================================================================================
    public TeamEntity getRivalTeam(TeamEntity oTeam)
    {
        // Finds the rival by m_iTeamIndex rather than by reference. Returns null for a null team
        // or when fewer than two teams exist.
        if (oTeam != null && m_aoTeams.Count > 1)
        {
            return m_aoTeams[(oTeam.m_iTeamIndex == 0 ? 1 : 0)];
        }
        return null;
    }
    //====================================================================================================================
	public void teleportAllTeamsToFormationDestination(TeamEntity.Attack iAttackMode = TeamEntity.Attack.Auto)
	{
		// Each team is placed at once at its formation spot; Auto leaves the choice of attack mode
		// to the team.
		for (int i=0; i<m_aoTeams.Count; ++i)
		{
			m_aoTeams[i].teleportToFormationDestination(iAttackMode);
		}
	}
	//====================================================================================================================
	public void setPlayerControl(bool bEnable)
	{
	}
    //====================================================================================================================
    public void setMatchTimeOut(bool isTimeOut)
    {
        // On time-out, automated players are interrupted softly first. When play resumes, every
        // offside flag is cleared.
        if (isTimeOut)
        {
            interruptAutomatedPlayers(null, true);
        }
        m_oMatchState.m_bIsTimeOut = isTimeOut;
        BallInPlay = !isTimeOut;
        setPlayerControl( ! isTimeOut );
        if ( ! isTimeOut )
        {
            resetOffside();
        }
        
    }
    //====================================================================================================================
    public void endMatch()
    {
        // Every player is stopped and set idle. A tournament receives the final score once,
        // because the reference is cleared after the call.
        for (int i = 0; i < m_aoPlayers.Count; ++i)
        {
            PlayerEntity oPlayer = m_aoPlayers[i];
            oPlayer.stop(false);
            oPlayer.changeState(oPlayer.m_oPlayerIdle);
        }
        if (m_oTournamentManager != null)
        {
            m_oTournamentManager.endMatch(m_aoTeams[0].m_iScore, m_aoTeams[1].m_iScore);
            m_oTournamentManager = null;
        }
    }
    //====================================================================================================================
    public override void fixedUpdate()
    {
        // Fixed-step time is counted separately from update's time, and the ball gets its own
        // fixed step.
        base.fixedUpdate();
        m_fFixedGameTime += Time.fixedDeltaTime;
        GameUtils.ball.fixedUpdate();
    }
    //====================================================================================================================
    public override void update()
    {
        // Order matters: AI bookkeeping runs first, then teams, ball, players and combat. Mode and
        // rule checks follow, so they see this frame's positions, and camera and UI come last.
        base.update();

        m_fGameTime += Time.deltaTime;

        StateMachineSingleton<AIManager>.Instance.updateStuff();

        for (int i = 0; i < m_aoTeams.Count; i++)
        {
            m_aoTeams[i].update();
        }

        GameUtils.ball.update();

        for (int i = 0; i < m_aoPlayers.Count; i++)
        {
            m_aoPlayers[i].update();
        }

        SceneSingleton<CombatManager>.Instance.update();

        // AI states are re-evaluated only on frames where the AI manager asked for a recheck.
        if (StateMachineSingleton<AIManager>.Instance.m_bMustRecheckAI)
        {
            StateMachineSingleton<AIManager>.Instance.recheckAIStates();
        }

        m_oMode.update();
        updateMatch();
        m_oGameplayCamera.update(true);

        SceneSingleton<InGameUI>.Instance.update();
        SceneSingleton<CrowdManager>.Instance.update();

        // Pause is accepted only outside the intro, period-end and match-end states.
        if( canPause() && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown( "pause" ) )
        {
            Singleton<EventManager>.Instance.TriggerEvent("PauseGame");
        }

        // Marks that the ball's update has run after its fixed step.
        GameUtils.ball.m_bUpdateAfterFixedDone = true;

        //Restart match
        if( m_bRestartMatch )
        {
            // A restart reloads the stadium from the stored settings and creates defaults if none
            // survived.
            if ( m_oSoccerMatchSettings == null )
            {
                m_oSoccerMatchSettings = new SoccerMatchSettings();
            }
            startWithSettings( m_oSoccerMatchSettings );
        }


    }
    //====================================================================================================================
    private void updateMatch()
    {
        // When MatchState.update reports true while the machine is idle, the period ends and
        // offside flags are cleared before any ball checks.
        if (m_oMatchState.update() && isInIdle())
        {
            endPeriod();
            resetOffside();
            return;
        }
        if (BallInPlay)
        {
            BallEntity oBall = GameUtils.ball;
            Vector3 vPosBall = oBall.transform.position;
            Vector2 vPosBall2D = GameUtils.posXZ( oBall );

            // The sign of the ball's x chooses which goal's bounds are tested: negative x tests
            // the minus-side goal.
            bool bIsMinus = vPosBall.x < 0;
            Bounds oGoalBounds = SceneSingleton<FieldManager>.Instance.getGoalBounds(bIsMinus);
            // The field rectangle is grown by the ball radius, so the ball counts as out only once
            // it is entirely past a line.
            Rect rExpanded = SceneSingleton<FieldManager>.Instance.m_rField.expand(oBall.m_fRadius);
            bool bIsOutOfBounds = !rExpanded.Contains(vPosBall2D);

            // A goal needs the ball outside the grown field and inside that half's goal bounds;
            // otherwise it is a plain out.
            if (m_bGoalInEnabled && bIsOutOfBounds && oGoalBounds.Contains(vPosBall))
            {
                setMatchTimeOut(true);
                oBall.m_bGoal = true;

                // A ball in the negative-x goal counts for the left team, and in the positive-x
                // goal for the right team.
                TeamEntity oTeamScoring = (bIsMinus ? getLeftTeam() : getRightTeam());
                TeamEntity oTeamLost = getRivalTeam(oTeamScoring);

                // The scoring team becomes the next kick-off team. The event stores the last
                // toucher and the conceding team's index.
                m_oUpdateKickOff.setKickOffTeam(oTeamScoring);
                m_oMatchState.addEvent( MatchState.Event.ID.GOAL, oBall.m_oLastPlayerWhoTouchMe, oTeamLost.m_iTeamIndex );

                updateTextParams();

                SceneSingleton<CrowdManager>.Instance.playGoal();
                SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleGoal);
                BallInPlay = false;

                // A golden goal ends the match at once through the golden-goal helper and state;
                // any other goal goes to the normal goal state.
                if (mustTerminateByGoldenGoal())
                {
                    endMatch();
                    m_oUpdateGoldenGoal.setupBase(oBall.m_oLastPlayerWhoTouchMe);
                    changeMatchState(m_oGoldenGoalIn);
                }
                else
                {
                    m_oUpdateGoal.setupBase(oBall.m_oLastPlayerWhoTouchMe);
                    changeMatchState(m_oGoalIn);
                }
            }
            else
            if (bIsOutOfBounds)
            {
                // Crossing a touchline (the rect's y, world z) gives a throw-in. The spot is
                // clamped 0.2 inside the line, and the direction points back into the field: z
                // above 0 throws along Vector3.back.
                if (vPosBall2D.y > rExpanded.yMax || vPosBall2D.y < rExpanded.yMin)
                {
                    Vector3 vPositionThrows = new Vector3(vPosBall.x, 0.0f, Mathf.Clamp(vPosBall.z, rExpanded.yMin + 0.2f, rExpanded.yMax - 0.2f));
                    // throwIn returns false when it is disabled or nobody touched the ball, and
                    // then the ball stays in play.
                    BallInPlay = !throwIn(oBall.m_oLastPlayerWhoTouchMe, vPositionThrows, vPositionThrows.z > 0.0f ? Vector3.back : Vector3.forward);
                }
                else
                {
                    // Otherwise the ball crossed a goal line; positive x is the right team's line.
                    TeamEntity oOutTeam = (vPosBall2D.x > 0.0f ? getRightTeam() : getLeftTeam());
                    if (oBall.m_oLastPlayerWhoTouchMe != null && oOutTeam == oBall.m_oLastPlayerWhoTouchMe.m_oMyTeam)
                    {
                        // The ball went out over the goal line of oOutTeam. If that team touched
                        // it last, the rival team gets a corner; otherwise the defenders get a
                        // goal kick, which is refused when no one touched it.
                        BallInPlay = !cornerKickForTeam(oOutTeam.getRivalTeam(), (vPosBall2D.y > 0.0f), oBall.m_oLastPlayerWhoTouchMe);
                    }
                    else
                    {
                        BallInPlay = !goalKickForTeam(oOutTeam, oBall.m_oLastPlayerWhoTouchMe);
                    }
                }

                // Play stops only when one of the restart handlers accepted the situation.
                if ( ! BallInPlay )
                {
                    setMatchTimeOut( true );
                }
            }
        }
    }
    //====================================================================================================================
    public override void lateUpdate()
    {
        // Teams, then players, then ball run their late updates in that order.
        base.lateUpdate();

        for (int i = 0; i < m_aoTeams.Count; i++)
        {
            m_aoTeams[i].lateUpdate();
        }

        for (int i = 0; i < m_aoPlayers.Count; i++)
        {
            m_aoPlayers[i].lateUpdate();

            // A player found below y = 0 is logged and snapped to ground level, and the editor is
            // paused.
            if (m_aoPlayers[i].transform.position.y < 0.0f)
            {
                m_aoPlayers[i].Log( "UnderGround! " + m_aoPlayers[i].transform.position.y );
                m_aoPlayers[i].transform.setPositionY( 0 );
                Debug.Break();
            }
        }

        GameUtils.ball.lateUpdate();
    }
    //====================================================================================================================
    public Bounds getValidBoundsForBall(bool bWithOffside, float fRelativeExpand = 2.0f)
    {
        // Starts from the whole field, half its size each way around the origin.
        Vector3 vMax = SceneSingleton<FieldManager>.Instance.m_vFieldSize.toVector3xz() * 0.5f;
        Vector3 vMin = vMax * -1.0f;

        BallEntity oBall = GameUtils.ball;

        // Offside narrows only the attacking side, and only when both teams have at least two
        // players and someone touched the ball.
        if (bWithOffside && m_aoTeams.Count > 1 && oBall.m_oLastPlayerWhoTouchMe != null)
        {
            TeamEntity oTeamPossession = oBall.m_oLastPlayerWhoTouchMe.m_oMyTeam;
            TeamEntity oTeamRival = m_aoTeams[(m_aoTeams[0] == oTeamPossession ? 1 : 0)];

            if (oTeamPossession.m_aoPlayers.Length > 1 && oTeamRival.m_aoPlayers.Length > 1)
            {
                if (oTeamPossession.m_bLeftOrRightSide)
                {
                    // A left-side team attacks toward +x. The limit is the rival's second player
                    // in right-to-left order plus the offset, and it is never below halfway. For
                    // example, x = 30 with offset 5 gives 35, while x = -10 gives -5, which is
                    // raised to 0.
                    vMax.x = Mathf.Min(vMax.x, oTeamRival.getPlayersSortedBy(TeamEntity.Sort.RightToLeft)[1].transform.position.x + m_fOffsideOffset);
                    vMax.x = Mathf.Max(vMax.x, 0.0f);
                }
                else
                {
                    // Mirror of the left-side case: the limit is the rival's second player from
                    // the left minus the offset, never above 0.
                    vMin.x = Mathf.Max(vMin.x, oTeamRival.getPlayersSortedBy(TeamEntity.Sort.LeftToRight)[1].transform.position.x - m_fOffsideOffset);
                    vMin.x = Mathf.Min(vMin.x, 0.0f);
                }
            }
        }

        Vector3 vSize = vMax - vMin;
        // A very large height means height never decides whether a point is inside.
        vSize.y = 10000.0f;
        Vector3 vCenter = vMin + vSize * 0.5f;

        Bounds oBounds = new Bounds(vCenter, vSize);
        // The size grows by the ball radius times fRelativeExpand, which is two radii by default.
        oBounds.Expand(oBall.m_fRadius * fRelativeExpand);

        return oBounds;
    }
    //====================================================================================================================
    public bool isFixedPossessionState()
    {
        // False only in the first-half-ended, match-end and goal-in states; changeMatchState then
        // skips seeding the possession prediction.
        State oCurrent = getActiveChildState();
        return ( oCurrent != m_oFirstHalfEnded && oCurrent != m_oMatchEnd && oCurrent != m_oGoalIn );
    }
    //====================================================================================================================
    public void changeMatchState(State _oTarget, PlayerEntity _oPlayer = null)
    {
        // Given a restart player, the AI prediction is seeded with that player's team in
        // possession at time 0. Team 2 uses the longer overload with reachability No.
        if ( _oPlayer != null && isFixedPossessionState() )
        {
            ePredictedPossession iInitialPossession = (_oPlayer.m_oMyTeam.m_iTeamIndex == 0 ? ePredictedPossession.Team1 : ePredictedPossession.Team2);
            if ( iInitialPossession == ePredictedPossession.Team1 )
            {
                StateMachineSingleton<AIManager>.Instance.m_oPrediction.set(iInitialPossession, 0.0f, _oPlayer.transform.position, _oPlayer);
            }
            else
            {
                StateMachineSingleton<AIManager>.Instance.m_oPrediction.set(iInitialPossession, 0.0f, _oPlayer.transform.position, null, ePredictedReachability.No, 0.0f, _oPlayer);
            }
        }
        changeState(_oTarget);
    }
    //====================================================================================================================
    public bool isMatchStarted()
    {
        // True whenever the intro state is not active and enabled.
        return !m_oIntro.isActiveAndEnabled;
    }
    //====================================================================================================================
    public bool isInIntro()
    {
        return m_oIntro.isActiveAndEnabled;
    }
    //====================================================================================================================
    public bool isInKickOff()
    {
        return m_oKickOff.isActiveAndEnabled;
    }
    //====================================================================================================================
    public bool isInIdle()
    {
        return m_oIdle.isActiveAndEnabled;
    }
    //====================================================================================================================
    public bool canPause()
    {
        // False in the intro, both period-end states and match end; update uses it to gate the
        // pause action.
        return (
            ! m_oIntro.isActiveAndEnabled &&
            ! m_oFirstHalfEnded.isActiveAndEnabled &&
            ! m_oSecondHalfEnded.isActiveAndEnabled &&
            ! m_oMatchEnd.isActiveAndEnabled
        );
    }
    //====================================================================================================================
    public bool throwIn(PlayerEntity oCulpritPlayer, Vector3 vPositionThrows, Vector3 vThrowDir)
    {
        // Refused when disabled or when no one touched the ball; the false result keeps the ball
        // in play.
        if (!m_bThrowInEnabled || oCulpritPlayer == null)
        { 
            return false;
        }

        // The rival of the last toucher throws; if no rival exists, the culprit's own team does.
        TeamEntity oPickTeam = getRivalTeam(oCulpritPlayer.m_oMyTeam);
        oPickTeam = (oPickTeam == null ? oCulpritPlayer.m_oMyTeam : oPickTeam);
        // Thrower and receiver are the two nearest non-goalkeepers; the thrower's bit is cleared
        // from the mask before the second search.
        int iPlayerMask = PlayerEntity.MASK_NO_GOALKEEPER;
        PlayerEntity oThrower = oPickTeam.getNearestPlayerToPosition(vPositionThrows, PlayerEntity.ControlledBy.Any, iPlayerMask);
        iPlayerMask &= ~(1 << oThrower.m_iIndexInTeam);
        PlayerEntity oReceiver = oPickTeam.getNearestPlayerToPosition(vPositionThrows, PlayerEntity.ControlledBy.Any, iPlayerMask);

        SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleSmall);

        m_oUpdateThrowIn.setup(oThrower, oReceiver, vPositionThrows, vThrowDir);
        changeMatchState(m_oThrowIn, oThrower);

        m_oMatchState.addEvent( MatchState.Event.ID.THROW_IN, oCulpritPlayer );
        return true;
    }
    //====================================================================================================================
    public bool cornerKickForTeam(TeamEntity oTeam, bool bUpSide, PlayerEntity oCulpritPlayer)
    {
        // A corner needs a last toucher; updateMatch only calls this when that toucher's own team
        // owns the goal line.
        if (!m_bCornerKickEnabled || oCulpritPlayer == null)
        {
            return false;
        }

        // The kicker is the last player in the team's array.
        PlayerEntity oKicker = oTeam.m_aoPlayers[oTeam.m_aoPlayers.Length - 1];

        // The corner is chosen by the ball's quadrant and the kick direction points diagonally
        // into the field; x > 0 and z > 0 gives the far-right corner and left+back.
        Vector3 vCornerPos = GameUtils.ball.transform.position;
        Transform oCorner;
        Vector3 vDir;
        if (vCornerPos.x > 0.0f)
        {
            if (vCornerPos.z > 0.0f)
            {
                oCorner = SceneSingleton<FieldManager>.Instance.m_oCornerFarRight;
                vDir = (Vector3.left + Vector3.back).normalized;
            }
            else
            {
                oCorner = SceneSingleton<FieldManager>.Instance.m_oCornerNearRight;
                vDir = (Vector3.left + Vector3.forward).normalized;
            }
        }
        else
        {
            if (vCornerPos.z > 0.0f)
            {
                oCorner = SceneSingleton<FieldManager>.Instance.m_oCornerFarLeft;
                vDir = (Vector3.right + Vector3.back).normalized;
            }
            else
            {
                oCorner = SceneSingleton<FieldManager>.Instance.m_oCornerNearLeft;
                vDir = (Vector3.right + Vector3.forward).normalized;
            }
        }

        m_oUpdateCornerKick.setup(oKicker, oCorner, vDir);
        changeMatchState(m_oCornerKick, oKicker);

        m_oMatchState.addEvent( MatchState.Event.ID.CORNER_KICK, oCulpritPlayer );

        SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleSmall);
        SceneSingleton<CrowdManager>.Instance.playCheering();
        return true;
    }
    //====================================================================================================================
    public bool goalKickForTeam(TeamEntity oTeam, PlayerEntity oCulpritPlayer)
    {
        if (!m_bGoalKickEnabled || oCulpritPlayer == null)
        {
            return false;
        }

        // The goal-kick spot is taken from the team's side and mirrored in z to the half where the
        // ball left, so a ball at negative z negates the marker's z.
        Vector3 vGoalKickTarget = (oTeam.m_bLeftOrRightSide ? SceneSingleton<FieldManager>.Instance.m_oGoalKickLeft : SceneSingleton<FieldManager>.Instance.m_oGoalKickRight).transform.position;

        vGoalKickTarget.z *= (GameUtils.ball.transform.position.z > 0.0f ? 1.0f : -1.0f);

        // This flag lets checkOffside pass over one offside situation after the goal kick.
        GameUtils.ball.m_bGoalKick = true;

        // The team's first player takes the kick and is passed on as the restart player for
        // prediction.
        m_oUpdateGoalKick.setup(oTeam.m_aoPlayers[0], vGoalKickTarget);
        changeMatchState(m_oGoalKick, oTeam.m_aoPlayers[0]);

        m_oMatchState.addEvent( MatchState.Event.ID.GOAL_KICK, oCulpritPlayer );

        SceneSingleton<CrowdManager>.Instance.playFrustration();
        SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleSmall);

        return true;
    }
    //====================================================================================================================
    public void resetOffside()
    {
        // Clears the flag on every player of both teams.
        for (int i = 0; i < m_aoPlayers.Count; ++i)
        {
            m_aoPlayers[i].m_bIsOffside = false;
        }
    }
    //====================================================================================================================
    public void markOffsidePlayers(PlayerEntity oPlayer)
    {
        // Does nothing unless two teams exist. It also records oPlayer as the ball's last toucher.
        if (m_aoTeams.Count < 2)
        {
            return;
        }

        GameUtils.ball.m_oLastPlayerWhoTouchMe = oPlayer;

        TeamEntity oTeamWhoTouches = oPlayer.m_oMyTeam;
        TeamEntity oRivalTeam = getRivalTeam(oTeamWhoTouches);

        // Rival flags are cleared; only the touching team's players can be flagged.
        foreach (PlayerEntity oRivalPlayer in oRivalTeam.m_aoPlayers)
        {
            oRivalPlayer.m_bIsOffside = false;
        }

        // A touch during a corner, goal kick or throw-in clears every flag and marks no one.
        State oActive = getActiveChildState();
        if (oActive == m_oCornerKick || oActive == m_oGoalKick || oActive == m_oThrowIn)
        {
            resetOffside();
            return;
        }

        // Teammates outside the offside-narrowed bounds are flagged, except the player touching
        // the ball.
        Bounds oBounds = getValidBoundsForBall(true);

        foreach (PlayerEntity oTeamPlayer in oTeamWhoTouches.m_aoPlayers)
        {
            oTeamPlayer.m_bIsOffside = !oBounds.Contains(oTeamPlayer.transform.position);
            oTeamPlayer.m_bIsOffside &= (oTeamPlayer != oPlayer);
        }
        m_oOffsidePlayerStarter = oPlayer;
    }
    //====================================================================================================================
    public bool checkOffside(PlayerEntity oPlayer)
    {
        // Handles a touch by oPlayer and returns true only when it calls offside; when play is
        // stopped or the rule is off, nothing is marked.
        if (!m_bOffsideEnabled)
        {
            return false;
        }
        if (!BallInPlay)
        {
            return false;
        }

        BallEntity oBall = GameUtils.ball;

        // Offside is called when this player was flagged by an earlier touch and the ball was last
        // touched by their own team.
        if (oPlayer.m_bIsOffside && oBall.m_oLastPlayerWhoTouchMe.m_oMyTeam == oPlayer.m_oMyTeam)
        {
            // After a goal kick the first such case is forgiven and the flag cleared; the touch
            // then marks players as usual.
            if (!oBall.m_bGoalKick)
            {
                // The rival team gets a free kick at the offside player's position, with its first
                // player as the restart player.
                m_oUpdateFreeKick.setup(oPlayer.transform.position, getRivalTeam(oPlayer.m_oMyTeam));
                changeMatchState(m_oFreeKick, getRivalTeam(oPlayer.m_oMyTeam).m_aoPlayers[0]);

                StateMachineSingleton<GameplayMessages>.Instance.addMessage(SceneSingleton<InGameUI>.Instance.m_oMessageOffside);

                m_oMatchState.addEvent( MatchState.Event.ID.OFFSIDE, m_oOffsidePlayerStarter );
                setMatchTimeOut(true);
                return true;
            }
            oBall.m_bGoalKick = false;
        }

        // A legal touch becomes the new reference for offside flags.
        markOffsidePlayers(oPlayer);

        return false;
    }
    //====================================================================================================================
    public bool foul(PlayerEntity oCulpritPlayer, PlayerEntity oVictim)
    {
        // Fouls count only while the ball is in play and the rule is on.
        if (!m_bFoulEnabled || !BallInPlay)
        {
            return false;
        }

        BallEntity oBall = GameUtils.ball;
        Vector3 vPos3D = oVictim.transform.position;
        // If the victim is inside the culprit team's penalty area, the result of penaltyForTeam
        // replaces the free kick.
        if (m_bPenaltyEnabled && oCulpritPlayer.m_oMyTeam.getPenaltyArea().Contains(vPos3D.toVector2xz()))
        {
            return penaltyForTeam(oCulpritPlayer, oCulpritPlayer.m_oMyTeam.m_bLeftOrRightSide);
        }

        m_oMatchState.addEvent(MatchState.Event.ID.FOUL, oCulpritPlayer);

        // A free kick for the victim's team at the victim's position; every player is sent to
        // game-stopped.
        m_oUpdateFreeKick.setup(vPos3D, oVictim.m_oMyTeam);
        changeMatchState(m_oFreeKick, oVictim.m_oMyTeam.m_aoPlayers[0]);

        setMatchTimeOut(true);

        StateMachineSingleton<GameplayMessages>.Instance.addMessage(SceneSingleton<InGameUI>.Instance.m_oMessageFoul);
		StateMachineSingleton<AIManager>.Instance.allPlayersToGameStopped();

        // If the victim was holding the ball, it is released and shot forward and upward from the
        // victim.
        if (oBall.m_bInHands && oBall.m_oInHandsPlayer == oVictim)
        {
            oBall.releaseBall();
            GameUtils.shot(oBall, oVictim, oVictim.GetForward() * 2.0f + Vector3.up, Vector3.zero, eChargeBarState.Cancel);
        }

        SceneSingleton<CrowdManager>.Instance.playFrustration();
        SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleFault);
        
        return true;
    }
    //====================================================================================================================
    public bool penaltyForTeam(PlayerEntity oCulpritPlayer, bool bLeftOrRightGoal)
    {
        // Also needs the ball in play, so it returns false once setMatchTimeOut has stopped play.
        if (!m_bPenaltyEnabled || !BallInPlay)
        {
            return false;
        }

        // The taker is the victim team's nearest human player to the ball.
        PlayerEntity oTaker = getRivalTeam(oCulpritPlayer.m_oMyTeam).getNearestHumanToBall();

        m_oUpdatePenalty.setup(bLeftOrRightGoal, oTaker);
        // Enters the penalty state with changeState directly, so the possession prediction is not
        // seeded.
        changeState(m_oPenalty);

        m_oMatchState.addEvent(MatchState.Event.ID.PENALTY, oCulpritPlayer);

        setMatchTimeOut(true);

        SceneSingleton<CrowdManager>.Instance.playFrustration();
        SceneSingleton<AudioManager>.Instance.playSoundUnit(m_oWhistleFault);
        
        return true;
    }
    //====================================================================================================================
    public PlayerEntity getNearestPlayerToPosition(Vector3 vPosition, PlayerEntity.ControlledBy iControlledBy = PlayerEntity.ControlledBy.Any)
    {
        // Uses 3D straight-line distance and keeps the earlier player on ties; returns null when
        // the list is empty or no one matches the filter.
        PlayerEntity oRet = null;
        float fMin = Mathf.Infinity;

        for (int i = 0; i < m_aoPlayers.Count; ++i)
        {
            if (iControlledBy == PlayerEntity.ControlledBy.Any || iControlledBy == m_aoPlayers[i].getControlledBy())
            {
                float fDistance = (m_aoPlayers[i].transform.position - vPosition).magnitude;

                if (fDistance < fMin)
                {
                    fMin = fDistance;
                    oRet = m_aoPlayers[i];
                }
            }
        }
        return oRet;
    }
    //====================================================================================================================
    const int UNACEPTABLE_DIFFERENCE = 5 ; //More than 5 goals of difference: AI pushes at maximal level
	/// <summary>
	/// Score gap from the team's view, positive when trailing, divided by iMaxDifference, clamped
	/// to -1..1 and scaled by time pressure. Team 0 trailing 1 to 3 gives (3-1)/5 = 0.4 before
	/// scaling, and team 1 gets -0.4.
	/// </summary>
	public float getPressureFactorForTeam(int iTeamIndex, int iMaxDifference = UNACEPTABLE_DIFFERENCE)
	{
        float fScoreTeam0 = 0.0f, fScoreTeam1 = 0.0f;
        if( m_aoTeams != null && m_aoTeams.Count > 1 )
        {
            fScoreTeam0 = m_aoTeams[ 0 ].m_iScore ;
            fScoreTeam1 = m_aoTeams[ 1 ].m_iScore ;
        }
        return Mathf.Clamp( (fScoreTeam1 - fScoreTeam0) * (iTeamIndex == 1 ? -1.0f : 1.0f) / iMaxDifference, -1.0f, 1.0f ) * m_oMatchState.getTimePressureMultiplier();
	}

    /// <summary>
    /// Scratch record per teammate used by getBestPass; a lower score means a better pass.
    /// </summary>
    struct PassData
    {
        public eHitBall m_iHit;
        public PlayerEntity m_oTargetPlayer;
        public int m_iScore;
        public int m_iOpponentsBetweenPass;
    }

    /// <summary>
    /// Ranks teammates by distance to the rival goal, penalized by blocking opponents and random
    /// noise. The passer and masked players keep int.MaxValue so they sort last.
    /// </summary>
    public Pair<eHitBall, PlayerEntity> getBestPass(PlayerEntity oPlayer, int iPlayerMask = PlayerEntity.MASK_ALL_PLAYERS)
    {
        iPlayerMask &= ~(1 << oPlayer.m_iIndexInTeam);

        TeamEntity oTeam = oPlayer.m_oMyTeam;
        TeamEntity oRivalTeam = StateMachineSingleton<GameplayManager>.Instance.getRivalTeam(oPlayer.m_oMyTeam);

        // The pass origin is the ball.
        Vector2 vBallPos = GameUtils.posXZ(GameUtils.ball);
        // The receivers' distances are measured to this goal position.
        Vector2 vGoalPos = oRivalTeam.getGoalPosition().toVector2xz();

        PassData[] probs = new PassData[oTeam.m_aoPlayers.Length];

        float fDifficulty = StateMachineSingleton<GameplayManager>.Instance.m_oMatchState.m_fDifficulty;

        for (int i = 0; i < oTeam.m_aoPlayers.Length; i++)
        {
            PlayerEntity oTm = oTeam.m_aoPlayers[i];

            probs[i].m_iHit = eHitBall.None;
            probs[i].m_oTargetPlayer = oTm;
            probs[i].m_iScore = int.MaxValue;

            if ((iPlayerMask & (1 << oTm.m_iIndexInTeam)) != 0)
            {
                Vector2 vReceiverPos = oTm.transform.position.toVector2xz();

                // The base score is the receiver's whole-unit distance to the rival goal, so
                // nearer receivers rank better.
                probs[i].m_iScore = (int)(vGoalPos - vReceiverPos).magnitude;

                // CrossFieldPass when the receiver is closer to the goal in x than the ball: ball
                // 40 from the goal and receiver 25 gives CrossFieldPass, otherwise Pass.
                probs[i].m_iHit = (Mathf.Abs(vGoalPos.x - vBallPos.x) > Mathf.Abs(vGoalPos.x - vReceiverPos.x) ? eHitBall.CrossFieldPass : eHitBall.Pass);

                int numOpponentsBetweenPass = 0;

                for (int j = 0; j < oRivalTeam.m_aoPlayers.Length; j++)
                {
                    Vector2 vOpponentPos = oRivalTeam.m_aoPlayers[j].transform.position.toVector2xz();
                    // The interception radius grows with difficulty: 2.5 at 1.0 and 0 at 0.
                    float fTackleRadius = 2.5f * StateMachineSingleton<GameplayManager>.Instance.m_oMatchState.m_fDifficulty;

                    // Counts each opponent whose circle meets the segment from ball to receiver,
                    // at most once per opponent.
                    int hits = vOpponentPos.checkCircleIntersectionWithSegment(fTackleRadius, vBallPos, vReceiverPos, out _);
                    
                    numOpponentsBetweenPass += hits > 0 ? 1 : 0;
                }
                probs[i].m_iOpponentsBetweenPass += numOpponentsBetweenPass;

                // Two or more blockers turn the pass into a Lob, and the score is multiplied by
                // blockers + 1: one blocker doubles it.
                probs[i].m_iHit = (numOpponentsBetweenPass < 2 ? probs[i].m_iHit : eHitBall.Lob);
                probs[i].m_iScore *= (numOpponentsBetweenPass + 1);

                //pass may not be scored at all depending on the difficulty
                probs[i].m_iScore = (int)(probs[i].m_iScore * (1.0f + UnityEngine.Random.value * (1.0f - fDifficulty)));
            }
        }

        // The sort is ascending, so entry 0 is the best pass. If every teammate was masked, the
        // entry left first carries eHitBall.None.
        System.Array.Sort(probs, (a, b) => { return a.m_iScore - b.m_iScore; } );

        return new Pair<eHitBall, PlayerEntity>(probs[0].m_iHit, probs[0].m_oTargetPlayer);
    }
	//====================================================================================================================
	List<PlayerEntity> m_aoAutomatedPlayers = new List< PlayerEntity >();
	/// <summary>
	/// Players registered while an interruption is running; they become the automated list when it
	/// finishes.
	/// </summary>
	List<PlayerEntity> m_aoAutomatedPlayersInterrupting = new List< PlayerEntity >();
	//====================================================================================================================
	public void registerAutomatedPlayer(PlayerEntity _oPlayer)
	{
		// Duplicates are ignored; registration goes to the side list while an interruption is
		// walking the main list.
		if (m_bInterrupting)
		{
			if ( ! m_aoAutomatedPlayersInterrupting.Contains( _oPlayer ) )
			{
				m_aoAutomatedPlayersInterrupting.Add( _oPlayer );
			}
		}
		else
		{
			if ( ! m_aoAutomatedPlayers.Contains( _oPlayer ) )
			{
				m_aoAutomatedPlayers.Add( _oPlayer );
			}
		}
	}
	//====================================================================================================================
	public void unregisterAutomatedPlayer(PlayerEntity _oPlayer)
	{
		// During an interruption only the side list is changed, which keeps the loop's indices
		// valid.
		if (m_bInterrupting)
		{
			m_aoAutomatedPlayersInterrupting.Remove( _oPlayer );
		}
		else
		{
			m_aoAutomatedPlayers.Remove( _oPlayer );
		}
	}
	//====================================================================================================================
	public void interruptAutomatedPlayers(PlayerEntity _oShotPlayer, bool _bSoft = false)
	{
		// Every automated player except the shooter has its charge cancelled. Outfield players
		// return to moving, and goalkeepers go idle or are kept for the next frame.
		m_bInterrupting = true;
		for (int i=0; i<m_aoAutomatedPlayers.Count; ++i)
		{
			if (_oShotPlayer != m_aoAutomatedPlayers[i])
			{
				m_aoAutomatedPlayers[i].cancelCharge();
				if (m_aoAutomatedPlayers[i].m_bGoalkeeper)
				{
					// A goalkeeper holding the ball, or any goalkeeper on a soft interrupt, stays
					// in the automated list after the interruption.
					if (GameUtils.ball.m_oInHandsPlayer == m_aoAutomatedPlayers[i] || _bSoft)
					{
						//push to the next frame, the goalkeeper will be the update countdown
						m_aoAutomatedPlayersInterrupting.Add(m_aoAutomatedPlayers[i]);
					}
					else
					{
                        m_aoAutomatedPlayers[i].m_oGoalkeeperIdle.m_oState.changeLonelyState(null, false);
					}
				}
				else
				{
					m_aoAutomatedPlayers[i].changeState(m_aoAutomatedPlayers[i].m_oPlayerMove.m_oState);
				}
			}
		}
		m_bInterrupting = false;

		// The main list becomes the deferred goalkeepers plus anyone registered during the walk;
		// all others are dropped.
		m_aoAutomatedPlayers.Clear();
		m_aoAutomatedPlayers.AddRange( m_aoAutomatedPlayersInterrupting );
		m_aoAutomatedPlayersInterrupting.Clear();
	}
	//====================================================================================================================
	public bool IsAutomatedPlayer(PlayerEntity _oPlayer)
	{
		// True only for players currently in the main list, not for those deferred during a
		// running interruption.
		return m_aoAutomatedPlayers.Contains( _oPlayer );
	}
    //====================================================================================================================
    public bool IsMotionTester()
    {
        // Scans the scene on every call.
        return FindObjectOfType<MotionsTester>() != null;
    }

    //====================================================================================================================
    public void setCameraFOVLevel( int _iLevel )
    {
        // The level is saved even when no camera exists; a camera found in the scene applies it at
        // once.
        GameplayCamera oCamera = FindObjectOfType<GameplayCamera>();
        SceneSingleton<DataManager>.Instance.m_saveData.m_iCameraFOVLevel = _iLevel;
        if ( oCamera != null )
        {
            oCamera.setFOVLevel( _iLevel );
        }
    }

    /// <summary>
    /// Publishes scores and team names as localization parameters and refreshes every localized
    /// text; it needs two teams.
    /// </summary>
    private void updateTextParams()
    {
        if (m_aoTeams != null && m_aoTeams.Count > 1)
        {
            LocalizationGlobalParameters.Instance.SetParam("TEAM_1_SCORE", m_aoTeams[0].m_iScore.ToString());
            LocalizationGlobalParameters.Instance.SetParam("TEAM_2_SCORE", m_aoTeams[1].m_iScore.ToString());

            // With settings, the names come from MatchState's teams. Otherwise the left and right
            // teams' cut names fill both the NAME and CUT_NAME parameters.
            if (m_oSoccerMatchSettings != null)
            {
                LocalizationGlobalParameters.Instance.SetParam("TEAM_1_NAME", m_oMatchState.m_aoSoccerTeam0.m_oName);
                LocalizationGlobalParameters.Instance.SetParam("TEAM_2_NAME", m_oMatchState.m_aoSoccerTeam1.m_oName);
                LocalizationGlobalParameters.Instance.SetParam("TEAM_1_CUT_NAME", m_oMatchState.m_aoSoccerTeam0.getCutName());
                LocalizationGlobalParameters.Instance.SetParam("TEAM_2_CUT_NAME", m_oMatchState.m_aoSoccerTeam1.getCutName());
            }
            else
            {
                TeamEntity leftTeam = StateMachineSingleton<GameplayManager>.Instance.getLeftTeam();
                TeamEntity rightTeam = StateMachineSingleton<GameplayManager>.Instance.getRightTeam();

                if (leftTeam != null && leftTeam.getSoccerTeam() != null)
                {
                    LocalizationGlobalParameters.Instance.SetParam("TEAM_1_NAME", leftTeam.getSoccerTeam().getCutName());
                    LocalizationGlobalParameters.Instance.SetParam("TEAM_2_NAME", rightTeam.getSoccerTeam().getCutName());
                    LocalizationGlobalParameters.Instance.SetParam("TEAM_1_CUT_NAME", leftTeam.getSoccerTeam().getCutName());
                    LocalizationGlobalParameters.Instance.SetParam("TEAM_2_CUT_NAME", rightTeam.getSoccerTeam().getCutName());
                }
            }

            LocalizationManager.LocalizeAll();
        }
    }
}
