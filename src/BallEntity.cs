/*
 * Moves a ball along a trajectory given by ParabolaUtils.updateTime, evaluated at the time since
 * the last hit. Once the ball rolls, it switches to per-step deceleration, and sphere casts
 * resolve contacts with ground, wood and net. executeShot records who hit the ball, then runs
 * updateStep repeatedly in prediction mode to fill m_avPoints with one position per PERIOD, and
 * afterwards restores the saved state. The query methods turn elapsed time into an index into that
 * array by dividing by PERIOD. Every bounce calls resetHit, so later steps re-evaluate the
 * parabola from the contact point. While a player holds the ball, it is parented to that player's
 * anchor and the simulation is suspended.
 */
using System;
using UnityEngine;

public class BallEntity : GameEntity
{
	/// <summary>
	/// Name of the event that executeShot triggers through EventManager when the hit type is a
	/// shot, through ball, pass, lob pass, center or tackle.
	/// </summary>
	public static string kShotEvent = "shotEvent";
	[NonSerialized]
	public float PERIOD;
	/// <summary>
	/// Size of the prediction buffer. If the ball has not stopped after the remaining 999 steps,
	/// executeShot logs that the prediction is incomplete.
	/// </summary>
	private const int TRAJECTORY_POINT = 1000;
	[NonSerialized]
	public UnityEngine.Vector3[] m_avPoints = new UnityEngine.Vector3[TRAJECTORY_POINT];
	[NonSerialized]
	public UnityEngine.Vector3 m_vVelocity;
	[NonSerialized]
	public float m_fHitTime = -1f;
	/// <summary>
	/// Start of the current parabola segment. resetHit replaces it after every bounce, so later
	/// positions are evaluated from the contact rather than from the original kick.
	/// </summary>
	private UnityEngine.Vector3 m_vHitInitialPosition;
	private UnityEngine.Vector3 m_vHitInitialVelocity;
	[NonSerialized]
	public bool m_bRecheckAIsAfterShot = true;
	public UnityEngine.AnimationCurve m_oVelocityToNormalizedRollingDecelerationMultiplier;
	public float m_fFriction;
	public float m_fMass;
	public UnityEngine.Vector2 m_vBodyCollisionRestitution;
	/// <summary>
	/// Friction divided by mass, computed once in Awake. A mass of zero makes this infinite or NaN.
	/// </summary>
	[NonSerialized]
	public float m_fFrictionByMass;
	/// <summary>
	/// When true, updateStep advances the ball with updateRollingStep instead of the parabola.
	/// </summary>
	private bool m_bRolling;
	[NonSerialized]
	public UnityEngine.Vector3 m_vLastPosition;
	[NonSerialized]
	public UnityEngine.Vector3 m_vEffectForce;
	private UnityEngine.Vector3 m_vRelativeEffectForce;
	[NonSerialized]
	public PlayerEntity m_oPlayerOwner;
	[NonSerialized]
	public PlayerEntity m_oLastPlayerWhoTouchMe;
	[NonSerialized]
	public eHitBall m_eLastHitType;
	[NonSerialized]
	public bool m_bGoal;
	[NonSerialized]
	public bool m_bGoalKick;
	[NonSerialized]
	public UnityEngine.Transform m_oForceFormationAtTransform;
	[UnityEngine.Header("prediction")]
	public PredictionPoint[] m_aoPoints;
	/// <summary>
	/// Last m_avPoints index still inside the field. During prediction it is -1 until the first
	/// in-to-out crossing is found, and afterwards it falls back to m_iLastPredictedPoint.
	/// </summary>
	[NonSerialized]
	public int m_iLastPointInsideField;
	/// <summary>
	/// Index at which the predicted velocity reached zero. It stays 0 if the prediction never
	/// stopped.
	/// </summary>
	[NonSerialized]
	public int m_iLastPredictedPoint;
	[NonSerialized]
	public UnityEngine.Vector2 m_vFirstBounce;
	[NonSerialized]
	public float m_fMaxHeight;
	[NonSerialized]
	public PlayerEntity m_oPlayerWhoTackledMe;
	[NonSerialized]
	public float m_fTimeOfTackle;
	/// <summary>
	/// Seconds elapsed in the current parabola segment. Each step increases it, and resetHit zeroes
	/// it.
	/// </summary>
	private float m_fHitTimer;
	[NonSerialized]
	public bool m_bExternalUpdate;
	[NonSerialized]
	public bool m_bInHands;
	[NonSerialized]
	public PlayerEntity m_oInHandsPlayer;
	/// <summary>
	/// True once the held ball has reached the anchor's local origin, which stops the easing in
	/// updateStep.
	/// </summary>
	private bool m_bPosSetToZero;
	[UnityEngine.Header("apearance")]
	public UnityEngine.Mesh[] m_aoBallMeshes;
	[NonSerialized]
	public bool m_bForceInstantTrajectoryDraw;
	[NonSerialized]
	public float m_fDribbledTime;
	private UnityEngine.RaycastHit m_oLastHitInfo;
	[NonSerialized]
	public PlayerMotion m_oLastHitPlayerMotion;
	[UnityEngine.Header("events & intensity")]
	public UnityEngine.Transform m_oHitEvents;
	public UnityEngine.Transform m_oBounceEvents;
	public UnityEngine.Transform m_oWoodEvents;
	public UnityEngine.Transform m_oNetEvents;
	[NonSerialized]
	public float m_fPreviousSpeed;
	[NonSerialized]
	public bool m_bUpdateAfterFixedDone;

