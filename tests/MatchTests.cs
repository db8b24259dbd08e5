/*
 * Plays whole matches through TestWorld by stepping frames, then checks GameplayManager's state
 * machine: which child state is active, team scores, recorded match events, the printed commentary
 * and the on-screen score. startMatch boots the world and starts a CPU-vs-CPU match the way
 * Program does. stepUntil advances frames until a condition holds or a frame cap runs out, and
 * inPlay waits for open play. placeBall then leaves the ball loose and still at a chosen point
 * with a chosen last toucher, so the next step's goal or out-of-play rules decide from that
 * position and toucher. All tests share singletons such as the GameplayManager instance,
 * GameUtils.ball and the UI, so each one boots afresh. Tests that capture the console always
 * restore it in a finally block.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The match in a stadium from the host's builder, both teams CPU, started as the match set-up screens start it.
public class MatchTests
{
    // Boots the game and starts a CPU-vs-CPU match of _iMinutes as the start (Program) does.
    static GameplayManager startMatch(int _iMinutes = 3, bool _bAllowDraw = true, bool _bBoot = true)
    {
        // Passing _bBoot false lets a caller that has already booted, and prepared state such as a
        // current tournament, keep that state instead of booting it away.
        if (_bBoot)
            TestWorld.boot(30);
        // The draw flag is written into the quick-match settings before startMatch runs, so the
        // match is built with it: DrawWithoutDrawsAllowedGoesToGoldenGoal sees GoldenGoal victory
        // as a result.
        Program.quickMatchSettings(_iMinutes).m_bAllowDrawMatch = _bAllowDraw;
        return Program.startMatch();
    }

    /// <summary>
    /// The condition is checked before every frame, so no frame is stepped when it already holds.
    /// The result is the last check, so reaching the cap with the condition still false returns
    /// false, which callers assert on. With a cap of 900 there are at most 900 steps and 901
    /// checks.
    /// </summary>
    static bool stepUntil(System.Func<bool> _oCondition, int _iMaxFrames)
    {
        for (int i = 0; i < _iMaxFrames && !_oCondition(); i++)
            TestWorld.step();
        return _oCondition();
    }

    // A match in open play, the ball loose and still at _vPosition, last touched by _oToucher.
    static GameplayManager inPlay(Vector3 _vPosition, out PlayerEntity _oToucher, int _iToucherTeam = 0, int _iToucherIndex = 9)
    {
        // Idle is the open-play state; waiting for it up to 900 frames lets the kick-off finish
        // before the ball is moved.
        GameplayManager oManager = startMatch();
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive, 900));
        // By default the toucher is player index 9 of team 0; tests pass another team or index to
        // change who touched last.
        _oToucher = oManager.m_aoTeams[_iToucherTeam].m_aoPlayers[_iToucherIndex];
        placeBall(_vPosition, _oToucher);
        return oManager;
    }

    static void placeBall(Vector3 _vPosition, PlayerEntity _oToucher)
    {
        // Ownership is released and the ball stopped before it is moved, so it lies loose and
        // still at the spot. The recorded last toucher is what the restart tests vary.
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        oBall.stop();
        oBall.transform.position = _vPosition;
        oBall.m_oLastPlayerWhoTouchMe = _oToucher;
    }

    //====================================================================================================================
    [Fact]
    public void TheStartPlaysAQuickMatchToFullTimeAndPrintsItsScore()
    {
        TestWorld.boot(30);
        // The console is redirected so the match commentary can be searched afterwards; the
        // finally block puts the real writer back even when the assertion throws.
        System.IO.TextWriter oConsole = System.Console.Out;
        System.IO.StringWriter oOut = new System.IO.StringWriter();
        System.Console.SetOut(oOut);
        // playQuickMatch(1) plays a one-minute quick match through to the end and must return
        // true.
        try { Assert.True(Program.playQuickMatch(1)); }
        finally { System.Console.SetOut(oConsole); }

        // The manager is read from the singleton after the match, and its MatchEnd state must be
        // the active one.
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        MatchState oMatch = oManager.m_oMatchState;
        Assert.True(oManager.m_oMatchEnd.m_bActive);
        Assert.Equal(MatchState.Period.END_MATCH, oMatch.getNextPeriod());
        Assert.False(oManager.m_aoTeams[0].m_bLeftOrRightSide);
        string sOut = oOut.ToString();
        // Each line is searched from one past the previous hit, so the four must appear in this
        // order. iLast ends at the start of " Full time".
        int iLast = -1;
        foreach (string sLine in new[] { " Kick-off, first half", " Half time", " Kick-off, second half", " Full time" })
        {
            iLast = sOut.IndexOf(sLine, iLast + 1);
            Assert.True(iLast >= 0, sLine + " missing in:\n" + sOut);
        }
        // The character five places before " Full time" must be '9'.
        Assert.Equal('9', sOut[iLast - 5]);
        // Goals are counted from the recorded GOAL events, not from the team scores. The printed
        // final line and the on-screen score must both agree with that count.
        int iGoals0 = oMatch.getEventCountForTeamIndex(MatchState.Event.ID.GOAL, 0), iGoals1 = oMatch.getEventCountForTeamIndex(MatchState.Event.ID.GOAL, 1);
        List<SoccerTeam> aoTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeams();
        // TrimEnd drops the trailing newline so EndsWith compares against the true last line of
        // output.
        Assert.EndsWith("Final score: " + aoTeams[0].m_oName + " " + iGoals0 + " - " + iGoals1 + " " + aoTeams[1].m_oName, sOut.TrimEnd());
        Assert.Equal(iGoals0 + " - " + iGoals1, SceneSingleton<InGameUI>.Instance.m_oScore.text);

        // The result screen's Continue goes back to the main menu.
        Assert.True(Scenes.s_oResultScreen.activeSelf);
        // Invoking Continue's click handler directly runs the same path a click would;
        // Program.boot must then succeed from the main menu.
        Scenes.s_oContinueButton.onClick.Invoke();
        Assert.True(Program.boot());
    }

    //====================================================================================================================
    [Fact]
    public void FullTimeInACompetitionRecordsTheResult()
    {
        // The world is booted here and startMatch is told not to boot, so the current tournament
        // set next is still the one the match reports to.
        TestWorld.boot(30);
        TournamentManager oTournaments = SceneSingleton<TournamentManager>.Instance;
        oTournaments.setCurrentTournament(oTournaments.getTournamentList(true)[0]);
        Tournament.State oState = oTournaments.getCurrentTournament();
        // The index is read before the match so the assertions look at the entry for this match.
        int iMatch = oState.m_iNextMatchIndex;
        GameplayManager oManager = startMatch(3, true, false);
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive, 900));
        // The ball sits just past the right goal line at x=53, z=0, inside the goal mouth, last
        // touched by team 0, so one step scores 1-0 for team 0.
        placeBall(new Vector3(53.0f, 0.5f, 0.0f), oManager.m_aoTeams[0].m_aoPlayers[9]);
        TestWorld.step();

        // endMatch ends the match at once; the tournament entry must then be finished with the 1-0
        // result.
        oManager.endMatch();
        Assert.True(oState.m_aoMatches[iMatch].m_bFinished);
        Assert.Equal(1, oState.m_aoMatches[iMatch].m_iGoalCountTeam0);
        Assert.Equal(0, oState.m_aoMatches[iMatch].m_iGoalCountTeam1);
    }

    //====================================================================================================================
    [Fact]
    public void GoalCountsForTheRivalAndTheConcedingTeamKicksOff()
    {
        PlayerEntity oScorer;
        // Ball past the left goal line at x=-53 with a team 1 player as last toucher: the next
        // step is a goal for team 1.
        GameplayManager oManager = inPlay(new Vector3(-53.0f, 0.5f, 0.0f), out oScorer, 1);
        TestWorld.step();

        Assert.True(oManager.m_oGoalIn.m_bActive);
        Assert.Equal(0, oManager.m_aoTeams[0].m_iScore);
        Assert.Equal(1, oManager.m_aoTeams[1].m_iScore);
        Assert.Equal("0 - 1", SceneSingleton<InGameUI>.Instance.m_oScore.text);

        // After the goal celebration, KickOff must start within 300 frames with the ball owned by
        // a team 0 player, the team that conceded.
        Assert.True(stepUntil(() => oManager.m_oKickOff.m_bActive, 300));
        Assert.Equal(oManager.m_aoTeams[0], GameUtils.ball.m_oPlayerOwner.m_oMyTeam);
    }

    //====================================================================================================================
    [Theory]
    [InlineData(10.0f, 35.0f, 0, "ThrowIn", 1)]     // touchline: the other team throws
    [InlineData(53.0f, 10.0f, 0, "GoalKick", 1)]    // attackers last: goal kick, by the defenders' keeper
    [InlineData(53.0f, 10.0f, 1, "CornerKick", 0)]  // defenders last: corner for the attackers
    public void BallOutRestartsByWhoTouchedItLast(float _fX, float _fZ, int _iToucherTeam, string _sState, int _iTakerTeam)
    {
        PlayerEntity oToucher;
        // Height 0.11 keeps the ball on the grass. The three cases put it past the touchline at
        // z=35, or past the right goal line at x=53, z=10, outside the goal mouth.
        GameplayManager oManager = inPlay(new Vector3(_fX, 0.11f, _fZ), out oToucher, _iToucherTeam);
        TestWorld.step();

        // The restart state is matched by its GameObject name, one step after the ball crossed the
        // line.
        Assert.Equal(_sState, oManager.getActiveChildState().name);
        Assert.False(GameplayManager.BallInPlay);
        // Five frames later the restart has handed the ball over: its last toucher belongs to the
        // taking team.
        TestWorld.step(5);
        Assert.Equal(oManager.m_aoTeams[_iTakerTeam], GameUtils.ball.m_oLastPlayerWhoTouchMe.m_oMyTeam);
        // The restart must complete and return to open play with the ball live within 900 frames.
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 60 * 15));
    }

    //====================================================================================================================
    // Over a goal line with no toucher recorded, no restart is given and the match runs on without an error.
    [Fact]
    public void BallOverTheGoalLineWithNoToucherStaysInPlay()
    {
        PlayerEntity oToucher;
        GameplayManager oManager = inPlay(new Vector3(53.0f, 0.11f, 10.0f), out oToucher);
        // Clearing the toucher after inPlay has placed the ball is the only difference from the
        // goal-kick case.
        GameUtils.ball.m_oLastPlayerWhoTouchMe = null;
        System.IO.TextWriter oError = System.Console.Error;
        System.IO.StringWriter oOut = new System.IO.StringWriter();
        // Standard error is captured so that an exception logged during the step shows up in the
        // text checked below.
        System.Console.SetError(oOut);
        try { TestWorld.step(); }
        finally { System.Console.SetError(oError); }

        Assert.DoesNotContain("Exception", oOut.ToString());
        Assert.True(GameplayManager.BallInPlay);
        Assert.True(oManager.m_oIdle.m_bActive);
    }

    //====================================================================================================================
    // A still ball that went in lies between the net's inner and outer surfaces: it falls.
    [Fact]
    public void ABallInTheNetFalls()
    {
        // No wait for Idle: the net check is called directly, whatever the match is doing.
        GameplayManager oManager = startMatch();
        Transform oGoal = SceneSingleton<FieldManager>.Instance.getGoalCollider(true).transform;
        // Two box meshes stand in for the net's surfaces on the left goal. The inner one spans x
        // -53.9 to -52.5, height 0 to 2.4 and z ±3.66; the outer one spans x -54.6 to -52.4,
        // height 0 to 2.6 and z ±3.8. The ball at x -54.2, height 0.5 is outside the inner box but
        // inside the outer one.
        foreach (var oNet in new[] { ("tensionMin", new Bounds(new Vector3(-53.2f, 1.2f, 0), new Vector3(1.4f, 2.4f, 7.32f))),
                                     ("tensionMax", new Bounds(new Vector3(-53.5f, 1.3f, 0), new Vector3(2.2f, 2.6f, 7.6f))) })
        {
            GameObject oObject = new GameObject(oNet.Item1);
            // SetParent with true keeps the world position, so the boxes stay where the bounds
            // above put them.
            oObject.transform.SetParent(oGoal, true);
            oObject.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = oNet.Item2 };
        }
        BallEntity oBall = GameUtils.ball;
        placeBall(new Vector3(-54.2f, 0.5f, 0), oManager.m_aoTeams[1].m_aoPlayers[9]);
        // The shot uses zero vectors and then m_bGoal is set, so the ball counts as in the goal
        // while it is still not moving.
        GameUtils.shot(oBall, oBall.m_oLastPlayerWhoTouchMe, Vector3.zero, Vector3.zero);
        oBall.m_bGoal = true;

        Assert.True(oBall.checkNetTension(0.02f));
        Assert.True(oBall.m_vVelocity.y < 0.0f);
    }

    //====================================================================================================================
    // The goal's half width is half that of its bounds, also when the goal is scaled.
    [Fact]
    public void GoalHalfSizeFollowsTheScaledGoal()
    {
        startMatch();
        FieldManager oField = SceneSingleton<FieldManager>.Instance;
        // Doubling the left goal's z scale must double the half width, which has to match
        // extents.z of its bounds to three decimals.
        oField.getGoalCollider(true).transform.localScale = new Vector3(1, 1, 2);
        Assert.Equal(oField.getGoalBounds(true).extents.z, oField.GetGoalHalfSize(), 3);
    }

    //====================================================================================================================
    // The CPU's pass is judged from the ball: to a mate nearer the rival goal than the ball, it is a cross-field pass.
    [Fact]
    public void BestPassIsJudgedFromTheBall()
    {
        PlayerEntity oPasser;
        GameplayManager oManager = inPlay(Vector3.zero, out oPasser, 0, 6);
        // fSide is +1 when the rival goal is on positive x and -1 otherwise, so the positions
        // below mirror to whichever end team 0 attacks.
        float fSide = Mathf.Sign(oPasser.m_oMyTeam.getRivalTeam().getGoalPosition().x);
        // Every rival keeps its x but moves to z=-30, clear of the line between passer and mate.
        foreach (PlayerEntity oRival in oPasser.m_oMyTeam.getRivalTeam().m_aoPlayers)
            oRival.transform.position = new Vector3(oRival.transform.position.x, 0, -30);
        PlayerEntity oMate = oManager.m_aoTeams[0].m_aoPlayers[9];
        // With fSide=1 the passer and ball are at x=-40 and the mate at x=-30, z=10: ten units
        // nearer the rival goal than the ball.
        oPasser.transform.position = new Vector3(-40 * fSide, 0, 0);
        placeBall(new Vector3(-40 * fSide, 0.11f, 0), oPasser);
        oMate.transform.position = new Vector3(-30 * fSide, 0, 10);

        // The second argument is a bit mask holding only the mate's index bit; the pass must go to
        // that mate and be a CrossFieldPass.
        Pair<eHitBall, PlayerEntity> oPass = oManager.getBestPass(oPasser, 1 << oMate.m_iIndexInTeam);
        Assert.Same(oMate, oPass.Second);
        Assert.Equal(eHitBall.CrossFieldPass, oPass.First);
    }

    //====================================================================================================================
    // A wait for the formation lasts, forcing the players' pace, while a team is out of it, and ends once both are in.
    [Fact]
    public void WaitForFormationEndsOnceBothTeamsAreInIt()
    {
        GameplayManager oManager = startMatch();
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive, 900));
        // A fresh wait state is given its own array copy of the match's teams.
        UpdateWaitForFormation oWait = new GameObject("WaitForFormation").AddComponent<UpdateWaitForFormation>();
        oWait.m_aoTeams = oManager.m_aoTeams.ToArray();
        // Every player is set on its formation spot, then one away player is moved 10 along z, so
        // exactly one player is out of place.
        foreach (TeamEntity oTeam in oWait.m_aoTeams)
            foreach (PlayerEntity oPlayer in oTeam.m_aoPlayers)
                oPlayer.transform.position = oTeam.getFormationPosition(oPlayer);
        PlayerEntity oAway = oManager.m_aoTeams[1].m_aoPlayers[9];
        oAway.transform.position += new Vector3(0, 0, 10);
        oWait.activate();

        // The first update finds that player out of formation, so the wait stays active and the
        // static m_bForce flag forces the players' pace.
        oWait.update();
        Assert.True(oWait.m_bActive);
        Assert.True(PlayerFollowFormation.m_bForce);
        // Once the last player is back on his spot, one more update ends the wait and clears the
        // force flag.
        oAway.transform.position = oAway.m_oMyTeam.getFormationPosition(oAway);
        oWait.update();
        Assert.False(oWait.m_bActive);
        Assert.False(PlayerFollowFormation.m_bForce);
    }

    //====================================================================================================================
    // A player going for the ball when it runs out stops once it is put down for the restart.
    [Fact]
    public void AReceiveEndsWhenTheBallIsPutDownForARestart()
    {
        GameplayManager oManager = startMatch();
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 900));
        PlayerEntity oReceiver = oManager.m_aoTeams[1].m_aoPlayers[9];
        // The receive starts with a null argument; two frames later its receiving state must be
        // active.
        oReceiver.receive(null);
        TestWorld.step(2);
        Assert.True(oReceiver.m_oPlayerReceivingBall.m_oState.m_bActive);

        // Attackers touching last past the right goal line outside the mouth gives a goal kick, as
        // in the restart theory; 30 frames lets it set up.
        placeBall(new Vector3(53.0f, 0.11f, 10.0f), oManager.m_aoTeams[0].m_aoPlayers[9]);
        TestWorld.step(30);
        Assert.Equal("GoalKick", oManager.getActiveChildState().name);
        Assert.False(oReceiver.m_oPlayerReceivingBall.m_oState.m_bActive);
    }

    //====================================================================================================================
    [Fact]
    public void OffsideReceiverGivesTheRivalsAFreeKick()
    {
        PlayerEntity oPasser;
        // Team 0's index 6 player is the passer, with the ball at the centre spot.
        GameplayManager oManager = inPlay(new Vector3(0, 0.11f, 0), out oPasser, 0, 6);
        PlayerEntity oReceiver = oManager.m_aoTeams[0].m_aoPlayers[9];
        // The receiver stands at x=45, deep in the half that team 0 attacks in the first half.
        oReceiver.transform.position = new Vector3(45.0f, 0, 5.0f);
        // Offside marks are taken against the passer at the moment of the pass; checkOffside later
        // reads them from the receiver.
        oManager.markOffsidePlayers(oPasser);
        Assert.True(oReceiver.m_bIsOffside);

        // checkOffside must return true, start the free kick and record exactly one OFFSIDE event.
        Assert.True(oManager.checkOffside(oReceiver));
        Assert.True(oManager.m_oFreeKick.m_bActive);
        Assert.Single(oManager.m_oMatchState.getEventsOfType(MatchState.Event.ID.OFFSIDE));
        // Two frames let the offside message be shown.
        TestWorld.step(2);
        Assert.Same(SceneSingleton<InGameUI>.Instance.m_oMessageOffside, StateMachineSingleton<GameplayMessages>.Instance.m_oShownMessage);
        // The event carries team index 0, the receiver's team.
        Assert.Equal(0, oManager.m_oMatchState.getEventsOfType(MatchState.Event.ID.OFFSIDE)[0].m_iTeamIndex);
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 60 * 15));
    }

    //====================================================================================================================
    [Fact]
    public void FoulNearTheAreaBuildsAWallAndInTheAreaGivesAPenalty()
    {
        PlayerEntity oCulprit;
        // The culprit is team 1's index 6 player; the ball is at x=20.
        GameplayManager oManager = inPlay(new Vector3(20, 0.11f, 0), out oCulprit, 1, 6);
        PlayerEntity oVictim = oManager.m_aoTeams[0].m_aoPlayers[9];
        // The victim at x=30 is near the area that team 1 defends but not inside it, so the foul
        // gives a free kick.
        oVictim.transform.position = new Vector3(30.0f, 0, 0);

        Assert.True(oManager.foul(oCulprit, oVictim));
        Assert.True(oManager.m_oFreeKick.m_bActive);
        TestWorld.step(3);
        // Team 1 players in their barrier state are counted; a wall of 2 to 6 must form within
        // three frames.
        int iWall = 0;
        foreach (PlayerEntity oPlayer in oManager.m_aoTeams[1].m_aoPlayers)
            iWall += oPlayer.m_oPlayerBarrier.m_oState.m_bActive ? 1 : 0;
        Assert.InRange(iWall, 2, 6);
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 60 * 15));

        // Team2 defends the right goal in the first half: a foul in its area is a penalty.
        oVictim.transform.position = new Vector3(45.0f, 0, 3.0f);
        // The same culprit fouls again once play has restarted; this time a penalty is active and
        // one PENALTY event is recorded.
        Assert.True(oManager.foul(oCulprit, oVictim));
        Assert.True(oManager.m_oPenalty.m_bActive);
        Assert.Single(oManager.m_oMatchState.getEventsOfType(MatchState.Event.ID.PENALTY));
    }

    //====================================================================================================================
    [Fact]
    public void DrawWithoutDrawsAllowedGoesToGoldenGoal()
    {
        // A one-minute match with draws disallowed must use GoldenGoal victory.
        GameplayManager oManager = startMatch(1, false);
        Assert.Equal(Tournament.Victory.GoldenGoal, oManager.m_oMatchState.m_iVictory);
        // With goals turned off the second half must end level; the cap is 14,400 frames.
        oManager.m_bGoalInEnabled = false;
        Assert.True(stepUntil(() => oManager.m_oSecondHalfEnded.m_bActive, 60 * 60 * 4));
        // Extra time begins with a kick-off in the FIRST_EXTRA period.
        Assert.True(stepUntil(() => oManager.m_oKickOff.m_bActive, 600));
        Assert.Equal(MatchState.Period.FIRST_EXTRA, oManager.m_oMatchState.m_iPeriod);

        oManager.m_bGoalInEnabled = true;
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 900));
        // Goals are on again, and a ball past the right goal line at x=53, z=0 scores. In this
        // period that must open GoldenGoalIn and then end the match within 300 frames.
        placeBall(new Vector3(53.0f, 0.5f, 0.0f), oManager.m_aoTeams[1].m_aoPlayers[9]);
        TestWorld.step();
        Assert.True(oManager.m_oGoldenGoalIn.m_bActive);
        Assert.True(stepUntil(() => oManager.m_oMatchEnd.m_bActive, 300));
    }

    /// <summary>
    /// Each press holds player 0's button for one frame and releases it on the next, so every press
    /// costs two frames.
    /// </summary>
    static void press(string _sAction, int _iTimes = 1)
    {
        for (int i = 0; i < _iTimes; i++)
        {
            Rewired.ReInput.players.GetPlayer(0).SetButton(_sAction, true);
            TestWorld.step();
            Rewired.ReInput.players.GetPlayer(0).SetButton(_sAction, false);
            TestWorld.step();
        }
    }

    //====================================================================================================================
    // A quick match from the menus with the pad on the right side: pause stops the clock and opens again after a
    // resume; Restart keeps the chosen length, teams and inputs; with the pad left idle, the match reaches half time
    // and full time.
    [Fact]
    public void PauseStopsTheClockRestartReloadsTheMatchAndAnIdleSideReachesFullTime()
    {
        TestWorld.boot(30);
        press("UIDown", 2);
        press("UISubmit");                              // Quick match
        TestWorld.step(2);
        press("UISubmit");                              // its settings
        press("UISubmit", 4);                           // the two teams offered
        press("UIRight");                               // the pad's side
        press("UISubmit");
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings();
        // UIRight moved the pad to the right side, so team 1's only input is input id 0.
        Assert.Equal(0, oSettings.m_aoPlayerInputsForTeam1.Single().m_iInputId);
        press("UISubmit");                              // Next on the versus screen
        // The gameplay manager exists only once the match scene has loaded, so the test waits for
        // it.
        Assert.True(stepUntil(() => StateMachineSingleton<GameplayManager>.Instance != null, 300));
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 900));
        TestWorld.step(30);
        press("pause");
        Assert.True(Scenes.s_oPauseScreen.activeSelf);
        // The clock text is recorded right after pausing and must not change over 120 paused
        // frames.
        string sTime = oManager.m_oMatchState.m_sTime;
        TestWorld.step(120);
        Assert.Equal(sTime, oManager.m_oMatchState.m_sTime);

        // Cancel on the pause screen resumes, so after 120 more frames the clock must have moved.
        press("UICancel");
        TestWorld.step(120);
        Assert.False(Scenes.s_oPauseScreen.activeSelf);
        Assert.NotEqual(sTime, oManager.m_oMatchState.m_sTime);
        press("pause");
        Assert.True(Scenes.s_oPauseScreen.activeSelf);

        Scenes.s_oRestartButton.onClick.Invoke();
        // Unity's equality for destroyed objects makes the old manager compare equal to null once
        // the restart has torn it down; a new instance must then appear.
        Assert.True(stepUntil(() => oManager == null, 300));
        Assert.True(stepUntil(() => StateMachineSingleton<GameplayManager>.Instance != null, 300));
        oManager = StateMachineSingleton<GameplayManager>.Instance;
        TestWorld.step(2);
        Assert.True(oManager.m_oIntro.m_bActive);
        // The restarted match keeps the chosen three-minute length, the same teams, and the pad on
        // team 1.
        Assert.Equal(3, oManager.m_oMatchState.m_fMatchTimeInMinutes);
        Assert.Same(oSettings.m_oSoccerTeam0, oManager.m_aoTeams[0].getSoccerTeam());
        Assert.Same(oSettings.m_oSoccerTeam1, oManager.m_aoTeams[1].getSoccerTeam());
        Assert.True(oManager.m_aoTeams[1].isHumanTeam());
        Assert.True(oManager.m_aoTeams[0].isCpuOnlyTeam());

        bool bHalfTime = false;
        // bHalfTime accumulates across frames, and && short-circuits, so MatchEnd is only checked
        // once FirstHalfEnded has been seen. The cap is 28,800 frames.
        Assert.True(stepUntil(() => (bHalfTime |= oManager.m_oFirstHalfEnded.m_bActive) && oManager.m_oMatchEnd.m_bActive, 60 * 60 * 8));
    }

    //====================================================================================================================
    [Fact]
    public void TrainingStartsThePrototypeWithAnEndlessClock()
    {
        TestWorld.boot(30);
        // The Training button is found by name under the main menu screen and clicked through its
        // handler.
        Scenes.s_oMainMenu.m_screen.transform.Find("Training").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(stepUntil(() => StateMachineSingleton<GameplayManager>.Instance != null, 300));
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        Assert.True(stepUntil(() => oManager.m_oIdle.m_bActive && GameplayManager.BallInPlay, 900));

        Assert.IsType<PrototypeMode>(oManager.m_oMode);
        Assert.True(oManager.m_aoTeams[0].isHumanTeam());
        Assert.True(oManager.m_aoTeams[1].isCpuOnlyTeam());
        // Six hundred frames later the match is still in FIRST_HALF, and the period's total time
        // is above 1e9, so the clock never runs out.
        TestWorld.step(600);
        Assert.Equal(MatchState.Period.FIRST_HALF, oManager.m_oMatchState.m_iPeriod);
        Assert.True(oManager.m_oMatchState.m_fPeriodTotalTime > 1e9f);
    }
}
