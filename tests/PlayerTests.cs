using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

// Players, ball and AI in a stadium from the host's builder.
public class PlayerTests
{
    // A quick match until the ball is in play; team 0 on pad 0 when _bHuman.
    static GameplayManager startMatch(bool _bHuman)
    {
        TestWorld.boot();
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings(true);
        var aoTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeams();
        oSettings.m_oSoccerTeam0 = aoTeams[0];
        oSettings.m_oSoccerTeam1 = aoTeams[1];
        oSettings.m_aoPlayerInputsForTeam0 = _bHuman ? new[] { new SoccerMatchSettings.PlayerInput { m_iInputId = 0 } } : new SoccerMatchSettings.PlayerInput[0];
        oSettings.m_aoPlayerInputsForTeam1 = new SoccerMatchSettings.PlayerInput[0];
        GameplayManager.startWithSettings(oSettings);
        for (int i = 0; i < 1200 && (GameplayManager.Instance == null || !GameplayManager.BallInPlay); i++)
            TestWorld.step();
        Assert.True(GameplayManager.BallInPlay);
        return GameplayManager.Instance;
    }

    static Player pad()
    {
        return ReInput.players.GetPlayer(0);
    }

    // _oPlayer gets the ball at his feet, at _vPosition, facing _vForward.
    static void giveBall(PlayerEntity _oPlayer, Vector3 _vPosition, Vector3 _vForward)
    {
        BallEntity oBall = GameUtils.ball;
        oBall.m_bExternalUpdate = false;
        oBall.stop();
        _oPlayer.transform.position = _vPosition;
        _oPlayer.stop();
        _oPlayer.SetWantedForward(_vForward, true);
        _oPlayer.m_oVisual.forward = _vForward;
        oBall.transform.position = _vPosition + _vForward * 0.6f + Vector3.up * 0.13f;
        _oPlayer.toMoveBall();
        TestWorld.step(2);
    }

    static string stateOf(PlayerEntity _oPlayer)
    {
        State oState = _oPlayer.m_oActions.getActiveChildState();
        return oState == null ? "" : oState.name;
    }

    [Fact]
    public void HumanRunsWithTheStickAndSprints()
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oPlayer = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        GameUtils.ball.stop();
        GameUtils.ball.transform.position = new Vector3(0, 0.13f, 30);
        oPlayer.transform.position = new Vector3(-20, 0, -10);
        // The receive of the kick-off pass, due after a reaction time, no longer applies; the rivals leave the ball.
        oPlayer.clearPendingTransitions();
        oManager.m_bDoReceives = false;
        oPlayer.toMove(true);

        pad().SetAxis("left horizontal", 1.0f);
        TestWorld.step(60);
        Vector3 vStart = oPlayer.transform.position;
        TestWorld.step(60);
        float fRun = (oPlayer.transform.position - vStart).magnitude / (60 * Program.FRAME_TIME);
        pad().SetButton("sprint", true);
        TestWorld.step(60);
        vStart = oPlayer.transform.position;
        TestWorld.step(60);
        float fSprint = (oPlayer.transform.position - vStart).magnitude / (60 * Program.FRAME_TIME);
        pad().SetAxis("left horizontal", 0.0f);
        pad().SetButton("sprint", false);
        TestWorld.step(60);