	[UnityEngine.Header("physics")]
	public float m_fBounceEffectMultiplier = 0.5f;

	public float m_fRadius = 0.1f;

	public float m_fGravity = -9.8f;

	public float m_fToRollVelocityY = 0.1f;

	public float m_fRollingDeceleration = 1f;

	public float m_fRollingThresholdSpeed = 5f;

	public float m_fBounceRestitutionXZ = 0.9f;

	public float m_fBounceRestitutionY = 0.7f;

	public float m_fWoodRestitution = 0.5f;

	public float m_fCheckBodyCollisionsSpeed = 10f;
	public float m_fMaxIntensitySpeed = 60f;
	private void Awake()
	{
		this.PERIOD = UnityEngine.Time.fixedDeltaTime;
		// Assigning GameUtils.ball here means the last instance to wake becomes the global ball.
		this.m_fFrictionByMass = this.m_fFriction / this.m_fMass;
		GameUtils.ball = this;
		this.initialize(false);
	}
	public override void update()
	{
		base.update();
		// Read after base.update, so the next getIntensity call blends this speed with the new
		// one.
		this.m_fPreviousSpeed = this.m_vVelocity.magnitude;
	}
	public float getIntensity()
	{
		// Example: speed 30 and previous speed 20 give (30 + 10) / 60 = 0.667, so the intensity is
		// about 66.7. The result is capped at 100.
		return UnityEngine.Mathf.Clamp01((this.m_vVelocity.magnitude + this.m_fPreviousSpeed * 0.5f) / this.m_fMaxIntensitySpeed) * 100f;
	}
	public float getTimeSinceDribble()
	{
		return GameplayManager.GameTime - this.m_fDribbledTime;
	}
	public void tackleHit(PlayerEntity _oPlayer)
	{
		// Only records the tackle. executeShot copies the player's hit type, and
		// opponentJustTackled reads the time and player stored here.
		_oPlayer.m_iLastHitType = eHitBall.Tackle;
		this.m_fTimeOfTackle = GameplayManager.GameTime;
		this.m_oPlayerWhoTackledMe = _oPlayer;
	}
	public void deflectHit(PlayerEntity _oPlayer)
	{
		// Reflects the velocity using the player's team attack direction as the normal, halves the
		// spin effect and scales the speed by wood restitution. executeShot then rebuilds the
		// prediction from this velocity.
		this.m_vVelocity = UnityUtils.bounceVelocity(this.m_vVelocity, _oPlayer.m_oMyTeam.getAttackDirection(), this.m_fBounceRestitutionXZ, this.m_fBounceRestitutionY);
		this.m_vEffectForce *= 0.5f;
		this.m_vVelocity *= this.m_fWoodRestitution;
		this.executeShot(_oPlayer, eChargeBarState.None);
		this.resetHit(base.transform.position, this.m_vVelocity);
	}
	public void bodyBounce(UnityEngine.Vector3 _vPoint, UnityEngine.Vector3 _vNormal)
	{
		// Reflects the velocity off the contact normal and halves the effect. The final scale
		// comes from m_vBodyCollisionRestitution through UnityUtils.range.
		this.m_vVelocity = UnityUtils.bounceVelocity(this.m_vVelocity, _vNormal, this.m_fBounceRestitutionXZ, this.m_fBounceRestitutionY);
		this.m_vEffectForce *= 0.5f;
		this.m_vVelocity *= UnityUtils.range(this.m_vBodyCollisionRestitution);
	}
	public bool opponentJustTackled(PlayerEntity _oPlayer)
	{
		// True only for a tackle by the other team within the last 0.4 seconds of game time.
		return this.m_oPlayerWhoTackledMe != null && this.m_oPlayerWhoTackledMe.m_oMyTeam != _oPlayer.m_oMyTeam && GameplayManager.GameTime - this.m_fTimeOfTackle < 0.4f;
	}
	public void stop()
	{
		this.m_vVelocity = UnityEngine.Vector3.zero;
		this.m_vLastPosition = base.transform.position;
		this.m_vEffectForce = UnityEngine.Vector3.zero;
		// Setting rolling with zero velocity makes later updateStep calls go through
		// updateRollingStep, which leaves the ball where it is.
		this.m_bRolling = true;
		this.m_oPlayerOwner = null;
		this.m_bGoal = false;
		this.m_bGoalKick = false;
		this.m_oForceFormationAtTransform = null;
		this.resetTrajectory();
	}
	public void reset()
	{
		// stop clears motion and ownership before releaseBall unparents the ball. resetHit then
		// starts a zero-velocity segment at the current position.
		this.stop();
		this.resetStates();
		this.activate();
		this.releaseBall();
		this.resetTrajectory();
		this.resetHit(base.transform.position, UnityEngine.Vector3.zero);
	}
	public void resetTrajectory()
	{
		// Leaves only point 0 valid, so the trajectory queries return the current position until
		// the next executeShot.
		this.m_avPoints[0] = base.transform.position;
		this.m_iLastPredictedPoint = 0;
		this.m_iLastPointInsideField = 0;
	}
	public void resetHit(UnityEngine.Vector3 _vPosition, UnityEngine.Vector3 _vVelocity)
	{
		this.m_vHitInitialPosition = _vPosition;
		this.m_vHitInitialVelocity = _vVelocity;
		this.m_fHitTimer = 0f;
	}
	public void setRelativeEffectForce(UnityEngine.Vector3 _vEffect, UnityEngine.Vector2 _vDirection)
	{
		this.m_vRelativeEffectForce = _vEffect;
		this.m_vEffectForce = GameUtils.calculateEffect(this.m_vRelativeEffectForce, UnityUtils.toVector3xz(_vDirection));
	}
	public int getCurrentPoint()
	{
		return UnityEngine.Mathf.RoundToInt(this.m_fHitTimer / this.PERIOD);
	}
	public UnityEngine.Vector3 getRealBallPosAtTime(float _fTimeDif)
	{
		return ParabolaUtils.updateTime(this.m_vHitInitialPosition, this.m_vHitInitialVelocity, this.m_fHitTimer + _fTimeDif, this.m_fGravity, this.m_vEffectForce, this.m_fFrictionByMass);
	}
	public UnityEngine.Vector3 getBallPosAtTime(float _fTime, float _fMaxHeight = 100f, float _fMinHeight = 0f)
	{
		UnityEngine.Vector3 result;
		this.getBallPosAtTime(ref _fTime, out result, _fMaxHeight, _fMinHeight);
		return result;
	}
	public bool getBallPosAtTime(ref float _fTime, out UnityEngine.Vector3 _vBallPos, float _fMaxHeight = 100f, float _fMinHeight = 0f)
	{
		int i = UnityEngine.Mathf.RoundToInt((GameplayManager.GameTime - this.m_fHitTime + _fTime) / this.PERIOD);
		if (i > this.m_iLastPointInsideField)
		{
			if (SceneSingleton<FieldManager>.Instance.isInsideField(base.transform.position, 0f))
			{
				_vBallPos = base.transform.position;
			}
			else
			{
				_vBallPos = this.m_avPoints[this.m_iLastPointInsideField];
			}
			return true;
		}
		// Scans forward for the first point inside the height band and adds PERIOD to _fTime for
		// each rejected point. Example: with PERIOD 0.02, if points 5 and 6 are too high and point
		// 7 fits, _fTime grows by 0.04.
		for (int j = i; j <= this.m_iLastPointInsideField; j++)
		{
			if (this.m_avPoints[j].y <= _fMaxHeight && this.m_avPoints[j].y >= _fMinHeight)
			{
				_vBallPos = this.m_avPoints[j];
				return true;
			}
			_fTime += this.PERIOD;
		}
		// On failure, _fTime becomes the offset of the last in-field point from the hit, not from
		// now.
		_fTime = this.m_iLastPointInsideField * this.PERIOD;
		_vBallPos = this.m_avPoints[this.m_iLastPointInsideField];
		return false;
	}
	public bool getBallPosAtGoal(out float _fTime, out UnityEngine.Vector3 _vBallPos, PlayerEntity _oGK, out UnityEngine.Vector3 _vBallPosSafe)
	{
		UnityEngine.Vector3 position = _oGK.transform.position;
		UnityEngine.Vector3 vRayOrigin = position + UnityEngine.Vector3.up * 1f;
		UnityEngine.Vector3 forward = _oGK.GetForward();
		UnityEngine.Bounds ownGoalBounds = GameUtils.GetOwnGoalBounds(_oGK);
		_vBallPosSafe = UnityEngine.Vector3.zero;
		int currentPoint = this.getCurrentPoint();
		for (int i = currentPoint; i <= this.m_iLastPredictedPoint; i++)
		{
			UnityEngine.Vector3 vToPoint = this.m_avPoints[i] - position;
			// The test ray starts 1 m above the keeper and points horizontally toward the point,
			// tilted up by 1. A point is "safe" when this ray misses the goal bounds.
			UnityEngine.Vector3 direction = UnityUtils.toYAt(vToPoint, 0f) + UnityEngine.Vector3.up * 1f;
			bool bSafe = !ownGoalBounds.IntersectRay(new UnityEngine.Ray(vRayOrigin, direction));
			if (bSafe)
			{
				_vBallPosSafe = this.m_avPoints[i];
			}
			bool bReached = ownGoalBounds.Contains(this.m_avPoints[i]);
			if (!bReached)
			{
				bReached = (UnityUtils.angleFrom0to360ClockwiseXZ(vToPoint, forward) > 90f && UnityUtils.angleFrom0to360ClockwiseXZ(vToPoint, forward) < 270f);
			}
			if (bReached)
			{
				// Returns the point just before the reached one. Example: current point 10 and
				// reached at 25 give point 24 and a time of 14*PERIOD.
				int iPoint = (i > 0) ? (i - 1) : i;
				_vBallPos = this.m_avPoints[iPoint];
				_fTime = (iPoint - currentPoint) * this.PERIOD;
				if (bSafe)
				{
					_vBallPosSafe = _vBallPos;
				}
				return true;
			}
		}
		_fTime = this.m_iLastPointInsideField * this.PERIOD;
		_vBallPos = this.m_avPoints[this.m_iLastPointInsideField];
		return false;
	}
	public UnityEngine.Vector3 getNearestPointInTrajectory(UnityEngine.Vector3 _vPoint, float _fVerticalReach = 100f)
	{
		return this.getNearestPointInTrajectory(_vPoint, out _, _fVerticalReach, 0);
	}
	public UnityEngine.Vector3 getNearestPointInTrajectory(UnityEngine.Vector3 _vPoint, out float fBallTime, float _fVerticalReach, int _iIndexDelta = 0)
	{
		// Searches from the point matching the time elapsed since the hit up to the last in-field
		// point. It picks the point nearest in XZ among points lower than _fVerticalReach.
		int iFirstPoint = UnityEngine.Mathf.RoundToInt((GameplayManager.GameTime - this.m_fHitTime) / this.PERIOD);
		if (iFirstPoint > this.m_iLastPointInsideField)
		{
			fBallTime = -1f;
			return this.m_avPoints[this.m_iLastPointInsideField];
		}
		float fMinSqrDistance = float.MaxValue;
		int iNearestPoint = 0;
		bool bFound = false;
		for (int i = iFirstPoint; i <= this.m_iLastPointInsideField; i++)
		{
			if (this.m_avPoints[i].y < _fVerticalReach)
			{
				float fSqrDistance = UnityUtils.sqrDistanceXZ(_vPoint, this.m_avPoints[i]);
				if (fSqrDistance < fMinSqrDistance)
				{
					fMinSqrDistance = fSqrDistance;
					iNearestPoint = i;
					bFound = true;
				}
			}
		}
		if (bFound)
		{
			// Shifts the chosen index by _iIndexDelta and clamps it. Example: nearest 30, delta 3
			// and last in-field 31 give 31. Unlike getBallPosAtTime, fBallTime here is absolute
			// game time, and it is -1 when no point qualifies.
			iNearestPoint = UnityEngine.Mathf.Clamp(iNearestPoint + _iIndexDelta, 0, this.m_iLastPointInsideField);
			fBallTime = iNearestPoint * this.PERIOD + this.m_fHitTime;
			return this.m_avPoints[iNearestPoint];
		}
		fBallTime = -1f;
		return this.m_avPoints[this.m_iLastPointInsideField];
	}
	public bool updateStep(float _fDT, bool _bPrediction)
	{
		if (this.m_bInHands)
		{
			if (!this.m_bPosSetToZero)
			{
				// A held ball eases toward the anchor by 5*_fDT of its offset per step. It snaps
				// to zero once the offset is under _fDT*10, for example 0.2 at a step of 0.02.
				if (base.transform.localPosition.magnitude < _fDT * 10f)
				{
					this.m_bPosSetToZero = true;
					base.transform.localPosition = UnityEngine.Vector3.zero;
				}
				else
				{
					base.transform.localPosition -= base.transform.localPosition * 5f * _fDT;
				}
			}
			return false;
		}
		if (this.m_bExternalUpdate)
		{
			return false;
		}
		if (base.transform.position.y < this.m_fRadius)
		{
			// A ball below its radius is lifted to radius + 0.15 before the step.
			UnityUtils.setPositionY(base.transform, this.m_fRadius + 0.15f);
		}
		this.m_fHitTimer += _fDT;
		UnityEngine.Vector3 position = base.transform.position;
		if (this.m_bRolling)
		{
			this.updateRollingStep(_fDT);
		}
		else
		{
			base.transform.position = ParabolaUtils.updateTime(this.m_vHitInitialPosition, this.m_vHitInitialVelocity, this.m_fHitTimer, this.m_fGravity, this.m_vEffectForce, this.m_fFrictionByMass);
			// In flight, velocity is derived from this step's displacement rather than integrated.
			this.m_vVelocity = (base.transform.position - position) / _fDT;
		}
		this.DrawSegment(position, base.transform.position, UnityEngine.Color.black, 5f, true);
		UnityEngine.Vector3 direction = base.transform.position - position;
		UnityEngine.Vector3 origin = position;
		float fStepDistance = direction.magnitude;
		bool bHit = false;
		// Player contacts are checked only in live play above m_fCheckBodyCollisionsSpeed, so
		// predictions ignore players.
		if (!_bPrediction && this.m_vVelocity.magnitude > this.m_fCheckBodyCollisionsSpeed)
		{
			PlayerEntity oPlayer = GameUtils.ballCollidesWithPlayer();
			if (oPlayer != null && !oPlayer.isGoingToHitBall())
			{
				this.bodyBounce(oPlayer.m_oPlayerCollisions.m_vCollisionPoint, oPlayer.m_oPlayerCollisions.m_vCollisionNormal);
				this.executeShot(oPlayer, eChargeBarState.None);
				bHit = true;
			}
		}
		if (!bHit)
		{
			RaycastHit oLastHitInfo;
			// The sphere cast runs only when the ball crosses down through radius height, or when
			// |x| > 45 or |z| > 33.
			if (((position.y > this.m_fRadius && base.transform.position.y <= this.m_fRadius && direction.y < 0f) || Mathf.Abs(base.transform.position.x) > 45f || Mathf.Abs(base.transform.position.z) > 33f) && UnityEngine.Physics.SphereCast(origin, this.m_fRadius, direction.normalized, out oLastHitInfo, fStepDistance, LayerManager.sceneCollisions))
			{
				// In prediction, a wood hit is not resolved. The step returns false at the
				// unresolved position, so the predicted path does not bounce off wood, and the
				// nested executeShot below runs only in live play.
				if (_bPrediction && oLastHitInfo.collider.gameObject.layer == LayerManager.woodLayer)
				{
					return false;
				}
				this.m_oLastHitInfo = oLastHitInfo;
				float fVelocityY = this.m_vVelocity.y;
				Vector3 point = oLastHitInfo.point;
				// Places the ball just off the surface and splits the step at the contact.
				// Example: a 0.02 step that hits at 40% of its length leaves dT = 0.012, which the
				// recursive call at the end simulates from the new segment.
				base.transform.position = point + oLastHitInfo.normal * (this.m_fRadius + 0.01f);
				float fFraction = UnityUtils.distance(base.transform.position, origin) / fStepDistance;
				float fDTBeforeHit = _fDT * fFraction;
				float dT = _fDT - fDTBeforeHit;
				float fBouncinessXZ = this.m_fBounceRestitutionXZ;
				float fBouncinessY = this.m_fBounceRestitutionY;
				// A physic material's bounciness multiplies both restitution values.
				if (oLastHitInfo.collider.material != null)
				{
					fBouncinessXZ *= oLastHitInfo.collider.material.bounciness;
					fBouncinessY *= oLastHitInfo.collider.material.bounciness;
				}
				this.m_vVelocity = UnityUtils.bounceVelocity(this.m_vVelocity, oLastHitInfo.normal, fBouncinessXZ, fBouncinessY);
				this.m_vEffectForce *= 0.5f;
				if (oLastHitInfo.collider.gameObject.layer == LayerManager.groundLayer)
				{
					// Uses the vertical speed captured before the bounce. A slower downward speed
					// than m_fToRollVelocityY turns the ball into a roll instead of another
					// bounce.
					if (fVelocityY > -this.m_fToRollVelocityY)
					{
						toRoll(point, dT);
					}
					else if (!_bPrediction)
					{
						HOCUtils.playEvents(this.m_oBounceEvents, false);
					}
				}
				else if (oLastHitInfo.collider.gameObject.layer == LayerManager.woodLayer)
				{
					// Crediting the last toucher with a shot re-runs the full prediction from the
					// post-bounce velocity.
					this.m_vVelocity *= this.m_fWoodRestitution;
					executeShot(this.m_oLastPlayerWhoTouchMe, eChargeBarState.None);
					if (!_bPrediction)
					{
						HOCUtils.playEvents(this.m_oWoodEvents, false);
						SceneSingleton<CrowdManager>.Instance.playFrustration();
					}
					if (!_bPrediction && this.m_oLastPlayerWhoTouchMe && this.m_oLastPlayerWhoTouchMe.m_oMyTeam.isHumanTeam())
					{
						StateMachineSingleton<AchievementsManager>.Instance.woodHit();
					}
				}
				else if (oLastHitInfo.collider.gameObject.layer == LayerManager.goalNetLayer)
				{
					// The net keeps 10% of the horizontal velocity and leaves the vertical
					// velocity unchanged.
					this.m_vVelocity.x = this.m_vVelocity.x * 0.1f;
					this.m_vVelocity.z = this.m_vVelocity.z * 0.1f;
					if (!_bPrediction)
					{
						HOCUtils.playEvents(this.m_oNetEvents, false);
					}
				}
				this.resetHit(base.transform.position, this.m_vVelocity);
				updateStep(dT, _bPrediction);
				bHit = true;
			}
		}
		// Net tension applies in both live and prediction steps while a goal or goal-kick flag is
		// set.
		bHit |= this.checkNetTension(_fDT);
		return bHit;
	}
	public void updateRollingStep(float _fDT)
	{
		if (!UnityUtils.approximately(this.m_vVelocity.magnitude, 0f))
		{
			// Deceleration equals the curve evaluated at horizontal speed over the threshold
			// speed, times m_fRollingDeceleration. Example: speed 2.5 with threshold 5 reads the
			// curve at 0.5.
			float fDeceleration = this.m_oVelocityToNormalizedRollingDecelerationMultiplier.Evaluate(UnityUtils.toVector2xz(this.m_vVelocity).magnitude / this.m_fRollingThresholdSpeed) * this.m_fRollingDeceleration;
			this.m_vVelocity = UnityUtils.applyAcceleration(this.m_vVelocity, fDeceleration, _fDT);
			// Below a speed of 0.1 the ball stops, and it does not move on that step.
			if (this.m_vVelocity.sqrMagnitude < 0.01f)
			{
				this.m_vVelocity = UnityEngine.Vector3.zero;
				return;
			}
			base.transform.position += this.m_vVelocity * _fDT;
		}
	}
	private void toRoll(UnityEngine.Vector3 _vPoint, float _fUpdateTime)
	{
		// Only flags the roll and zeroes the vertical speed. From then on, updateStep stops using
		// the parabola until executeShot clears the flag.
		this.m_bRolling = true;
		this.m_vVelocity.y = 0f;
	}
	public float getSpeedXZ()
	{
		return UnityUtils.toVector2xz(this.m_vVelocity).magnitude;
	}
	private void DrawPreviousTrajectory()
	{
	}
	private void DrawSegment(UnityEngine.Vector3 _v1, UnityEngine.Vector3 _v2, UnityEngine.Color _oColor, float _fTime = 2f, bool _bAlt = false)
	{
	}
	private void CheckPredictionPoints(int _iCurrentIndex)
	{
		for (int i = 0; i < this.m_aoPoints.Length; i++)
		{
			if (!this.m_aoPoints[i].m_bFound && this.m_aoPoints[i].check(this.m_avPoints[_iCurrentIndex - 1], this.m_avPoints[_iCurrentIndex], this.m_vVelocity))
			{
				this.m_aoPoints[i].m_bFound = true;
				this.m_aoPoints[i].m_fTime = this.m_fHitTime + _iCurrentIndex * this.PERIOD;
				this.m_aoPoints[i].m_vPosition = this.m_avPoints[_iCurrentIndex];
			}
		}
	}
	public void executeShot(PlayerEntity _oPlayer, eChargeBarState _iChargeBarEvent)
	{
		HOCUtils.playEvents(GameUtils.ball.m_oHitEvents, false);
		_oPlayer.m_oChargeBarUI.updateState(_iChargeBarEvent);
		this.m_oLastPlayerWhoTouchMe = _oPlayer;
		this.m_eLastHitType = _oPlayer.m_iLastHitType;
		this.m_oLastHitPlayerMotion = _oPlayer.m_oUsedMotion;
		this.DrawPreviousTrajectory();
		Singleton<EventManager>.Instance.TriggerEvent(PlayerMotion.m_sMotionSuccededEvent);
		if (this.m_eLastHitType == eHitBall.Shot || this.m_eLastHitType == eHitBall.Through || this.m_eLastHitType == eHitBall.Pass || this.m_eLastHitType == eHitBall.LobPass || this.m_eLastHitType == eHitBall.Center || this.m_eLastHitType == eHitBall.Tackle)
		{
			Singleton<EventManager>.Instance.TriggerEvent(BallEntity.kShotEvent);
			if (_oPlayer.m_iLastHitType != eHitBall.Tackle)
			{
				// A tackle keeps the current owner, and every other listed hit type clears it.
				this.m_oPlayerOwner = null;
			}
		}
		this.m_bRolling = false;
		for (int i = 0; i < this.m_aoPoints.Length; i++)
		{
			this.m_aoPoints[i].reset();
		}
		this.resetHit(base.transform.position, this.m_vVelocity);
		// Saved so the prediction loop, which moves the real ball, can be undone afterwards.
		Vector3 position = base.transform.position;
		Vector3 vVelocity = this.m_vVelocity;
		Quaternion rotation = base.transform.rotation;
		Vector3 vEffectForce = this.m_vEffectForce;
		Vector3 vLastPosition = this.m_vLastPosition;
		this.m_fHitTime = GameplayManager.GameTime;
		bool bBounced = false;
		bool bStopped = false;
		// -1 marks that no exit from the field has been found yet.
		this.m_iLastPointInsideField = -1;
		this.m_iLastPredictedPoint = 0;
		this.m_fMaxHeight = 0f;
		this.m_avPoints[0] = base.transform.position;
		for (int j = 1; j < this.m_avPoints.Length; j++)
		{
			bool bHit = this.updateStep(this.PERIOD, true);
			this.m_avPoints[j] = base.transform.position;
			this.m_fMaxHeight = UnityEngine.Mathf.Max(this.m_fMaxHeight, this.m_avPoints[j].y);
			this.DrawSegment(this.m_avPoints[j - 1], this.m_avPoints[j], UnityEngine.Color.red, 8f, false);
			// Records only the first step that leaves the field from inside.
			if (this.m_iLastPointInsideField == -1 && !SceneSingleton<FieldManager>.Instance.isInsideField(this.m_avPoints[j], 0f) && SceneSingleton<FieldManager>.Instance.isInsideField(this.m_avPoints[j - 1], 0f))
			{
				this.m_iLastPointInsideField = j - 1;
			}
			// m_oLastHitInfo is read here because updateStep stored it for this step. The first
			// ground contact becomes m_vFirstBounce.
			if (bHit && !bBounced && this.m_oLastHitInfo.collider.gameObject.layer == LayerManager.groundLayer)
			{
				this.m_vFirstBounce = UnityUtils.toVector2xz(base.transform.position);
				bBounced = true;
			}
			this.CheckPredictionPoints(j);
			// The prediction ends when the ball comes to rest, and that index becomes
			// m_iLastPredictedPoint.
			if (UnityUtils.approximately(this.m_vVelocity.magnitude, 0f))
			{
				this.m_vVelocity = UnityEngine.Vector3.zero;
				this.m_iLastPredictedPoint = j;
				bStopped = true;
				break;
			}
		}
		if (!bStopped)
		{
			Debug.Log("executeShot: Couldn't predict all the points. Ball Speed: " + UnityUtils.Print(this.m_vVelocity));
		}
		// Puts the ball back at the hit point with the original motion, so the live simulation
		// replays the parabola from timer 0.
		base.transform.position = (this.m_vHitInitialPosition = position);
		base.transform.rotation = rotation;
		this.m_vVelocity = (this.m_vHitInitialVelocity = vVelocity);
		this.m_vEffectForce = vEffectForce;
		this.m_vLastPosition = vLastPosition;
		this.m_fHitTimer = 0f;
		this.m_bRolling = false;
		// With no exit from the field found, the in-field range ends where the prediction stopped,
		// or at 0 if it never stopped.
		if (this.m_iLastPointInsideField == -1)
		{
			this.m_iLastPointInsideField = this.m_iLastPredictedPoint;
		}
		if (this.m_bRecheckAIsAfterShot)
		{
			StateMachineSingleton<AIManager>.Instance.recheckAI(_oPlayer);
		}
		StateMachineSingleton<GameplayManager>.Instance.checkOffside(_oPlayer);
		// A shot from the opponent's half counts as on target when the non-expanded prediction
		// point for the opposing goal was found.
		if (this.m_eLastHitType == eHitBall.Shot && _oPlayer.isInOpponentField(false))
		{
			if (this.HasPredictionPointToGoal(!_oPlayer.m_oMyTeam.m_bLeftOrRightSide, false))
			{
				StateMachineSingleton<GameplayManager>.Instance.m_oMatchState.addEvent(MatchState.Event.ID.SHOT_ON_TARGET, _oPlayer);
				return;
			}
			StateMachineSingleton<GameplayManager>.Instance.m_oMatchState.addEvent(MatchState.Event.ID.SHOT, _oPlayer);
		}
	}
	public bool HasPredictionPointToGoal(bool _bLeftGoal, bool _bExpanded = true)
	{
		for (int i = 0; i < this.m_aoPoints.Length; i++)
		{
			if (this.m_aoPoints[i].m_bBallInGoalLeft && _bLeftGoal && this.m_aoPoints[i].m_bExpandedGoal == _bExpanded)
			{
				return this.m_aoPoints[i].m_bFound;
			}
			if (this.m_aoPoints[i].m_bBallInGoalRight && !_bLeftGoal && this.m_aoPoints[i].m_bExpandedGoal == _bExpanded)
			{
				return this.m_aoPoints[i].m_bFound;
			}
		}
		return false;
	}
	public bool checkNetTension(float _fDT)
	{
		// Applies only after a goal or goal-kick flag. It pulls the ball back from the net
		// surfaces found as the goal collider's tension children, and returns true when it acted.
		if (!this.m_bGoal && !this.m_bGoalKick)
		{
			return false;
		}
		Vector3 position = base.transform.position;
		Collider goalCollider = SceneSingleton<FieldManager>.Instance.getGoalCollider(position.x < 0f);
		Collider oMinCollider = null;
		Collider oMaxCollider = null;
		Collider oMaxOutCollider = null;
		Transform oMinChild = UnityUtils.getChild(goalCollider.transform, "tensionMin");
		oMinCollider = ((oMinChild != null) ? oMinChild.GetComponent<MeshCollider>() : null);
		Transform oMaxChild = UnityUtils.getChild(goalCollider.transform, "tensionMax");
		oMaxCollider = ((oMaxChild != null) ? oMaxChild.GetComponent<MeshCollider>() : null);
		Transform oMaxOutChild = UnityUtils.getChild(goalCollider.transform, "tensionMaxOut");
		oMaxOutCollider = ((oMaxOutChild != null) ? oMaxOutChild.GetComponent<MeshCollider>() : null);
		if (oMinCollider == null || oMaxCollider == null)
		{
			return false;
		}
		Bounds bounds = oMinCollider.bounds;
		bounds = UnityUtils.addBounds(bounds, oMaxCollider.bounds);
		bounds.Expand(this.m_fRadius * 8f);
		Vector3 vDirection = this.m_vVelocity.normalized;
		float fSpeed = this.m_vVelocity.magnitude;
		Vector3 origin = oMinCollider.bounds.center;
		// The origin is the min collider's edge nearer the pitch center, at ground height. A ball
		// still on the pitch side of that x is left alone.
		origin.x = (origin.x > 0f) ? oMinCollider.bounds.min.x : oMinCollider.bounds.max.x;
		origin.y = 0f;
		float fRayLength = Mathf.Max(bounds.size.x, bounds.size.y) * 2f;
		if ((origin.x > 0f && position.x < origin.x) || (origin.x < 0f && position.x > origin.x))
		{
			return false;
		}
		Vector3 vInnerPoint;
		Vector3 vOuterPoint;
		Vector3 vOuterNormal;
		if (this.m_bGoal)
		{
			Vector3 vFromOrigin = position - origin;
			// Casts from far out back toward the origin to find the inner net surface. A ball
			// closer to the origin than that surface is not yet inside the net.
			Ray ray = new Ray(origin + vFromOrigin * 50f, -vFromOrigin.normalized);
			RaycastHit hitInfo;
			if (!oMinCollider.Raycast(ray, out hitInfo, float.MaxValue))
			{
				return false;
			}
			Debug.DrawRay(ray.origin, vFromOrigin * 50f, Color.cyan);
			if (vFromOrigin.magnitude < (hitInfo.point - origin).magnitude)
			{
				return false;
			}
			vInnerPoint = hitInfo.point;
			ray.origin = origin;
			ray.direction *= -1f;
			oMaxCollider.Raycast(ray, out hitInfo, float.MaxValue);
			vOuterPoint = hitInfo.point;
			vOuterNormal = hitInfo.normal;
		}
		else
		{
			// For goal kicks, the ball must lie within the tension bounds expanded by 8 radii. The
			// ray comes from beyond the ball and heads toward the origin.
			if (!bounds.Contains(position))
			{
				return false;
			}
			Ray ray = default(Ray);
			ray.direction = (origin - position).normalized;
			ray.origin = origin + ray.direction * -1f * fRayLength;
			RaycastHit hitInfo;
			if (!oMinCollider.Raycast(ray, out hitInfo, fRayLength))
			{
				return false;
			}
			vInnerPoint = hitInfo.point;
			oMaxOutCollider.Raycast(ray, out hitInfo, fRayLength);
			vOuterPoint = hitInfo.point;
			vOuterNormal = hitInfo.normal;
		}
		// Touching the outer surface pushes the ball out to 1.1 radii and bounces it at 30% speed.
		if ((position - vOuterPoint).magnitude < this.m_fRadius)
		{
			position = vOuterPoint + vOuterNormal * this.m_fRadius * 1.1f;
			base.transform.position = position;
			this.m_vVelocity = UnityUtils.bounceVelocity(this.m_vVelocity, vOuterNormal, this.m_fBounceRestitutionXZ, this.m_fBounceRestitutionY);
			this.m_vVelocity *= 0.3f;
		}
		else if (Vector3.Dot(vDirection, vOuterNormal.normalized) <= 0f)
		{
			// Otherwise, a ball moving outward is pushed back in proportion to its depth. Example:
			// with surfaces 1 apart, 0.5 past the inner one and a speed of 10, it gains 5 along
			// the outer normal.
			float t = Mathf.Clamp01((position - vInnerPoint).magnitude / (vInnerPoint - vOuterPoint).magnitude);
			this.m_vVelocity += vOuterNormal * (fSpeed * t);
		}
		if (!this.m_bRolling)
		{
			Vector3 vGravity = Vector3.up * this.m_fGravity;
			this.m_vVelocity += vGravity * _fDT;
		}
		else if (position.y > this.m_fRadius * 1.25f)
		{
			this.m_bRolling = false;
		}
		return true;
	}
	public void takeBall(PlayerEntity _oPlayer, bool _bForceToZero = false)
	{
		this.m_bInHands = true;
		this.m_oInHandsPlayer = _oPlayer;
		if (this.m_oInHandsPlayer != null && this.m_oInHandsPlayer.m_bGoalkeeper)
		{
			this.m_oInHandsPlayer.m_oUpdateAnimationVariables.SetGoalKeeperHasBall(true);
		}
		base.transform.SetParent(_oPlayer.m_oBallAnchor, true);
		if (_bForceToZero)
		{
			base.transform.localPosition = UnityEngine.Vector3.zero;
		}
		this.m_bPosSetToZero = _bForceToZero;
		this.stop();
		this.m_oLastPlayerWhoTouchMe = _oPlayer;
	}
	public void releaseBall()
	{
		// Clears the keeper's has-ball animation flag before forgetting the holder, then detaches
		// the ball to the scene root.
		if (this.m_oInHandsPlayer != null && this.m_oInHandsPlayer.m_bGoalkeeper)
		{
			this.m_oInHandsPlayer.m_oUpdateAnimationVariables.SetGoalKeeperHasBall(false);
		}
		this.m_bInHands = false;
		this.m_oInHandsPlayer = null;
		base.transform.SetParent(null);
	}
	public void Log(string log)
	{
		Debug.Log("(" + UnityUtils.Print(GameplayManager.GameTime) + ") " + log);
	}
	public void setAppearance(SoccerMatchSettings.eBallType iBallType)
	{
		MeshFilter oMeshFilter = base.GetComponentInChildren<MeshFilter>();
		if (oMeshFilter == null || this.m_aoBallMeshes == null || this.m_aoBallMeshes.Length == 0)
		{
			return;
		}
		// The ball type is clamped to the mesh range. Example: type 5 with 3 meshes selects mesh
		// 2.
		int iMesh = UnityUtils.clamp((int)iBallType, 0, this.m_aoBallMeshes.Length - 1);
		oMeshFilter.mesh = this.m_aoBallMeshes[iMesh];
	}
}
