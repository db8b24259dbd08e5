/*
 * Predicts which team will reach the ball next by stepping along the ball's future path and
 * comparing each team's quickest player, and stores the result in m_oPrediction. update copies
 * that prediction into a ring buffer at a fixed period so getPreviousPrediction can look back in
 * time. It then uses the prediction to send losing markers on the possessing side, covering
 * defenders on the other side, and CPU players who can intercept first. recheckAI only raises
 * flags and stores the hitter; recheckAIStates later acts on them by forcing a new prediction and
 * handing out receive and cover orders. updateStuff recomputes the prediction on a countdown and
 * fires the win and lose possession handlers when the predicted team changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : StateMachineSingleton<AIManager> {

	/// <summary>
	/// Passed to each team's quickest-player search as an extra arrival allowance.
	/// </summary>
	public float m_fPlayerTouchedCompensationTime = 0.3f;
	public int m_iMaxPredictionIterations = 20;
	/// <summary>
	/// Ball time, in seconds, of the first point checked along the trajectory.
	/// </summary>
	public float m_fPredictedPossessionStartingTime = 0.5f;
	/// <summary>
	/// Distance the ball covers between checks, so the time step shrinks as the ball speeds up.
	/// </summary>
	public float m_fPredictedPossessionTimeIncreaseInMeters = 1.5f;
	public PredictionResult m_oPrediction = new PredictionResult();
	[Header("possession prediction")]
	public float m_fPredictionCalculationPeriod;
	/// <summary>
	/// Countdown that updateStuff decrements; each prediction run sets it back to
	/// m_fPredictionCalculationPeriod.
	/// </summary>
	private float m_fPredictionCalculatedTimer = 0f;
	/// <summary>
	/// This player's bit is cleared from its team's prediction mask, and recheckAIStates orders
	/// them to receive and then clears the field.
	/// </summary>
	[HideInInspector] public PlayerEntity m_oThroughReceiver;
	/// <summary>
	/// x is the Yes threshold and y the No threshold on how much later than the ball a player
	/// arrives; both are scaled in getPredictedReachability.
	/// </summary>
	public Vector2 m_vPredictionReachabilityTimeRelativeToBall;
	[Header("play intensity")]
	public float m_fPlayIntensityModifier;
	public float m_fDistanceToEndIntensityMax = 50f;
	/// <summary>
	/// Maps the normalized distance to a field end to a multiplier of m_fDistanceToEndIntensityMax.
	/// </summary>
	public AnimationCurve m_oDistanceToEndNToIntensityN;
	public float m_fQuickStealCoverIntensity = 50f;
	[Header("historic")]
	public int m_iHistoricSamples = 100;
	public float m_fHistoricPeriod = 0.05f;
	int m_iCurrentHistoricSample;
	float m_fLastHistoricSampleTime;
	PredictionResult[] m_aoHistoricPredictions;
	[Header("other stuff")]
	public Transform m_oCustomFormationTarget;
	public Vector2 m_vDistanceTrajectoryRisk;
	public float m_fMaxDistanceToPlayerGoCovering = 8f;
	public float m_fMinimumIntensityToAllowMoreCovers = 50f;
	public float m_fNotBestCoveringPlayerIntensityModifier = -15f;

	[Header("losing markers")]
	public SimpleTimer m_oLosingMarkersOffensiveTimedValue;
	public SimpleTimer m_oLosingMarkersDefensiveTimedValue;
	List<PlayerEntity> m_aoLosingMarkerPlayers = new List<PlayerEntity>(5);

	public float m_fCoverUpdatePeriod = 0.5f;
	[Header("defending cover")]
	public AnimationCurve m_oBallToEndFieldNToPlayersCovering;
	[HideInInspector] public float m_fCoverUpdateTimer = 0.0f;

	//finish time
	[Header("finish time")]
	public float m_fDistanceToEndToFinishTime = 30f;
	public float m_fOkToFinishShotTime = 1f;

	//possession
	ePredictedPossession m_iPreviousPossession;

	public override void  Awake () {
		base.Awake();
		// All slots are filled up front, so lookups never return null even before the buffer has
		// wrapped.
		m_aoHistoricPredictions = new PredictionResult[m_iHistoricSamples];
		for (int i = 0; i < m_iHistoricSamples; i++) { m_aoHistoricPredictions[i] = new PredictionResult(); }
		// Sets the defensive timer's current value to its full configured time.
		m_oLosingMarkersDefensiveTimedValue.m_fTimer = m_oLosingMarkersDefensiveTimedValue.m_fTime;
	}
	/// <summary>
	/// Walks back whole sample periods from the newest slot and wraps below zero: 0.23 s ago with a
	/// 0.05 s period is 4 slots, so from slot 2 it reads slot -2 + 100 = 98.
	/// </summary>
	public PredictionResult getPreviousPrediction(float _fTimeAgo) {
		if (_fTimeAgo < Mathf.Epsilon) { return m_oPrediction; }
		int iIndexDiff = (int)(_fTimeAgo / m_fHistoricPeriod);
		int iIndex = m_iCurrentHistoricSample - iIndexDiff;
		if (iIndex < 0) { iIndex = m_iHistoricSamples + iIndex; }
		return m_aoHistoricPredictions[iIndex]; 
	}
	/// <summary>
	/// Returns false when nobody has touched the ball, when possession is Uncertain, just after a
	/// hit that is travelling toward the hitter's attacking end, or when the predicted owner's team
	/// is near that end. Otherwise it returns true.
	/// </summary>
	public bool isOkToFinishTime() {
		PlayerEntity oLastPlayer = GameUtils.ball.m_oLastPlayerWhoTouchMe;
		if (oLastPlayer == null) { return false; }
		if (m_oPrediction.m_iPossession == ePredictedPossession.Uncertain) { return false; }
		float fBallX = GameUtils.ball.m_vPosXZ.x;
		// With a half-width of 52.5 and the default 30, the right end zone is x > 22.5 and the
		// left end zone is x < -22.5.
		bool bRightEnd = fBallX > SceneSingleton<FieldManager>.Instance.m_vFieldHalfSize.x - m_fDistanceToEndToFinishTime;
		bool bLeftEnd = fBallX < -SceneSingleton<FieldManager>.Instance.m_vFieldHalfSize.x + m_fDistanceToEndToFinishTime;
		// 例如射门但还没到球门并且好像会穿过去
		if ((GameUtils.ball.m_eLastHitType == eHitBall.Shot ||
		     GameUtils.ball.m_eLastHitType == eHitBall.Center ||
		     GameUtils.ball.m_eLastHitType == eHitBall.LobPass ||
		     GameUtils.ball.m_eLastHitType == eHitBall.Through ||
		     GameUtils.ball.m_eLastHitType == eHitBall.Pass) &&
		    GameplayManager.GameTime - GameUtils.ball.m_fHitTime < m_fOkToFinishShotTime &&
		    (oLastPlayer.m_oMyTeam.m_bLeftOrRightSide ? GameUtils.ball.m_vVelocity.x > 0f : GameUtils.ball.m_vVelocity.x < 0f)) {
			return false;
		}
		// 球权是进攻球队，并且球也接近要穿过球门了
		if (GameUtils.belongsTo(m_oPrediction.m_iPossession, oLastPlayer) && (oLastPlayer.m_oMyTeam.m_bLeftOrRightSide ? bRightEnd : bLeftEnd)) { return false; }
		return true;
	}
	public override void update() {
		base.update();
		// historic
		if (StateMachineSingleton<GameplayManager>.Instance.m_fTimer >= m_fLastHistoricSampleTime + m_fHistoricPeriod) {
			m_iCurrentHistoricSample = (m_iCurrentHistoricSample + 1) % (m_iHistoricSamples);
			m_aoHistoricPredictions[m_iCurrentHistoricSample].set(m_oPrediction);
			m_fLastHistoricSampleTime += m_fHistoricPeriod;
		}
		if (!GameplayManager.BallInPlay) { return; }
		// Accumulates only while the ball is in play; updateTeamCover resets it whenever it runs.
		m_fCoverUpdateTimer += Time.deltaTime;
		if (m_oPrediction.m_iPossession != ePredictedPossession.Uncertain) {
			// Team1 maps to team index 0. The owning team gets losing markers, and the other team
			// covers the predicted owner once the period has elapsed.
			if (m_oPrediction.m_iPossession == ePredictedPossession.Team1) {
				updateLosingMarkers(m_oPrediction.m_oPlayer1, StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0]);
				if (m_fCoverUpdateTimer > m_fCoverUpdatePeriod) { updateTeamCover(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1], m_oPrediction.m_oPlayer1); }
			} else {
				updateLosingMarkers(m_oPrediction.m_oPlayer2, StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1]);
				if (m_fCoverUpdateTimer > m_fCoverUpdatePeriod) { updateTeamCover(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0], m_oPrediction.m_oPlayer2); }
			}
		}
		checkQuickReceivingSteal();
	}
	/// <summary>
	/// Each time the offensive timer fires, the nearest eligible teammate of the predicted owner
	/// becomes a losing marker, and only one player per firing. The owner, goalkeepers and players
	/// already marking or receiving are skipped.
	/// </summary>
	void updateLosingMarkers(PlayerEntity _oPredictedPlayer, TeamEntity _oTeam) {
		if (!GameplayManager.BallInPlay) { return; }
		if (m_oLosingMarkersOffensiveTimedValue.updateTimer()) {
			m_aoLosingMarkerPlayers.Clear();
			PlayerEntity[] aoPlayers = _oTeam.getPlayersSortedBy(TeamEntity.Sort.ByDistance, _oPredictedPlayer.m_vPosXZ);
			for (int i = 0; i < aoPlayers.Length; i++) {
				if (aoPlayers[i] == _oPredictedPlayer) { continue; }
				if (aoPlayers[i].m_bGoalkeeper) { continue; }
				if (aoPlayers[i].m_oPlayerLosingMarker.m_oState.isActiveAndEnabled) { continue; }
				if (aoPlayers[i].m_oPlayerReceivingBall.m_oState.isActiveAndEnabled) { continue; }
				// A random ±30 is added to the intensity: at intensity 60 the player is aggressive
				// unless the roll is below -10.
				bool bAggressive = getFieldPlayIntensity(_oPredictedPlayer) + Random.Range(-30f, 30f) > 50f;
				aoPlayers[i].toLosingMarker(bAggressive);
				aoPlayers[i].popDebugText("losing marker offensive " + bAggressive.ToString(), "default");
				return;
			}
			
		}
	}

	public void onMotionFailed () {
		Debug.Log("RECHECK AI on motion failed");
		// Reuses the stored hitter; if it is null, recheckAI marks the recheck as soft.
		recheckAI(m_oShotPlayer);
	}

	/// <summary>
	/// Steps forward in time along the ball's path and records the first team that can reach it
	/// while the other cannot. Two such steps confirm the result; both teams able to reach it
	/// before any such step gives Uncertain. It runs only when forced or while GameplayManager is
	/// idle or in kick-off.
	/// </summary>
	public void updatePredictedPossession(bool _bForcePrediction = false, int iMaskTeam0 = PlayerEntity.MASK_ALL_PLAYERS, int iMaskTeam1 = PlayerEntity.MASK_ALL_PLAYERS) {
		if (!_bForcePrediction && !StateMachineSingleton<GameplayManager>.Instance.isInIdle() && !StateMachineSingleton<GameplayManager>.Instance.isInKickOff()) { return; }
		if (m_oThroughReceiver != null) { 
			if (m_oThroughReceiver.m_oMyTeam.m_iTeamIndex == 0) {
				// The masks hold one bit per player index, so a receiver with index 3 clears bit
				// 8.
				iMaskTeam0 &= ~(1 << m_oThroughReceiver.m_iIndexInTeam);
			} else {
				iMaskTeam1 &= ~(1 << m_oThroughReceiver.m_iIndexInTeam);
			}
		}
		// Resetting here makes forced runs from recheckAIStates also postpone the next periodic
		// run.
		m_fPredictionCalculatedTimer = m_fPredictionCalculationPeriod;
		List<TeamEntity> aoTeams = StateMachineSingleton<GameplayManager>.Instance.m_aoTeams;
		Vector3 vBallPos = Vector3.zero;
		Pair<PlayerEntity, float> oRes;
		Pair<PlayerEntity, float> oRes2;
		float fTime = m_fPredictedPossessionStartingTime;
		m_oPrediction.reset();
		int iNumOneSidedSteps = 0;
		ePredictedReachability iReach1 = ePredictedReachability.No;
		ePredictedReachability iReach2 = ePredictedReachability.No;
		float fTime1 = 0f;
		float fTime2 = 0f;
		PlayerEntity oP1 = null;
		PlayerEntity oP2 = null;
		for (int i = 0; i < m_iMaxPredictionIterations; i++) {
			// fTime is passed by reference, so the ball query may adjust the time that is checked.
			GameUtils.ball.getBallPosAtTime(ref fTime, out vBallPos, 2.5f);
			Vector2 vBallPosXZ = vBallPos.toVector2xz();
			oRes = aoTeams[0].getQuickestPlayerToReach(vBallPosXZ, fTime, m_fPlayerTouchedCompensationTime, iMaskTeam0, 4);
			oP1 = oRes.First;
			fTime1 = oRes.Second;
			// Second minus fTime is how much later than the ball the player arrives; a negative
			// value means the player gets there first.
			iReach1 = getPredictedReachability(oP1, fTime, oRes.Second - fTime, vBallPos);
			// With a single team, iReach2 stays No and oP2 stays null.
			if (aoTeams.Count > 1) {
				oRes2 = aoTeams[1].getQuickestPlayerToReach(vBallPosXZ, fTime, m_fPlayerTouchedCompensationTime, iMaskTeam1, 4);
				oP2 = oRes2.First;
				fTime2 = oRes2.Second;
				iReach2 = getPredictedReachability(oP2, fTime, oRes2.Second - fTime, vBallPos);
			}
			// Once a result is recorded, stop if a side that had been able to reach the ball no
			// longer can further along.
			if (m_oPrediction.m_oPlayer1 != null && ((m_oPrediction.m_iReachability1 == ePredictedReachability.Yes && iReach1 == ePredictedReachability.No) ||
			                                         (m_oPrediction.m_iReachability2 == ePredictedReachability.Yes && iReach2 == ePredictedReachability.No))) {
				break;
			}
			if (iReach1 == ePredictedReachability.Yes && iReach2 == ePredictedReachability.Yes) {
				// An earlier one-sided result is kept over a later contested point.
				if (iNumOneSidedSteps > 0) {
					break;
				} else {
					m_oPrediction.set(ePredictedPossession.Uncertain, fTime, vBallPos, oP1, iReach1, fTime1, oP2, iReach2, fTime2);
					break;
				}
			}
			// Exactly one side reaches it; Maybe on either side records nothing and the loop moves
			// on.
			if ((iReach1 == ePredictedReachability.Yes && iReach2 == ePredictedReachability.No) ||
			    (iReach1 == ePredictedReachability.No && iReach2 == ePredictedReachability.Yes)) {
				ePredictedPossession iPossession;
				if (iReach1 == ePredictedReachability.Yes) { iPossession = ePredictedPossession.Team1; } else { iPossession = ePredictedPossession.Team2; }
				m_oPrediction.set(iPossession, fTime, vBallPos, oP1, iReach1, fTime1, oP2, iReach2, fTime2);
				iNumOneSidedSteps++;
			}
			// Two one-sided steps are enough; they need not be consecutive, because Maybe steps in
			// between do not reset the count.
			if (iNumOneSidedSteps > 1) { break; }
			float fTimeIncrease = 0.3f;
			// The default 1.5 m at a ball speed of 10 m/s gives 0.15 s; a still ball steps by 0.3
			// s.
			if (!GameUtils.ball.m_vVelocity.isZero()) { fTimeIncrease = m_fPredictedPossessionTimeIncreaseInMeters / (GameUtils.ball.m_vVelocity).magnitude; }
			fTime += fTimeIncrease;
		}
		// último recurso, usa seja o quer que for que ele conseguiu até agora
		if (m_oPrediction.m_oPlayer1 == null) {
			m_oPrediction.set(ePredictedPossession.Uncertain, fTime, vBallPos, oP1, iReach1, 3f, oP2, iReach2, 3f);
		}
	}
	public ePredictedReachability getPredictedReachability(PlayerEntity _oPlayer, float _fCurrentCheckTime, float _fRelativeToBallTime, Vector3 _vBallPosition) {
		// Thresholds grow linearly until full size at 2 s. With (0.2, 0.6) at 1 s the factor is
		// 0.5, so below 0.1 gives Yes, above 0.3 gives No, and anything else gives Maybe. At time
		// 0 any early arrival is Yes and any late one is No.
		float fFactor = Mathf.Clamp01(_fCurrentCheckTime * 0.5f);
		if (_fRelativeToBallTime < m_vPredictionReachabilityTimeRelativeToBall.x * fFactor) { return ePredictedReachability.Yes; }
		if (_fRelativeToBallTime > m_vPredictionReachabilityTimeRelativeToBall.y * fFactor) { return ePredictedReachability.No; }
		return ePredictedReachability.Maybe;
	}
	public PlayerEntity getPlayerMoveBall(float _fDistanceToBall, PlayerEntity oDefaultReturn = null) {
		// Team 0 is checked first, so its player wins when both teams return one.
		PlayerEntity oPlayer = StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0].getPlayerMoveBall(2f);
		if (oPlayer == null) { oPlayer = StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1].getPlayerMoveBall(2f); }
		if (oPlayer != null) { return oPlayer; }
		return oDefaultReturn;
	}
	public bool isPlayerAtLeastDisputingBall(PlayerEntity _oPlayer) {
		// True when the player is either side's predicted player and that side is not ruled out.
		return (m_oPrediction.m_iReachability1 != ePredictedReachability.No && _oPlayer == m_oPrediction.m_oPlayer1) ||
			(m_oPrediction.m_iReachability2 != ePredictedReachability.No && _oPlayer == m_oPrediction.m_oPlayer2);
	}
	/// <summary>
	/// Returns the predicted owner, or oDefaultReturn while possession is Uncertain.
	/// </summary>
	public PlayerEntity getExpectedPlayerOwner(PlayerEntity oDefaultReturn = null) {
		if (m_oPrediction.m_iPossession != ePredictedPossession.Uncertain) {
			if (m_oPrediction.m_iPossession == ePredictedPossession.Team1) {
				return m_oPrediction.m_oPlayer1;
			} else {
				return m_oPrediction.m_oPlayer2;
			}
		}
		return oDefaultReturn;
	}
	/// <summary>
	/// Team to other team fires both win and lose; Uncertain to team fires only win; team to
	/// Uncertain fires nothing. The previous value is stored on every call.
	/// </summary>
	public void checkPossessionChange() {
		if (m_iPreviousPossession != m_oPrediction.m_iPossession) {
			if (m_oPrediction.m_iPossession == ePredictedPossession.Team1) {
				if (m_iPreviousPossession == ePredictedPossession.Team2) {
					teamWinsPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0]);
					teamLosesPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1]);
				} else if (m_iPreviousPossession == ePredictedPossession.Uncertain) {
					teamWinsPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0]);
				}
			} else if (m_oPrediction.m_iPossession == ePredictedPossession.Team2) {
				if (m_iPreviousPossession == ePredictedPossession.Team1) {
					teamWinsPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1]);
					teamLosesPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0]);
				} else if (m_iPreviousPossession == ePredictedPossession.Uncertain) {
					teamWinsPossession(StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1]);
				}
			}
		}
		m_iPreviousPossession = m_oPrediction.m_iPossession;
	}

	public void goalkeeperCatchesBall() {
		List<PlayerEntity> aoPlayers = StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers;
		for (int i = 0; i < aoPlayers.Count; i++) {
			if (aoPlayers[i].m_bGoalkeeper == false) {
				// All outfield players return to moving, and the ball then forces the formation at
				// the custom target, reset to the origin.
				aoPlayers[i].toMove(false);
			}
		}
		m_oCustomFormationTarget.position = Vector3.zero;
		GameUtils.ball.m_oForceFormationAtTransform = m_oCustomFormationTarget;
	}
	public void goalkeeperDropsBall() {
		GameUtils.ball.m_oForceFormationAtTransform = null;
	}
	public void teamLosesPossession(TeamEntity _oTeam)  {
		PlayerEntity[] aoPlayers = _oTeam.m_aoPlayers;
		for (int i = 0; i < aoPlayers.Length; i++) {
			// Players that were marking on the possessing side stop as soon as their team loses
			// the ball.
			if (aoPlayers[i].m_oPlayerLosingMarker.m_oState.enabled) {
				aoPlayers[i].toMove(false);
			}
			aoPlayers[i].AIstats.m_oOffsideOffsetAlert.recalculate();
		}
	}
	public void teamWinsPossession(TeamEntity _oTeam)  {
		PlayerEntity[] aoPlayers = _oTeam.m_aoPlayers;
		for (int i = 0; i < aoPlayers.Length; i++) { 
			// Mirror of teamLosesPossession: defenders that were covering go back to moving.
			if (aoPlayers[i].m_oAICover.m_oState.enabled) {
				aoPlayers[i].toMove(false);
			}
			aoPlayers[i].AIstats.m_oOffsideOffsetAlert.recalculate();
		}
	}
	[System.NonSerialized] public PlayerEntity m_oShotPlayer;
	[System.NonSerialized] public bool m_bSoftRecheck = false;
	[System.NonSerialized] public bool m_bMustRecheckAI;
	/// <summary>
	/// A null hitter makes the recheck soft and keeps the previously stored hitter.
	/// </summary>
	public void recheckAI(PlayerEntity oShotPlayer) {
		m_bMustRecheckAI = true;
		m_bSoftRecheck = oShotPlayer == null;
		if (oShotPlayer != null) { m_oShotPlayer = oShotPlayer; }
	}
	public void cancelRecheckAI() {
		m_bMustRecheckAI = false;
		m_oShotPlayer = null;
	}
	/// <summary>
	/// Interrupts automated players and forces a fresh prediction before handing out orders. When
	/// the hitter is itself a side's Yes player, or the hit was Handling, the rival of the hitter's
	/// team covers that team's predicted player. Otherwise the predicted players are sent to
	/// receive and the side that cannot reach the ball covers.
	/// </summary>
	public void recheckAIStates() {
		if (!GameplayManager.BallInPlay) { return; }
		StateMachineSingleton<GameplayManager>.Instance.interruptAutomatedPlayers(m_oShotPlayer, m_bSoftRecheck);
		updatePredictedPossession(true);
		eHitBall iShotPlayerType = eHitBall.None;
		if (m_oShotPlayer != null) { iShotPlayerType = m_oShotPlayer.m_iLastHitType; }
		if (m_oShotPlayer == null ||
		    (iShotPlayerType != eHitBall.Handling && m_oShotPlayer != null &&
		     !(m_oShotPlayer == m_oPrediction.m_oPlayer1 && m_oPrediction.m_iReachability1 == ePredictedReachability.Yes) &&
		     !(m_oShotPlayer == m_oPrediction.m_oPlayer2 && m_oPrediction.m_iReachability2 == ePredictedReachability.Yes)) )
		{
			if (m_oPrediction.m_iReachability1 == ePredictedReachability.Yes && m_oPrediction.m_iReachability2 == ePredictedReachability.No)
			{
				// The reaction delay comes from the receiver's m_vReceiveReaction range.
				m_oPrediction.m_oPlayer1.receive(m_oShotPlayer, m_oPrediction.m_oPlayer1.AIstats.m_vReceiveReaction.range());
				if (m_oPrediction.m_oPlayer2 != null) { 
					 m_oPrediction.m_oPlayer2.popDebugText("cover (crazy hit)", "recheckAIs");
					updateTeamCover(m_oPrediction.m_oPlayer2.m_oMyTeam, m_oPrediction.m_oPlayer1);
				}
			} else if (m_oPrediction.m_iReachability2 == ePredictedReachability.Yes && m_oPrediction.m_iReachability1 == ePredictedReachability.No)
			{
				if (m_oPrediction.m_oPlayer2 != null) {
					m_oPrediction.m_oPlayer2.receive(m_oShotPlayer, m_oPrediction.m_oPlayer2.AIstats.m_vReceiveReaction.range());
				}
				 m_oPrediction.m_oPlayer1.popDebugText("cover (crazy hit)", "recheckAIs");
				updateTeamCover(m_oPrediction.m_oPlayer1.m_oMyTeam, m_oPrediction.m_oPlayer2);
			} else {
				// Both players are sent to a contested ball.
				m_oPrediction.m_oPlayer1.receive(m_oShotPlayer, m_oPrediction.m_oPlayer1.AIstats.m_vReceiveReaction.range());
				if (m_oPrediction.m_oPlayer2 != null) {
					m_oPrediction.m_oPlayer2.receive(m_oShotPlayer, m_oPrediction.m_oPlayer2.AIstats.m_vReceiveReaction.range());
				}
			}
		} else {
			//alguém vai pegar a bola
			if (StateMachineSingleton<GameplayManager>.Instance.m_aoTeams.Count > 1) {
				// Only a team that is not under player control is ordered to cover.
				PlayerEntity oPlayerToDefend1 = m_oShotPlayer.m_oMyTeam.getRivalTeam().getPredictedPlayer();
				if (oPlayerToDefend1 != null) {
					if (oPlayerToDefend1.m_oMyTeam.m_bPlayerControl == false) {
						oPlayerToDefend1.popDebugText("cover (regular hit)", "recheckAIs");
						PlayerEntity oPlayerAttacking1 = m_oShotPlayer.m_oMyTeam.getPredictedPlayer();
						updateTeamCover(oPlayerToDefend1.m_oMyTeam, oPlayerAttacking1);
					}
				}
			}
		}
		m_bMustRecheckAI = false;
		// The through receiver gets its receive order even when the branches above did not pick
		// it.
		if (m_oThroughReceiver != null) { m_oThroughReceiver.receive(m_oShotPlayer, m_oThroughReceiver.AIstats.m_vReceiveReaction.range()); }
		m_oThroughReceiver = null;
	}
	/// <summary>
	/// Returns 40 plus the curve value times the maximum: a curve value of 0.5 with the default 50
	/// gives 65. The distance measured is to the opposite end when attacking and to the team's own
	/// end otherwise.
	/// </summary>
	public float getFieldPlayIntensity(PlayerEntity _oPlayer, float _fPredictionMultiplier = 0f) {
		float fResult = 40f;
		float fDistanceToEnd;
		if (_oPlayer.m_oMyTeam.isAttacking(0f)) {
			fDistanceToEnd = SceneSingleton<FieldManager>.Instance.getDistanceToOppositeEndNormalized(_oPlayer);
		} else {
			fDistanceToEnd = SceneSingleton<FieldManager>.Instance.getDistanceToOwnEndNormalized(_oPlayer);
		}
		fResult += m_oDistanceToEndNToIntensityN.Evaluate(fDistanceToEnd) * m_fDistanceToEndIntensityMax;
		return fResult;
	}
	public float getMatchAndResultPlayIntensity(PlayerEntity _oPlayer) {
		return 0f;
	}
	public float getBallPredictionPlayIntensity(PlayerEntity _oPlayer, float _fTime = 1f) {
		return 0f;
	}
	/// <summary>
	/// Because updatePredictedPossession returns before resetting the timer outside idle and
	/// kick-off, the countdown stays negative and the check repeats on every call until it can run.
	/// </summary>
	public void updateStuff() {
		m_fPredictionCalculatedTimer -= Time.deltaTime;
		if (m_fPredictionCalculatedTimer < 0f) {
			updatePredictedPossession();
			checkPossessionChange();
		}
	}
	public float findOpponentInDirectionRisk(PlayerEntity _oPlayer, Vector2 _vDirection, float _fDistance) {
		float fDistToOpponent = GameUtils.distanceToOpponentInTrajectoryCheap(_oPlayer, _vDirection, _fDistance);
		// Progress of the opponent distance between the x and y bounds, clamped and scaled to
		// 0–100.
		return UnityUtils.getPercentageProgressClamp01(m_vDistanceTrajectoryRisk.x, m_vDistanceTrajectoryRisk.y, fDistToOpponent) * 100f;
	}
	public void resetPlayersMoveBall(PlayerEntity _oExcept = null) {
		List<PlayerEntity> aoPlayers = StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers;
		for (int i = 0; i < aoPlayers.Count; i++) {
			// Every player driving the ball stops, except _oExcept.
			if (aoPlayers[i].m_oPlayerMoveBall.m_oState.enabled && aoPlayers[i] != _oExcept) { aoPlayers[i].toMove(false); }
		}
	}
	public void allPlayersToGameStopped() {
		for (int i = 0; i < StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers.Count; i++) {
			StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers[i].toGameStopped(false);
		}
	}
	/// <summary>
	/// Samples iChecks directions spread evenly across _fAngle around _vDirection. Each one is
	/// scored by the squared distance from a segment of _fForwardDistance to the rival players, and
	/// the best-scoring direction wins. With 90° and 10 checks the directions run from -45° in 10°
	/// steps.
	/// </summary>
	public Vector2 getFreeestDirection(PlayerEntity _oPlayer, Vector2 _vDirection, float _fAngle, float _fForwardDistance = 10f, float _fMaxBestDistance = 5f, int iChecks = 10) {
		PlayerEntity[] aoPlayers = _oPlayer.m_oMyTeam.getRivalTeam().m_aoPlayers;
		Vector2 vPlayerPos = _oPlayer.m_vPosXZ;
		float fAngleStart = -_fAngle * 0.5f;
		float fAngleInc = _fAngle / (iChecks - 1);
		Vector2 vMostFreeDirection = _vDirection;
		float fResultDistance = 0f;
		int iDirectionIndex = 0;
		float fSmallestAngle = float.MaxValue;
		for (int i = 0; i < iChecks; i++) {
			float fAngle = fAngleStart + fAngleInc * i;
			vMostFreeDirection = _vDirection.rotateClockwise(fAngle);
			float fTryDistance = GameUtils.getSqrDistanceFromSegmentToPlayer(vPlayerPos, vPlayerPos + vMostFreeDirection * _fForwardDistance, aoPlayers);
			if (fTryDistance > fResultDistance) {
				fResultDistance = fTryDistance;
				fSmallestAngle = _vDirection.angleDifference(vMostFreeDirection);
				iDirectionIndex = i;
			} else if (fTryDistance.difference(fResultDistance) < 0.1f) {
				float fAngleDiff = _vDirection.angleDifference(vMostFreeDirection);
				if (fAngleDiff < fSmallestAngle) {
					fSmallestAngle = fAngleDiff;
					fResultDistance = fTryDistance;
					iDirectionIndex = i;
				}
			}
		}
		// Rebuilt from the winning index, since vMostFreeDirection holds the last sampled
		// direction by now.
		return _vDirection.rotateClockwise(fAngleStart + fAngleInc * iDirectionIndex);
	}

	/// <summary>
	/// For each CPU-only team, a predicted player still following the formation is sent to receive
	/// if it arrives sooner than the rival's predicted player.
	/// </summary>
	private void checkQuickReceivingSteal() {
		if (StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0].isCpuOnlyTeam()) {
			if (m_oPrediction.m_oPlayer1.m_oPlayerFollowFormation.m_oState.isActiveAndEnabled) {
				if (m_oPrediction.m_fTime1 < m_oPrediction.m_fTime2) {
					m_oPrediction.m_oPlayer1.receive(null);
				}
			}
		}
		if (StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1].isCpuOnlyTeam()) {
			if (m_oPrediction.m_oPlayer2.m_oPlayerFollowFormation.m_oState.isActiveAndEnabled) {
				if (m_oPrediction.m_fTime2 < m_oPrediction.m_fTime1) {
					m_oPrediction.m_oPlayer2.receive(null);
				}
			}
		}
	}

	//cover
	List<PlayerEntity> aoPlayersCovering = new List<PlayerEntity>();

	/// <summary>
	/// Sorts defenders by distance to a spot ahead of the attacker and lets the nearest ones cover,
	/// up to a count taken from the ball's position. Defenders past that count stop covering.
	/// </summary>
	public void updateTeamCover(TeamEntity _oDefendingTeam, PlayerEntity _oToCover) {
		if (_oToCover == null) { return; }
		if (!GameplayManager.BallInPlay) { return; }
		m_fCoverUpdateTimer = 0f;
		// The attacker's position 0.3 s ahead plus 4 m toward the goal they attack: a velocity of
		// (2, 0) shifts it by 0.6 m before the goal offset.
		Vector2 vToCoverPos = _oToCover.m_vPosXZ + _oToCover.m_vVelocity * 0.3f + GameUtils.getRivalGoalDirection(_oToCover) * 4f;
		PlayerEntity[] aoPlayersSortedByDistance = _oDefendingTeam.getPlayersSortedBy(TeamEntity.Sort.ByDistance, vToCoverPos);
		PlayerEntity[] aoDefendingPlayers = _oDefendingTeam.m_aoPlayers;

		// limita a quantidade de jogadores que podem na posição
		aoPlayersCovering.Clear();
		for (int i = 0; i < aoDefendingPlayers.Length; i++) {
			if (aoDefendingPlayers[i].m_oAICover.m_oState.isActiveAndEnabled) {
				aoPlayersCovering.Add(aoDefendingPlayers[i]);
			}
		}

		float fBallDistanceToEndNormalized = GameUtils.getDistanceToEndFieldNormalized(GameUtils.ball, _oDefendingTeam);

		// A curve value of 2.7 gives two covering defenders.
		int iCoveringPlayers = Mathf.FloorToInt(m_oBallToEndFieldNToPlayersCovering.Evaluate(fBallDistanceToEndNormalized));
		for (int i = 0; i < _oDefendingTeam.m_aoPlayers.Length; i++) {
			if (i < iCoveringPlayers) {
				if (!aoPlayersCovering.Contains(aoPlayersSortedByDistance[i]) && !aoPlayersSortedByDistance[i].m_oPlayerReceivingBall.m_oState.isActiveAndEnabled) {
					// The nearest defender always qualifies and is flagged as the main cover; the
					// others need to be at least m_fMaxDistanceToPlayerGoCovering away from the
					// spot.
					if (i == 0 || GameUtils.distance(aoPlayersSortedByDistance[i], vToCoverPos) >= m_fMaxDistanceToPlayerGoCovering) {
						aoPlayersSortedByDistance[i].cover(_oToCover, (m_oShotPlayer != null ? m_oShotPlayer.m_iLastHitType : eHitBall.None), null, i == 0);
					}
				}
			} else {
				// Beyond the allowed count, defenders that are covering are released back to
				// moving.
				if (aoPlayersSortedByDistance[i].m_oAICover.m_oState.isActiveAndEnabled) {
					aoPlayersSortedByDistance[i].toMove(false);
				}
			}
		}
	}
}