        Assert.Equal("move", stateOf(oPlayer));
        Assert.InRange(fRun, oPlayer.stats.MAXSPEED * 0.9f, oPlayer.stats.MAXSPEED * 1.05f);
        Assert.InRange(fSprint, oPlayer.stats.SPRINT_MAXSPEED * 0.9f, oPlayer.stats.SPRINT_MAXSPEED * 1.05f);
        Assert.True(oPlayer.m_vVelocity.magnitude < 0.5f);
    }

    static void key(KeyCode _iKey, bool _bPressed)
    {
        ReInput.controllers.Keyboard.SetKey(_iKey, _bPressed);
    }

    // The outfield players but _aoKept far from the play.
    static void clearPlayers(GameplayManager _oManager, params PlayerEntity[] _aoKept)
    {
        foreach (PlayerEntity oOther in _oManager.m_aoPlayers)
            if (!oOther.m_bGoalkeeper && !_aoKept.Contains(oOther))
                oOther.transform.position = new Vector3(oOther.transform.position.x, 0, -30);
    }

    // A human with the ball holds a kick key and lets go: the kick goes off with the charge of the hold. A pass's
    // receiver takes the control and keeps it after his first touch.
    [Theory]
    [InlineData(KeyCode.J, eHitBall.Pass, 0.0f, 1.5f)]
    [InlineData(KeyCode.L, eHitBall.LobPass, 4.0f, 30.0f)]
    [InlineData(KeyCode.K, eHitBall.Shot, 0.0f, 5.0f)]
    public void HumanChargedKickFlies(KeyCode _iKey, eHitBall _iKick, float _fMinHeight, float _fMaxHeight)
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oPlayer = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        Vector3 vAttack = oPlayer.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        giveBall(oPlayer, vAttack * 20.0f + Vector3.forward * 20.0f, vAttack);
        Assert.Equal("moveBall", stateOf(oPlayer));
        // For the pass, a team-mate waits 10 m ahead, nobody else near.
        PlayerEntity oMate = oManager.m_aoTeams[0].m_aoPlayers.First(p => p != oPlayer && !p.m_bGoalkeeper);
        if (_iKick == eHitBall.Pass)
            clearPlayers(oManager, oPlayer, oMate);

        key(_iKey, true);
        for (int i = 0; i < 30; i++)
        {
            if (_iKick == eHitBall.Pass)
            {
                oMate.transform.position = oPlayer.transform.position + vAttack * 10.0f;
                oMate.stop();
            }
            TestWorld.step();
        }
        key(_iKey, false);
        // Measured from the kick until another player touches the ball.
        float fMaxHeight = 0.0f, fMaxSpeed = 0.0f;
        Vector3 vVelocity = Vector3.zero;
        eHitBall iHit = eHitBall.None;
        PlayerEntity oReceiver = null;
        for (int i = 0; i < 60; i++)
        {
            TestWorld.step();
            BallEntity oBall = GameUtils.ball;
            if (oBall.m_oLastPlayerWhoTouchMe != oPlayer || iHit == eHitBall.None && oBall.m_vVelocity.isZero())
            {
                if (iHit != eHitBall.None)
                    break;
                continue;
            }
            if (iHit == eHitBall.None)
            {
                iHit = oBall.m_eLastHitType;
                vVelocity = oBall.m_vVelocity;
                oReceiver = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
            }
            fMaxHeight = Mathf.Max(fMaxHeight, oBall.transform.position.y);
            fMaxSpeed = Mathf.Max(fMaxSpeed, oBall.m_vVelocity.magnitude);
        }

        Assert.Equal(_iKick, iHit);
        Assert.InRange(oPlayer.m_fChargeValue, 0.4f, 0.6f);
        Assert.InRange(fMaxHeight, _fMinHeight, _fMaxHeight);
        Assert.True(Vector3.Dot(vVelocity, vAttack) > 0.0f);
        Assert.True(fMaxSpeed > 10.0f);
        if (_iKick != eHitBall.Pass)
            return;

        Assert.NotEqual(oPlayer, oReceiver);
        for (int i = 0; i < 120 && GameUtils.ball.m_oPlayerOwner != oReceiver; i++)
            TestWorld.step();
        TestWorld.step(60);
        Assert.True(oReceiver.isHuman() && oPlayer.isCpuControlled());
        Assert.Equal(oReceiver, GameUtils.ball.m_oPlayerOwner);
    }

    // A kick motion set to recheck the AI after its contact rechecks it, with the kicker, once its contact window closes.
    [Fact]
    public void AKickSetToRecheckTheAIAfterItsContactRechecksIt()
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oPlayer = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        Vector3 vAttack = oPlayer.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        giveBall(oPlayer, vAttack * 20.0f + Vector3.forward * 20.0f, vAttack);
        key(KeyCode.K, true);
        TestWorld.step(30);
        key(KeyCode.K, false);
        PlayerMotion oMotion = null;
        for (int i = 0; i < 30 && oMotion == null; i++)
        {
            TestWorld.step();
            if (oPlayer.m_oUsedMotion != null && !oPlayer.m_oUsedMotion.m_bMotionDone)
                oMotion = oPlayer.m_oUsedMotion;
        }
        Assert.NotNull(oMotion);
        oMotion.m_bRecheckAIAfterContact = true;
        for (int i = 0; i < 60 && !oMotion.m_bMotionDone; i++)
            TestWorld.step();
        Assert.Equal(oPlayer, GameUtils.ball.m_oLastPlayerWhoTouchMe);
        AIManager oAI = StateMachineSingleton<AIManager>.Instance;
        oAI.m_oShotPlayer = null;

        TestWorld.step(15);
        Assert.Equal(oPlayer, oAI.m_oShotPlayer);
        Assert.False(oMotion.m_bRecheckAIAfterContact);
    }

    // A CPU player volleys a ball in the air: the motion chosen, and the same motion rechecked, meets the ball at the
    // height it has at the hit.
    [Fact]
    public void AVolleyMeetsTheBallAtItsHeight()
    {
        GameplayManager oManager = startMatch(false);
        PlayerEntity oPlayer = oManager.m_aoTeams[0].m_aoPlayers[9], oKicker = oManager.m_aoTeams[1].m_aoPlayers[9];
        Vector3 vAttack = oPlayer.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        Vector3 vPosition = vAttack * 20.0f + Vector3.forward * 20.0f;
        // Out of the kick-off's kick he may still be in.
        oPlayer.changeState(oPlayer.m_oGameStopped);
        oPlayer.transform.position = vPosition;
        oPlayer.stop();
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        oBall.stop();
        oBall.transform.position = vPosition + vAttack * 1.2f + Vector3.up * 0.5f;
        oKicker.SetLastKick(eHitBall.Pass);
        GameUtils.shot(oBall, oKicker, Vector3.up * 3.0f, Vector3.zero);

        Assert.True(oPlayer.checkPlayerMotionsHit(eHitBall.Shot));
        PlayerMotion oMotion = oPlayer.m_oUsedMotion;
        Assert.Equal("volley", oMotion.name);
        for (int i = 0; i < 2; i++)
        {
            float fBallHeight = oBall.getRealBallPosAtTime(oMotion.m_fRealHitTime - GameplayManager.GameTime).y;
            Assert.InRange(fBallHeight, 0.6f, 1.6f);
            Assert.InRange(oPlayer.transform.position.y + oMotion.GetCurrentOffset().y - fBallHeight, -0.15f, 0.15f);
            oPlayer.RecheckHitMotion(oMotion);
        }
    }

    // A human's lob or shot from the ball he carries leaves him, flies, comes down and slows on the ground until it
    // stops.
    [Theory]
    [InlineData(KeyCode.L, 2.0f)]
    [InlineData(KeyCode.K, 0.0f)]
    public void KickedBallBouncesRollsAndStops(KeyCode _iKey, float _fMinHeight)
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oPlayer = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        BallEntity oBall = GameUtils.ball;
        Vector3 vAttack = oPlayer.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        // Nobody in its way, nor going for it.
        oManager.m_bDoReceives = false;
        foreach (PlayerEntity oOther in oManager.m_aoPlayers)
        {
            if (oOther == oPlayer)
                continue;
            oOther.changeState(oOther.m_oGameStopped);
            oOther.transform.position = new Vector3(oOther.transform.position.x, 0, -30);
        }
        giveBall(oPlayer, -vAttack * 15.0f + Vector3.forward * 25.0f, vAttack);
        Vector3 vStart = oBall.transform.position;

        key(_iKey, true);
        TestWorld.step(30);
        key(_iKey, false);
        float fMaxHeight = 0.0f;
        bool bRolled = false;
        for (int i = 0; i < 60 * 12 && (i < 60 || !oBall.m_vVelocity.isZero()); i++)
        {
            TestWorld.step();
            fMaxHeight = Mathf.Max(fMaxHeight, oBall.transform.position.y);
            bRolled |= oBall.transform.position.y < oBall.m_fRadius + 0.05f && oBall.m_vVelocity.magnitude > 1.0f;
        }
        Assert.Equal(oPlayer, oBall.m_oLastPlayerWhoTouchMe);
        Assert.True(fMaxHeight > _fMinHeight && bRolled);
        Assert.True(oBall.m_vVelocity.isZero());
        Assert.InRange(oBall.transform.position.y, 0.0f, 0.3f);
        Assert.True(Vector3.Dot(oBall.transform.position - vStart, vAttack) > 15.0f);
    }

    // A human's throw-in left untouched is thrown for him once the human wait time is over.
    [Fact]
    public void IdleHumansThrowInIsMadeAfterTheWaitTime()
    {
        GameplayManager oManager = startMatch(true);
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        oBall.stop();
        oBall.transform.position = new Vector3(10.0f, 0.11f, 35.0f);
        oBall.m_oLastPlayerWhoTouchMe = oManager.m_aoTeams[1].m_aoPlayers[9];
        TestWorld.step(5);
        Assert.Equal("throwIn", stateOf(oBall.m_oLastPlayerWhoTouchMe));
        Assert.True(oBall.m_oLastPlayerWhoTouchMe.isHuman());

        float fWait = oManager.m_oUpdateThrowIn.m_fWaitTimeHumanTeam;
        TestWorld.step((int)(fWait * 60) - 30);
        Assert.True(oBall.m_bInHands);
        TestWorld.step(60);
        Assert.False(oBall.m_bInHands);
        for (int i = 0; i < 120 && !GameplayManager.BallInPlay; i++)
            TestWorld.step();
        Assert.True(GameplayManager.BallInPlay);
    }

    // After a kick, the player of each team predicted to reach the loose ball first goes for it;
    // the others keep to their formation or mark.
    [Fact]
    public void PredictedQuickestCpuPlayerGoesForTheBall()
    {
        GameplayManager oManager = startMatch(false);
        PlayerEntity oKicker = oManager.m_aoTeams[0].m_aoPlayers[6];
        GameUtils.ball.stop();
        GameUtils.ball.transform.position = new Vector3(0, 0.2f, 0);
        oKicker.SetLastKick(eHitBall.Pass);
        GameUtils.shot(GameUtils.ball, oKicker, new Vector3(0, 0, 12), Vector3.zero);
        TestWorld.step(30);

        PredictionResult oPrediction = StateMachineSingleton<AIManager>.Instance.m_oPrediction;
        PlayerEntity oReceiver = oPrediction.m_iPossession == ePredictedPossession.Team2 ? oPrediction.m_oPlayer2 : oPrediction.m_oPlayer1;
        Assert.NotNull(oReceiver);
        string sState = stateOf(oReceiver);
        Assert.True(sState == "receiving" || sState == "motionsControl" || sState == "moveBall", sState);
        string[] asOthers = oManager.m_aoPlayers.Where(p => !p.m_bGoalkeeper && p != oPrediction.m_oPlayer1 && p != oPrediction.m_oPlayer2).Select(stateOf).ToArray();
        Assert.DoesNotContain("receiving", asOthers);
        Assert.True(asOthers.Count(s => s == "followFormation") > asOthers.Length / 2);
    }

    // A still loose ball a covering CPU player is predicted to reach before a rival near it: he goes for it even while
    // covering (the match stalls otherwise).
    [Fact]
    public void PredictedQuickestGoesForALooseBallEvenWhenCovering()
    {
        GameplayManager oManager = startMatch(false);
        PlayerEntity oCoverer = oManager.m_aoTeams[1].m_aoPlayers[9], oRival = oManager.m_aoTeams[0].m_aoPlayers[4];
        Vector3 vRival = new Vector3(5, 0, 3);
        Vector3 vOwnGoal = (oCoverer.m_oMyTeam.getGoalPosition() - vRival).toYAt(0).normalized;
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        oBall.stop();
        oBall.transform.position = vRival + vOwnGoal * 2.0f + Vector3.Cross(vOwnGoal, Vector3.up) * 1.6f + Vector3.up * 0.11f;
        oCoverer.transform.position = vRival + vOwnGoal * 2.0f;
        oCoverer.stop();
        oCoverer.m_oAICover.setup(oRival, 0.0f, true);
        for (int i = 0; i < 180 && oBall.m_oPlayerOwner == null; i++)
        {
            oRival.transform.position = vRival;
            oRival.stop();
            TestWorld.step();
            if (i == 1)
                Assert.Equal("cover", stateOf(oCoverer));
        }
        Assert.Equal(oCoverer, oBall.m_oPlayerOwner);
    }

    [Fact]
    public void CpuTeamScoresAgainstAnEmptyGoal()
    {
        GameplayManager oManager = startMatch(false);
        TeamEntity oTeam = oManager.m_aoTeams[0];
        PlayerEntity oKeeper = oTeam.getRivalTeam().m_aoPlayers[0];
        Vector3 vAttack = oTeam.getAttackDirection().toYAt(0).normalized;
        giveBall(oTeam.m_aoPlayers[9], vAttack * 35.0f + Vector3.forward * 5.0f, vAttack);
        for (int i = 0; i < 60 * 10 && oTeam.m_iScore == 0; i++)
        {
            oKeeper.transform.position = new Vector3(0, 0, -60);
            TestWorld.step();
        }
        Assert.Equal(1, oTeam.m_iScore);
    }

    // A shot at the keeper: he catches one at him and dives to parry one wide of him; a caught ball is
    // kicked out after he has held it.
    [Theory]
    [InlineData(0.0f, 18.0f, true)]
    [InlineData(2.5f, 20.0f, false)]
    public void GoalkeeperStopsAShotAtHim(float _fSide, float _fSpeed, bool _bCatch)
    {
        GameplayManager oManager = startMatch(false);
        PlayerEntity oKeeper = oManager.m_aoTeams[1].m_aoPlayers[0];
        PlayerEntity oShooter = oManager.m_aoTeams[0].m_aoPlayers[9];
        Vector3 vKeeper = oKeeper.transform.position;
        Vector3 vFrom = vKeeper - oManager.m_aoTeams[1].getAttackDirection().toYAt(0).normalized * -16.0f;
        Vector3 vTarget = vKeeper + Vector3.forward * _fSide + Vector3.up * 1.0f;
        oShooter.transform.position = vFrom + Vector3.forward * 3.0f;
        GameUtils.ball.stop();
        GameUtils.ball.transform.position = vFrom + Vector3.up * 0.5f;
        oShooter.SetLastKick(eHitBall.Shot);
        GameUtils.shot(GameUtils.ball, oShooter, (vTarget - GameUtils.ball.transform.position).normalized * _fSpeed, Vector3.zero);

        bool bCaught = false;
        for (int i = 0; i < 90 && GameUtils.ball.m_oLastPlayerWhoTouchMe != oKeeper; i++)
        {
            TestWorld.step();
            bCaught |= GameUtils.ball.m_bInHands;
        }
        Assert.Equal(oKeeper, GameUtils.ball.m_oLastPlayerWhoTouchMe);
        Assert.Equal(_bCatch, GameUtils.ball.m_bInHands);
        if (!_bCatch)
            return;

        TestWorld.step(60 * 3);
        Assert.False(GameUtils.ball.m_bInHands);
        Assert.Equal(oKeeper, GameUtils.ball.m_oLastPlayerWhoTouchMe);
        Assert.True(Vector3.Dot(GameUtils.ball.m_vVelocity, oManager.m_aoTeams[1].getAttackDirection()) > 0.0f);
    }

    // A still loose ball nearer an idle human than a CPU rival in formation: the human does not go for it, so the rival
    // takes it.
    [Fact]
    public void LooseBallAnIdleHumanLeavesIsTakenByTheRival()
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oHuman = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        PlayerEntity oRival = oManager.m_aoTeams[1].m_aoPlayers[9];
        Vector3 vBall = new Vector3(0, 0.11f, 15);
        clearPlayers(oManager, oHuman, oRival);
        BallEntity oBall = GameUtils.ball;
        oBall.releaseBall();
        oBall.stop();
        oBall.transform.position = vBall;
        oHuman.transform.position = vBall.toYAt(0) + Vector3.forward * 2.0f;
        oHuman.stop();
        oHuman.clearPendingTransitions();
        oHuman.toMove(true);
        Vector3 vRival = vBall.toYAt(0) + Vector3.back * 4.0f;
        oRival.clearPendingTransitions();
        oRival.toFollowFormation();
        for (int i = 0; i < 60 * 5 && oBall.m_oPlayerOwner == null; i++)
        {
            if (stateOf(oRival) == "followFormation")
            {
                oRival.transform.position = vRival;
                oRival.stop();
            }
            TestWorld.step();
        }
        Assert.Equal(oRival, oBall.m_oPlayerOwner);
    }

    // A human standing with the ball deep in his own half, a CPU rival 2.5 m goal-side of him, in formation or marking
    // a team-mate of his, none of the others near (the ball is contested, so no cover is given out).
    // The rival presses him and takes it. With every rival far off (the ball is his side's), the first coverer comes
    // the whole way, closes within tackle reach and takes it.
    [Theory]
    [InlineData("formation")]
    [InlineData("marking")]
    [InlineData("far")]
    public void IdleCarrierIsPressedByTheNearestRival(string _sRival)
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oCarrier = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        PlayerEntity oMate = oManager.m_aoTeams[0].m_aoPlayers.Last(p => p.isCpuControlled());
        PlayerEntity oRival = oManager.m_aoTeams[1].m_aoPlayers[9];
        Vector3 vForward = oCarrier.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        Vector3 vCarrier = new Vector3(0, 0, -4) - vForward * 48.5f;
        Vector3 vRival = vCarrier + vForward * 2.5f;
        if (_sRival != "far")
        {
            clearPlayers(oManager, oCarrier, oRival);
            oRival.transform.position = vRival;
        }
        giveBall(oCarrier, vCarrier, vForward);
        oRival.clearPendingTransitions();
        oRival.toFollowFormation();
        if (_sRival == "marking")
        {
            oMate.transform.position = vRival + vForward * 3.0f;
            oRival.cover(oMate, eHitBall.None, null, true);
        }
        for (int i = 0; i < 60 * 20 && GameUtils.ball.m_oLastPlayerWhoTouchMe == oCarrier; i++)
        {
            // He stands there while he keeps his formation or marks the team-mate.
            if (_sRival != "far" && (stateOf(oRival) == "followFormation" || oRival.m_oAICover.m_oOpponent == oMate))
            {
                oRival.transform.position = vRival;
                oRival.stop();
                // Facing the team-mate behind him, away from the ball.
                if (_sRival == "marking")
                    oRival.m_oVisual.forward = vForward;
            }
            TestWorld.step();
        }
        Assert.Equal(oManager.m_aoTeams[1], GameUtils.ball.m_oLastPlayerWhoTouchMe.m_oMyTeam);
    }

    // A human's tackle (J) from the front takes the ball and floors the carrier; his slide (I) from behind a running
    // carrier is a foul, and the rivals get a free kick.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TackleTakesTheBallOrFoulsFromBehind(bool _bFromBehind)
    {
        GameplayManager oManager = startMatch(true);
        PlayerEntity oCarrier = oManager.m_aoTeams[1].m_aoPlayers[7];
        PlayerEntity oTackler = oManager.m_aoTeams[0].m_aoPlayers.First(p => p.isHuman());
        Vector3 vForward = oCarrier.m_oMyTeam.getAttackDirection().toYAt(0).normalized;
        giveBall(oCarrier, new Vector3(0, 0, 15), vForward);
        TestWorld.step(30);
        Assert.Equal("moveBall", stateOf(oCarrier));
        Assert.True(oCarrier.m_vVelocity.magnitude > 3.0f);
        Vector3 vCarrierForward = oCarrier.GetForward().toYAt(0).normalized;
        oTackler.clearPendingTransitions();
        oTackler.toMove(true);
        oTackler.transform.position = oCarrier.transform.position + vCarrierForward * (_bFromBehind ? -1.5f : 1.6f);
        KeyCode iKey = _bFromBehind ? KeyCode.I : KeyCode.J;
        key(iKey, true);
        TestWorld.step(20);
        key(iKey, false);

        if (_bFromBehind)
        {
            Assert.Equal(oManager.m_oFreeKick, oManager.getActiveChildState());
            Assert.False(GameplayManager.BallInPlay);
            return;
        }
        Assert.Equal(oTackler, GameUtils.ball.m_oPlayerOwner);
        Assert.Equal(eHitBall.Tackle, oTackler.m_iLastHitType);
        Assert.Equal("tackleFall", stateOf(oCarrier));
    }
}
