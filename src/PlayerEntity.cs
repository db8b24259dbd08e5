/*
 * Drives one footballer on the pitch: it turns stick or AI input into velocity and facing,
 * predicts how long the player needs to reach a point by simulating the same steering rules frame
 * by frame, picks kick, receive and goalkeeper animation motions that line up with the ball's
 * predicted path, and routes the player between its behaviour states. The motion searches all end
 * in setPlayerMotion, which registers the player as automated and makes the chosen motion the only
 * active state. Prediction helpers borrow m_vVelocity and the m_bSimulating flag during a
 * simulation and restore them afterwards, so the live velocity must not be read in between. The
 * per-frame update keeps intensity, AI stats, facing, the charge bar and the hit-annul timer
 * ticking.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEntity : GameEntity
{
    /// <summary>
    /// Passed as the player mask to the team's setInputIndexToCpuPlayer by toMoveBall, receive and
    /// cover. 2046 is the same value with bit zero cleared.
    /// </summary>
    public const int MASK_ALL_PLAYERS = 2047;
    public const int MASK_NO_GOALKEEPER = 2046;

    /// <summary>
    /// A value of -1 marks a CPU-controlled player; any other value is the input index passed to
    /// RewiredManager, and isHuman, isCpuControlled and getControlledBy all test only this field.
    /// </summary>
    public int m_iPlayerIndex;
    public Animator m_oAnimator;
    public float m_fMoveStickDeadZone;
    [System.NonSerialized]
    public float m_fMoveDeadZoneSqr;
    /// <summary>
    /// Raw movement input: a human's stick value before camera transformation, or the vector the AI
    /// writes directly for CPU players.
    /// </summary>
    public HOCVector2 m_vMoveVector;
    /// <summary>
    /// Planar velocity in field XZ; the steering helpers read and write it, and the prediction
    /// methods temporarily overwrite it and restore it before returning.
    /// </summary>
    public Vector2 m_vVelocity;
    public PlayerStats stats;
    public AIDifficulty AIstats;
    public AIOptionsManager AIoptions;
    public PlayerSkills skills;
    public string m_sLastActionPressed;
    public TeamEntity m_oMyTeam;
    [System.NonSerialized]
    public int m_iIndexInTeam;
    [System.NonSerialized]
    public int m_iTeamCollisions;
    [System.NonSerialized]
    public bool m_bIsOffside;
    [System.NonSerialized]
    public TeamEntity.Attack m_iAttackMode;
    [System.NonSerialized]
    public bool m_bChargingKick;
    [System.NonSerialized]
    public eHitBall m_iChargingHitType;
    [System.NonSerialized]
    public eHitBall m_iLastHitType;
    [System.NonSerialized]
    public eHitBall m_iHitTypeStored;

    [Header("own references")]
    public Transform m_oVisual;
    public PlayerCollisions m_oPlayerCollisions;
    public ChargeBarUI m_oChargeBarUI;
    public ChangeStateDelayed m_oChangeDelayed;
    public State m_oGameStopped;
    public PlayerMove m_oPlayerMove;
    public PlayerMoveBall m_oPlayerMoveBall;
    public PlayerDribble m_oPlayerDribble;
    public PlayerLosingMarker m_oPlayerLosingMarker;
    public ReceivingBall m_oPlayerReceivingBall;
    public PlayerFollowFormation m_oPlayerFollowFormation;
    public PlayerGoTo m_oPlayerGoTo;
    public PlayerBarrier m_oPlayerBarrier;
    public PlayerCover m_oAICover;
    public PlayerThrowIn m_oPlayerThrowIn;
    public State m_oPlayerIdle;
    public State m_oActions;
    public ExecuteThrough m_oExecuteThrough;
    public StateVisualDebug m_oVisualDebugState;
    [System.NonSerialized]
    public PlayerMotion m_oUsedMotion;

    [Header("Facing Stuff")]
    public Vector2 m_vFacingDirection;
    [System.NonSerialized]
    public IKLookAt m_oLookAt;
    public UpdateAnimationVariables m_oUpdateAnimationVariables;
    private Transform m_oFacingTargetTransform;
    private Vector3 m_vWantedForward;
    private bool m_bForceForward;

    [Header("Prepare Events")]
    public Transform m_oPrePassEvents;
    public Transform m_oPreCenterPassEvents;
    public Transform m_oPreLobPassEvents;
    public Transform m_oPreShotEvents;
    public Transform m_oPreThroughEvents;
    public Transform m_oPreThrowInEvents;

    [Header("Hit Events")]
    public Transform m_oPassEvents;
    public Transform m_oCenterPassEvents;
    public Transform m_oLobPassEvents;
    public Transform m_oShotEvents;
    public Transform m_oThroughEvents;
    public Transform m_oThrowInEvents;

    [Header("Motions")]
    public State m_oMotionsHitRoot;
    public State m_oMotionsGkRoot;
    public State m_oMotionsControlRoot;
    /// <summary>
    /// Starts from the inspector value and is raised in initializeMotions to the largest max hit
    /// height among the control motions; checkPlayerMotionGoAndTakeBallGK uses it as the height
    /// limit when finding the nearest trajectory point.
    /// </summary>
    public float m_fMaxControlHeight;
    public PlayerTackle m_oTackle;
    public PlayerTackle m_oTackleSlide;
    public PlayerTackleFall m_oTackleFall;

    [Header("GK")]
    public bool m_bGoalkeeper;
    public GoalkeeperIdle m_oGoalkeeperIdle;
    public GoalkeeperMoveBall m_oGoalkeeperMoveBall;
    [HideInInspector]
    public bool m_bHitFromGoalkeeperMoveBall;
    public GoalkeeperFastDeflect m_oGoalkeeperFastDeflect;
    public GoalkeeperGoToBall m_oGoalkeeperGoToBall;
    public Transform m_oBallAnchor;
    [System.NonSerialized]
    public int m_iSortPriority;
    [System.NonSerialized]
    public bool m_bIsVisibleInCamera;
    [System.NonSerialized]
    public Vector2 m_vScreenPosition;
    [System.NonSerialized]
    public Vector2 m_vScreenPositionChargeBar;
    [System.NonSerialized]
    public Vector3 m_vSavedHitDirection;
    /// <summary>
    /// While true, GetCurrentDeltaTime returns m_fSimulatingDeltaTime instead of the frame time, so
    /// the steering helpers advance by the fixed step used in timeToReachTarget.
    /// </summary>
    private bool m_bSimulating;
    private float m_fSimulatingDeltaTime;
    [System.NonSerialized]
    public float m_fChargeValue;
    public ChargingIdle m_oChargingIdle;

    [Header("AI stuff")]
    public bool m_bAISprint;
    /// <summary>
    /// Absolute gameplay-timer deadline until which hitPressed reports the AI kick in m_iAIKick as
    /// held; 0 means no simulated press.
    /// </summary>
    private float m_fAIChargeTime;
    private eHitBall m_iAIKick;
    [System.NonSerialized]
    public float m_fAnnulHitsTimer;
    [System.NonSerialized]
    public bool m_bInContact;
    [System.NonSerialized]
    public SoccerTeam.SoccerTeamMember m_oConfig;
    /// <summary>
    /// Position before the last updatePosition, handed to the forbidden-zone check so it can
    /// compare old and new positions.
    /// </summary>
    private Vector2 vPrevious;
    [System.NonSerialized]
    public string m_sName;
    private MotionsTester oMT;
    private TestPasses oTP;
    private bool bDebugAwakeInitialized;

    /// <summary>
    /// Multiplier that updateBasePlayerIntensity eases back toward 1 at
    /// m_fBaseIntensityRestoreSpeed per second from either side.
    /// </summary>
    [System.NonSerialized]
    public float m_fBaseIntensityMultiplier = 1f;
    public float m_fBaseIntensityRestoreSpeed = 0.1f;
    /// <summary>
    /// The three motion lists are kept in ascending m_fPriority order by addMotionOrdered, and
    /// every search walks them front to back, so lower priority values are tried first.
    /// </summary>
    private List<PlayerMotion> m_aoMotionsHit = new List<PlayerMotion>();
    private List<PlayerMotion> m_aoMotionsGK = new List<PlayerMotion>();
    private List<PlayerMotion> m_aoMotionsReceive = new List<PlayerMotion>();
    /// <summary>
    /// Animator float that blends a motion's animation by the height at which the ball is met.
    /// </summary>
    public string m_sHeightBlendingParam = "hitPointHeight";
    [System.NonSerialized]
    public bool m_bStandardOrEvo = true;
    private float m_fMaxVelocityAngleToBall = 360f;
    /// <summary>
    /// Fraction of velocity removed per call (not per second) by updateVelocityStepAtSpeed when the
    /// player is above the requested top speed.
    /// </summary>
    private float m_fFixedFriction = 0.05f;

    public enum ControlledBy
    {
        Player = 0,
        Cpu = 1,
        Any = 2,
    }

    /// <summary>
    /// Resets the local rotation so all facing lives on m_oVisual, precomputes the squared dead
    /// zone and sorts the motion lists before any state can query them.
    /// </summary>
    private void Awake()
    {
        transform.localRotation = Quaternion.identity;
        m_fMoveDeadZoneSqr = m_fMoveStickDeadZone * m_fMoveStickDeadZone;
        initializeMotions();
        m_oVisualDebugState.gameObject.SetActive(false);
    }

    /// <summary>
    /// After base initialization, aims the animator's IK look-at at the ball; GameUtils.ball must
    /// already exist by then.
    /// </summary>
    protected override void initialize(bool _bForce = false)
    {
        base.initialize(_bForce);
        m_oLookAt = m_oAnimator.GetComponent<IKLookAt>();
        m_oLookAt.LookAt(GameUtils.ball.transform);
    }

    /// <summary>
    /// Lets the steering helpers run both in real frames and inside the fixed-step simulations of
    /// timeToReachTarget without changing their code.
    /// </summary>
    private float GetCurrentDeltaTime()
    {
        if (!m_bSimulating)
        {
            return Time.deltaTime;
        }
        return m_fSimulatingDeltaTime;
    }

    /// <summary>
    /// For humans, small stick values are cut to zero and larger ones are turned into field space
    /// by the gameplay camera. Example: a dead zone of 0.2 gives 0.04 squared, so a stick reading
    /// of length 0.15 (0.0225 squared) returns zero. CPU input is returned unchanged and skips the
    /// dead zone.
    /// </summary>
    public Vector2 getInputVector()
    {
        if (isCpuControlled())
        {
            return m_vMoveVector.get();
        }
        if (m_vMoveVector.get().SqrMagnitude() < m_fMoveDeadZoneSqr)
        {
            return Vector2.zero;
        }
        return StateMachineSingleton<GameplayManager>.Instance.m_oGameplayCamera.transformInputVector(m_vMoveVector.get());
    }

    /// <summary>
    /// Falls back to the visual forward on the XZ plane when there is no input, so callers always
    /// get a direction to act on.
    /// </summary>
    public Vector2 getInputVectorDefaultForward()
    {
        Vector2 vInput = getInputVector();
        if (UnityUtils.isZero(vInput))
        {
            return UnityUtils.toVector2xz(GetForward());
        }
        return vInput;
    }

    /// <summary>
    /// Falls back to the current velocity when there is no input; that can itself be zero if the
    /// player is standing still.
    /// </summary>
    public Vector2 getInputVectorDefaultVelocity()
    {
        Vector2 vInput = getInputVector();
        if (UnityUtils.isZero(vInput))
        {
            return m_vVelocity;
        }
        return vInput;
    }

    /// <summary>
    /// Returns false for CPU players without touching their state; humans are sent to the move
    /// state unforced.
    /// </summary>
    public bool assureHumanControl()
    {
        if (isHuman())
        {
            toMove(false);
            return true;
        }
        return false;
    }

    public bool isHuman()
    {
        return m_iPlayerIndex != -1;
    }

    public bool isCpuControlled()
    {
        return m_iPlayerIndex == -1;
    }

    public ControlledBy getControlledBy()
    {
        if (!isCpuControlled())
        {
            return ControlledBy.Player;
        }
        return ControlledBy.Cpu;
    }

    /// <summary>
    /// Compares the sign of the player's X offset from a centre line with the sign of the team's
    /// attack direction. The centre is X = 0, or, when offside-relative, the centre of the valid
    /// ball bounds from GameplayManager. Mathf.Sign returns 1 for zero, so a player exactly on the
    /// line counts as on the positive-X side.
    /// </summary>
    public bool isInOpponentField(bool bOffsideRelative)
    {
        float fCenterX = bOffsideRelative ? StateMachineSingleton<GameplayManager>.Instance.getValidBoundsForBall(true, 2f).center.x : 0f;
        float fSide = Mathf.Sign(transform.position.x - fCenterX);
        float fAttackSide = Mathf.Sign(m_oMyTeam.getAttackDirection().x);
        return fSide == fAttackSide;
    }

    public bool hasTheBall()
    {
        return GameUtils.ball.m_oPlayerOwner == this;
    }

    /// <summary>
    /// Zeroes velocity; the animation is stopped only when asked, so callers that want the player
    /// to glide into an idle animation pass false.
    /// </summary>
    public void stop(bool _bStopAnimation = false)
    {
        m_vVelocity = Vector2.zero;
        if (_bStopAnimation)
        {
            m_oUpdateAnimationVariables.Stop();
        }
    }

    /// <summary>
    /// Moves by one frame of the current velocity using the real frame time.
    /// </summary>
    public void updatePositionStep(bool _bCheckForbiddenZones = false)
    {
        updatePosition(m_vVelocity * Time.deltaTime, _bCheckForbiddenZones);
    }

    /// <summary>
    /// Remembers the old position first because the forbidden-zone check needs both positions to
    /// push the player back out.
    /// </summary>
    public void updatePosition(Vector2 _vDisplacement, bool _bCheckForbiddenZones = false)
    {
        vPrevious = UnityUtils.toVector2xz(transform.position);
        transform.position = transform.position + UnityUtils.toVector3xz(_vDisplacement);
        if (_bCheckForbiddenZones)
        {
            SceneSingleton<FieldManager>.Instance.checkForbiddenZones(vPrevious, this);
        }
    }

    /// <summary>
    /// Overload for callers that do not need the point where the target was met.
    /// </summary>
    public bool updateVelocityToPoint(Vector2 _vCurrentPos, Vector2 _vPoint, float _fMaxSpeed, bool _bArriveStopped, float _fRadiusToPoint)
    {
        return updateVelocityToPoint(_vCurrentPos, _vPoint, _fMaxSpeed, _bArriveStopped, _fRadiusToPoint, out _);
    }

    /// <summary>
    /// Performs one steering step toward a point and reports whether the step's path passes within
    /// the radius of it. Radii below 0.03 are raised to 0.03 so a zero radius can still succeed.
    /// With _bArriveStopped, the player brakes once braking alone would reach the target, otherwise
    /// runs at a speed that tapers near the point. When the step reaches the target, a slow
    /// arriving player (under 1.5) is stopped dead, and _vReachedPoint becomes the step's end
    /// position.
    /// </summary>
    public bool updateVelocityToPoint(Vector2 _vCurrentPos, Vector2 _vPoint, float _fMaxSpeed, bool _bArriveStopped, float _fRadiusToPoint, out Vector2 _vReachedPoint)
    {
        _vReachedPoint = _vPoint;
        if (_fRadiusToPoint < 0.03f)
        {
            _fRadiusToPoint = 0.03f;
        }
        Vector2 vToPoint = _vPoint - _vCurrentPos;
        float fSpeedSqr = m_vVelocity.sqrMagnitude;
        float fDistanceSqr = vToPoint.sqrMagnitude;
        // Braking branch for a velocity pointing too far from the target while the speed squared
        // exceeds the remaining distance squared; it decelerates hard and turns the velocity up to
        // 5 degrees toward the point.
        if (UnityUtils.absolute(UnityUtils.signedAngle(m_vVelocity, vToPoint)) > m_fMaxVelocityAngleToBall && fSpeedSqr > fDistanceSqr)
        {
            updateVelocityStepDeceleratingToTarget(0f, 5f, _vPoint, stats.STRONG_DECELERATION);
        }
        else if (_bArriveStopped)
        {
            // If braking from the current velocity would already carry the player into the target,
            // keep braking with a 2-degree turn instead of accelerating.
            if (reachTargetDecelerating(_vPoint, stats.STRONG_DECELERATION, 0.1f))
            {
                updateVelocityStepDeceleratingToTarget(0f, 2f, _vPoint, stats.STRONG_DECELERATION);
            }
            else if (fDistanceSqr > 0.1f * 0.1f)
            {
                // Speed scales with the distance that can be covered in a quarter of a second.
                // Example: max speed 6, 1 m left gives 1/6 × 4 ≈ 0.67, so the speed is 4; beyond
                // 1.5 m the factor clamps to 1 and the full 6 is used.
                float fTimeAtMaxSpeed = vToPoint.magnitude / _fMaxSpeed;
                float fSpeed = _fMaxSpeed * Mathf.Clamp01(fTimeAtMaxSpeed * 4f);
                updateVelocityStepAtSpeed(vToPoint.normalized, fSpeed, m_fFixedFriction);
            }
            else
            {
                // Within 0.1 m the player only brakes, so it settles on the point instead of
                // overshooting it.
                updateVelocityStepDeceleratingToTarget(0f, 2f, _vPoint, stats.STRONG_DECELERATION);
            }
        }
        else
        {
            updateVelocityStepAtSpeed(vToPoint.normalized, _fMaxSpeed, m_fFixedFriction);
        }
        // Tests the segment travelled this step rather than only its end, so a fast player who
        // passes through the radius in a single step still counts as arriving.
        Vector2 vNextPos = _vCurrentPos + m_vVelocity * GetCurrentDeltaTime();
        if (Math2D.getDistanceToSegment(_vPoint, _vCurrentPos, vNextPos) < _fRadiusToPoint)
        {
            if (_bArriveStopped && m_vVelocity.magnitude < 1.5f)
            {
                m_vVelocity = Vector2.zero;
            }
            _vReachedPoint = vNextPos;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dry-runs up to 100 braking steps from the transform's current position and reports whether
    /// the braking path passes within the radius of the target. The real velocity is saved and
    /// restored on both exits, so calling this has no effect on movement. With zero velocity the
    /// path never leaves the start, so only a target already within the radius is reported as
    /// reached.
    /// </summary>
    private bool reachTargetDecelerating(Vector2 _vTarget, float _fDecelerationAmount, float _fRadius = 0.1f)
    {
        Vector2 vSavedVelocity = m_vVelocity;
        Vector2 vPosition = UnityUtils.toVector2xz(transform.position);
        Vector2 vStart = vPosition;
        for (int i = 0; i < 100; i++)
        {
            updateVelocityStepDecelerating(0f, _fDecelerationAmount);
            vPosition += m_vVelocity * GetCurrentDeltaTime();
            if (Math2D.getDistanceToSegment(_vTarget, vStart, vPosition) < _fRadius)
            {
                m_vVelocity = vSavedVelocity;
                return true;
            }
        }
        m_vVelocity = vSavedVelocity;
        return false;
    }

    /// <summary>
    /// Returns true when the speed was limited this call. If already faster than the top speed
    /// (with 0.01 slack on the squared value), it only sheds a fixed fraction of velocity. Example:
    /// speed 10 with friction 0.05 becomes 9.5, regardless of frame time. Otherwise it accelerates
    /// along the direction by ACCELERATION times the step time and clamps to the top speed.
    /// </summary>
    public bool updateVelocityStepAtSpeed(Vector2 _vDirection, float _fTopSpeed, float _fFixedFriction = 0.05f)
    {
        if (m_vVelocity.sqrMagnitude > _fTopSpeed * _fTopSpeed + 0.01f)
        {
            m_vVelocity -= m_vVelocity * _fFixedFriction;
            return true;
        }
        m_vVelocity += _vDirection * stats.ACCELERATION * GetCurrentDeltaTime();
        if (m_vVelocity.sqrMagnitude > _fTopSpeed * _fTopSpeed)
        {
            m_vVelocity = m_vVelocity.normalized * _fTopSpeed;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reduces speed in proportion to itself per unit time. The floor only applies when the target
    /// speed is positive; with target 0 the magnitude is never below it, so the player just keeps
    /// slowing.
    /// </summary>
    public void updateVelocityStepDecelerating(float _fTargetSpeed, float _fDecelerationAmount)
    {
        m_vVelocity -= m_vVelocity * _fDecelerationAmount * GetCurrentDeltaTime();
        if (m_vVelocity.magnitude < _fTargetSpeed)
        {
            m_vVelocity = m_vVelocity.normalized * _fTargetSpeed;
        }
    }

    /// <summary>
    /// Same braking as updateVelocityStepDecelerating, then turns the velocity toward the target by
    /// up to the given degrees. The direction is measured from the transform's position, not from a
    /// simulated one.
    /// </summary>
    private void updateVelocityStepDeceleratingToTarget(float _fTargetSpeed, float _fDegreesTowardsTarget, Vector2 _vTarget, float _fDecelerationAmount)
    {
        m_vVelocity -= m_vVelocity * _fDecelerationAmount * GetCurrentDeltaTime();
        if (m_vVelocity.magnitude < _fTargetSpeed)
        {
            m_vVelocity = m_vVelocity.normalized * _fTargetSpeed;
        }
        if (_fDegreesTowardsTarget > 0f)
        {
            Vector2 vToTarget = _vTarget - UnityUtils.toVector2xz(transform.position);
            m_vVelocity = UnityUtils.rotateTowards(m_vVelocity, vToTarget, _fDegreesTowardsTarget);
        }
    }

    /// <summary>
    /// Straight-line extrapolation with the current velocity; it ignores acceleration and any
    /// pending automated motion.
    /// </summary>
    public Vector2 getPositionInTime(float _fTime)
    {
        return GameUtils.posXZ(this) + m_vVelocity * _fTime;
    }

    /// <summary>
    /// Quick estimate for AI ranking. If the player is already receiving and will reach the ball,
    /// or is in a motion that should reach it, the remaining time until that contact is returned
    /// directly. Otherwise it is straight distance over max speed plus 0.2 seconds plus what is
    /// left of any automated action, measured from that action's end point. Example: 6 m at 6 m/s
    /// with nothing pending gives 1.2 s.
    /// </summary>
    public float timeToReachTargetCheap(Vector2 _vTarget, float _fMaxSpeed, float _fPassedTime = 0f)
    {
        if (m_oPlayerReceivingBall.m_oState.isActiveAndEnabled && m_oPlayerReceivingBall.m_bReachesBall)
        {
            return m_oPlayerReceivingBall.m_fBallTime - GameplayManager.GameTime;
        }
        if (m_oUsedMotion != null && !m_oUsedMotion.m_bMotionDone && m_oUsedMotion.m_bShouldReachBall)
        {
            return m_oUsedMotion.m_fRealHitTime - GameplayManager.GameTime;
        }
        float fDelayedTime = 0f;
        Vector2 vDelayedPosition = Vector2.zero;
        Vector2 vPosition = UnityUtils.toVector2xz(transform.position);
        if (getDelayedStuff(out fDelayedTime, out vDelayedPosition, out _))
        {
            // _fPassedTime is subtracted from the automated action's remaining time so a query
            // about a future moment does not count time that will already have elapsed; it never
            // goes below zero.
            fDelayedTime = Mathf.Max(0f, fDelayedTime - _fPassedTime);
            vPosition = vDelayedPosition;
        }
        return UnityUtils.distance(vPosition, _vTarget) / _fMaxSpeed + 0.2f + fDelayedTime;
    }

    public float timeToReachTarget(Vector2 _vTarget, float _fRadius, float _fMaxSpeed, bool _bArriveStopped = false, float _fPassedTime = 0f, float _fMaxTime = -1f)
    {
        return timeToReachTarget(_vTarget, _fRadius, _fMaxSpeed, out _, _bArriveStopped, _fPassedTime, _fMaxTime);
    }

    /// <summary>
    /// Predicts the arrival time by replaying the real steering (updateVelocityToPoint) in
    /// fixed-delta steps for up to 5 seconds, starting after any pending automated action. Without
    /// a max time, the first step that reaches the radius ends the search. With a max time, the
    /// search keeps going after a first reach to find one within 0.03 of the exact target; if the
    /// time limit passes, the last reach time and point are returned instead. If the target is
    /// never reached, _vReachedTarget is where the simulation ended and the returned time is at or
    /// past the limit.
    /// </summary>
    public float timeToReachTarget(Vector2 _vTarget, float _fRadius, float _fMaxSpeed, out Vector2 _vReachedTarget, bool _bArriveStopped = false, float _fPassedTime = 0f, float _fMaxTime = -1f)
    {
        _vReachedTarget = _vTarget;
        Vector2 vSavedVelocity = m_vVelocity;
        float fDelayedTime = 0f;
        Vector2 vDelayedPosition = Vector2.zero;
        Vector2 vPosition = UnityUtils.toVector2xz(transform.position);
        if (getDelayedStuff(out fDelayedTime, out vDelayedPosition, out _))
        {
            fDelayedTime = Mathf.Max(0f, fDelayedTime - _fPassedTime);
            vPosition = vDelayedPosition;
        }
        bool bReached = false;
        float fMaxSimulationTime = 5f;
        float fStep = Time.fixedDeltaTime;
        float fTime = fDelayedTime;
        // Already inside the radius: no simulation runs, and the result is just the remaining
        // delayed time.
        if (UnityUtils.distance(_vTarget, vPosition) < _fRadius)
        {
            bReached = true;
        }
        else
        {
            // Switches the steering helpers to the fixed step; m_bSimulating is reset after the
            // loop, and nothing inside may return early or the player would keep using the
            // simulated delta time.
            m_bSimulating = true;
            m_fSimulatingDeltaTime = fStep;
            Vector2 vLastReached = _vTarget;
            float fLastReachedTime = 0f;
            // The first step is counted before the loop. Example: with a 0.02 s fixed step and no
            // delay, a target reached on the first step reports 0.02 s, and the 5 s cap allows
            // about 250 steps.
            fTime += fStep;
            while (fTime < fMaxSimulationTime)
            {
                if (_fMaxTime > 0f && fTime > _fMaxTime)
                {
                    if (bReached)
                    {
                        _vReachedTarget = vLastReached;
                        fTime = fLastReachedTime;
                    }
                    break;
                }
                if (updateVelocityToPoint(vPosition, _vTarget, _fMaxSpeed, _bArriveStopped, _fRadius, out _vReachedTarget))
                {
                    bReached = true;
                    if (_fMaxTime < 0f || UnityUtils.distance(_vReachedTarget, _vTarget) < 0.03f)
                    {
                        break;
                    }
                    vLastReached = _vReachedTarget;
                    fLastReachedTime = fTime;
                }
                // The simulated position is advanced here, separately from the transform, which
                // stays where it was throughout the prediction.
                vPosition += m_vVelocity * fStep;
                fTime += fStep;
            }
            m_bSimulating = false;
        }
        if (!bReached)
        {
            _vReachedTarget = vPosition;
        }
        // Restores the velocity that the simulation overwrote, so the call is free of side effects
        // on movement.
        m_vVelocity = vSavedVelocity;
        return fTime;
    }

    /// <summary>
    /// Per-frame order matters: facing is updated after AI stats so this frame's wanted forward is
    /// used, and the hit-annul timer runs on real frame time.
    /// </summary>
    public override void update()
    {
        base.update();
        updateBasePlayerIntensity();
        AIstats.update();
        updateFacing();
        m_oChargeBarUI.update();
        m_fAnnulHitsTimer -= Time.deltaTime;
    }

    public void OnBreak()
    {
    }

    /// <summary>
    /// Collects each root's PlayerMotion components into its list in priority order; receive
    /// motions also widen m_fMaxControlHeight. The roots must be assigned, since each is
    /// dereferenced here from Awake.
    /// </summary>
    private void initializeMotions()
    {
        foreach (PlayerMotion oMotion in m_oMotionsHitRoot.GetComponentsInChildren<PlayerMotion>())
        {
            addMotionOrdered(m_aoMotionsHit, oMotion);
        }
        foreach (PlayerMotion oMotion in m_oMotionsGkRoot.GetComponentsInChildren<PlayerMotion>())
        {
            addMotionOrdered(m_aoMotionsGK, oMotion);
        }
        foreach (PlayerMotion oMotion in m_oMotionsControlRoot.GetComponentsInChildren<PlayerMotion>())
        {
            addMotionOrdered(m_aoMotionsReceive, oMotion);
            m_fMaxControlHeight = Mathf.Max(m_fMaxControlHeight, oMotion.GetMaxHitHeight());
        }
    }

    /// <summary>
    /// Inserts before the first entry with a strictly higher priority, so motions with equal
    /// priority keep the order in which they were found.
    /// </summary>
    private void addMotionOrdered(List<PlayerMotion> _aoList, PlayerMotion _oMotion)
    {
        for (int i = 0; i < _aoList.Count; i++)
        {
            if (_oMotion.m_fPriority < _aoList[i].m_fPriority)
            {
                _aoList.Insert(i, _oMotion);
                return;
            }
        }
        _aoList.Add(_oMotion);
    }

    /// <summary>
    /// Returns zero when no motion is running.
    /// </summary>
    public Vector3 getMotionEffect()
    {
        if (m_oUsedMotion != null)
        {
            return m_oUsedMotion.getUsedEffect();
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Searches the hit motions for the one that meets the ball soonest. A motion is kept only if
    /// it supports the hit type, its ball-possession requirement matches, its angles allow the
    /// target, and GameUtils.fastestPointToBall finds a reachable contact. Among those, the
    /// earliest ball time within _fMaxTimeAround wins (negative means no limit). The winner gets
    /// its height blend, hit type and setup, is flagged to reach the ball, and becomes the active
    /// motion.
    /// </summary>
    public bool checkPlayerMotionsHit(eHitBall _eHitType, float _fMaxTimeAround = -1f, bool _bRepeat = true)
    {
        Vector3 vTarget = GetTargetLookAt(_eHitType);
        PlayerMotion oSelected = null;
        float fSelectedMovingTime = float.PositiveInfinity;
        float fBestBallTime = float.PositiveInfinity;
        Vector2 vSelectedMovePos = Vector2.zero;
        Vector3 vSelectedBallPos = Vector3.zero;
        Vector3 vSelectedHitOffset = Vector3.zero;
        float fSelectedMaxMovement = 0f;
        bool bSprint = IsPressingSprint();
        for (int i = 0; i < m_aoMotionsHit.Count; i++)
        {
            PlayerMotion oMotion = m_aoMotionsHit[i];
            if (!oMotion.CheckHitType(_eHitType))
            {
                continue;
            }
            // Keeps BOTH motions, non-volley motions when this player has the ball, and volley
            // motions when it does not; the XOR is true in exactly those two non-BOTH cases.
            if (oMotion.m_ePlayerMotionHitWhen != PlayerMotionHitWhen.BOTH && !(hasTheBall() ^ (oMotion.m_ePlayerMotionHitWhen == PlayerMotionHitWhen.VOLLEY)))
            {
                continue;
            }
            oMotion.m_bUseSprintSpeed = bSprint;
            if (!oMotion.CheckAngles(vTarget))
            {
                continue;
            }
            float fMovingTime, fBallTime;
            Vector2 vMovePos;
            Vector3 vBallPos;
            Vector3 vHitOffset = oMotion.PrepareRotationAndGetHitOffset(vTarget, false, 0f, false);
            // The plant-foot distance decides whether the player is already close enough to the
            // ball to use the near-ball pre-hit movement allowance.
            bool bNearBall = (UnityUtils.toVector2xz(transform.position + vHitOffset) - GameUtils.posXZ(GameUtils.ball)).magnitude < oMotion.m_fPlantFootSpeedMultiplier_Distance;
            float fMaxMovement = oMotion.GetPreHitMovement(bNearBall) + oMotion.GetMaxAnimationMovementBeforeHit(true);
            float fHeightMargin = 0f;
            float fMaxHeight = oMotion.GetMaxHitHeight() + fHeightMargin;
            float fMinHeight = oMotion.GetMinHitHeight() - fHeightMargin;
            if (GameUtils.fastestPointToBall(this, GameUtils.ball, out vMovePos, out vBallPos, out fMovingTime, out fBallTime, getMaxSpeedWithoutBall(bSprint), UnityUtils.toVector2xz(vHitOffset), fMaxHeight, fMinHeight, oMotion.GetHitTime(), fMaxMovement, false))
            {
                oMotion.Log("Available; MovingTime " + UnityUtils.Print(fMovingTime) + "; BallTime " + UnityUtils.Print(fBallTime) + " Max Time: " + _fMaxTimeAround, false, m_bDebugState, false);
                // A motion faster than the best so far but outside the time window still lowers
                // fBestBallTime; that value is only used afterwards in the failure log.
                if (fBallTime < fBestBallTime && (_fMaxTimeAround < 0f || fBallTime <= _fMaxTimeAround))
                {
                    fSelectedMovingTime = fMovingTime;
                    fBestBallTime = fBallTime;
                    vSelectedMovePos = vMovePos;
                    vSelectedBallPos = vBallPos;
                    vSelectedHitOffset = vHitOffset;
                    oSelected = oMotion;
                    fSelectedMaxMovement = fMaxMovement;
                    continue;
                }
                if (fBallTime < fBestBallTime)
                {
                    fBestBallTime = fBallTime;
                }
            }
        }
        if (oSelected != null)
        {
            // The player's hit position is the ball contact point minus the motion's hit offset,
            // so the foot or body part lands on the ball.
            Vector3 vHitPos = vSelectedBallPos - vSelectedHitOffset;
            oSelected.Log("Selected", false, m_bDebugState, false);
            Log("Ball Time " + fBestBallTime + "; BallPos " + UnityUtils.Print(vSelectedBallPos), false);
            Log("MovePos " + UnityUtils.Print(vSelectedMovePos) + "; HitPos " + UnityUtils.Print(vHitPos) + "; HitOffset " + UnityUtils.Print(vSelectedHitOffset), false);
            Log("Distance: " + UnityUtils.Print(UnityUtils.distance(UnityUtils.toVector2xz(vHitPos), vSelectedMovePos)) + ", Max " + fSelectedMaxMovement, false);
            UnityUtils.DrawPoint(UnityUtils.toVector3xz(vSelectedMovePos) + Vector3.up * 0.1f, 0.3f, Color.blue, 4f);
            UnityUtils.DrawPoint(vHitPos + Vector3.up * (UnityUtils.approximately(vHitPos.y, 0f) ? 0.1f : 0f), 0.3f, Color.green, 4f);
            UnityUtils.DrawPoint(vSelectedBallPos, 0.3f, Color.white, 4f);
            // Only motions whose first animation spans a vertical range get a height blend.
            // Example: min 0.2, max 1.0, ball at 0.6 gives a blend of 0.5, and 0.4 of vertical
            // offset is added to the motion.
            if (oSelected.m_aoAnims[0].m_fMaxVerticalDistance > 0f)
            {
                float fBlend = Mathf.InverseLerp(oSelected.GetMinHitHeight(), oSelected.GetMaxHitHeight(), vSelectedBallPos.y);
                m_oAnimator.SetFloat(m_sHeightBlendingParam, fBlend);
                oSelected.AddVerticalOffset(vSelectedBallPos.y - oSelected.GetMinHitHeight());
                oSelected.Log("Blending: " + UnityUtils.Print(fBlend) + " - " + UnityUtils.Print(oSelected.GetMinHitHeight()) + " " + UnityUtils.Print(oSelected.GetMaxHitHeight()) + " - " + UnityUtils.Print(vSelectedBallPos.y), false, m_bDebugState, false);
            }
            oSelected.SetHitType(_eHitType);
            oSelected.Setup(fSelectedMovingTime, fBestBallTime, vHitPos, -1f);
            oSelected.m_bShouldReachBall = true;
            oSelected.m_vPlayerMovePosition = vSelectedMovePos;
            setPlayerMotion(oSelected);
            return true;
        }
        Log("Hit Motion not found! " + fBestBallTime + " VS " + _fMaxTimeAround + "(max)", true);
        return false;
    }

    /// <summary>
    /// Re-runs the contact search for a motion that is already chosen, allowing 0.1 of extra height
    /// margin each way. m_bRechecking is set only around the search. On failure the motion keeps
    /// its earlier setup; on success it is set up again and restarted. Unlike the first search, it
    /// does not change the hit type or the reach flag.
    /// </summary>
    public void RecheckHitMotion(PlayerMotion _oMotion)
    {
        _oMotion.m_bUseSprintSpeed = IsPressingSprint();
        float fMovingTime, fBallTime;
        Vector2 vMovePos;
        Vector3 vBallPos;
        Vector3 vTarget = GetTargetLookAt(_oMotion.m_eKick);
        Vector3 vHitOffset = _oMotion.PrepareRotationAndGetHitOffset(vTarget, false, 0f, false);
        bool bNearBall = (UnityUtils.toVector2xz(transform.position + vHitOffset) - GameUtils.posXZ(GameUtils.ball)).magnitude < _oMotion.m_fPlantFootSpeedMultiplier_Distance;
        float fMaxMovement = _oMotion.GetPreHitMovement(bNearBall) + _oMotion.GetMaxAnimationMovementBeforeHit(true);
        _oMotion.m_bRechecking = true;
        bool bFound = GameUtils.fastestPointToBall(this, GameUtils.ball, out vMovePos, out vBallPos, out fMovingTime, out fBallTime, getMaxSpeedWithoutBall(_oMotion.m_bUseSprintSpeed), UnityUtils.toVector2xz(vHitOffset), _oMotion.GetMaxHitHeight() + 0.1f, _oMotion.GetMinHitHeight() - 0.1f, _oMotion.GetHitTime(), fMaxMovement, false);
        _oMotion.m_bRechecking = false;
        if (!bFound)
        {
            _oMotion.Log("Rechecked failed", false, m_bDebugState, false);
            return;
        }
        _oMotion.Log("Rechecked; MovingTime " + UnityUtils.Print(fMovingTime) + "; BallTime " + UnityUtils.Print(fBallTime), false, m_bDebugState, false);
        Vector3 vHitPos = vBallPos - vHitOffset;
        Log("Ball Time " + fBallTime + "; BallPos " + UnityUtils.Print(vBallPos), false);
        Log("MovePos " + UnityUtils.Print(vMovePos) + "; HitPos " + UnityUtils.Print(vHitPos) + "; HitOffset " + UnityUtils.Print(vHitOffset), false);
        UnityUtils.DrawPoint(UnityUtils.toVector3xz(vMovePos) + Vector3.up * 0.1f, 0.3f, Color.blue, 4f);
        UnityUtils.DrawPoint(vHitPos + Vector3.up * (UnityUtils.approximately(vHitPos.y, 0f) ? 0.1f : 0f), 0.3f, Color.green, 4f);
        UnityUtils.DrawPoint(vBallPos, 0.3f, Color.white, 4f);
        if (_oMotion.m_aoAnims[0].m_fMaxVerticalDistance > 0f)
        {
            float fBlend = Mathf.InverseLerp(_oMotion.GetMinHitHeight(), _oMotion.GetMaxHitHeight(), vBallPos.y);
            m_oAnimator.SetFloat(m_sHeightBlendingParam, fBlend);
            _oMotion.AddVerticalOffset(vBallPos.y - _oMotion.GetMinHitHeight());
            _oMotion.Log("Blending: " + UnityUtils.Print(fBlend) + " - " + UnityUtils.Print(_oMotion.GetMinHitHeight()) + " " + UnityUtils.Print(_oMotion.GetMaxHitHeight()) + " - " + UnityUtils.Print(vBallPos.y), false, m_bDebugState, false);
        }
        _oMotion.Setup(fMovingTime, fBallTime, vHitPos, -1f);
        setPlayerMotion(_oMotion);
    }

    /// <summary>
    /// Turns the keeper to face the ball at once, then asks the ball where it will cross the goal
    /// and where it can be caught. The catch point is tried first, then the goal point, both
    /// requiring a full match; finally the catch point is tried again, this time allowed to launch
    /// the best partial match. When both points coincide, only that last attempt runs.
    /// </summary>
    public bool checkPlayerMotionsGK()
    {
        Vector3 vBallPos = GameUtils.ball.transform.position;
        Vector3 vPlayerPos = transform.position;
        SetWantedForward(vBallPos - vPlayerPos, true);
        float fTimeAtGoal;
        Vector3 vBallAtGoal, vBallToCatch;
        if (GameUtils.ball.getBallPosAtGoal(out fTimeAtGoal, out vBallAtGoal, this, out vBallToCatch))
        {
            UnityUtils.DrawPoint(vBallAtGoal, 0.2f, Color.blue, 10f);
            UnityUtils.DrawPoint2(vBallToCatch, 0.3f, Color.green, 10f);
            bool bSamePoint = vBallAtGoal == vBallToCatch;
            if (!bSamePoint && CheckCatch(vBallToCatch, fTimeAtGoal, false))
            {
                return true;
            }
            if (!bSamePoint && CheckCatch(vBallAtGoal, fTimeAtGoal, false))
            {
                return true;
            }
            if (CheckCatch(vBallToCatch, fTimeAtGoal, true))
            {
                return true;
            }
        }
        Log("checkPlayerMotionsGK: No motion found", false);
        return false;
    }

    /// <summary>
    /// Walks the goalkeeper motions that suit the ball's sideways position relative to m_oVisual.
    /// The first motion that is in height, in time and in distance is launched at once, as reaching
    /// the ball. Otherwise each is scored, and with _bLaunchNoReach the highest score is launched
    /// as not reaching.
    /// </summary>
    private bool CheckCatch(Vector3 _vBallPositionToCatch, float _fBallTime, bool _bLaunchNoReach)
    {
        Vector3 vBallPos = GameUtils.ball.transform.position;
        Vector3 vBallInPlayer = m_oVisual.InverseTransformPoint(_vBallPositionToCatch);
        Log("TimeAtGoal: " + UnityUtils.Print(_fBallTime) + ", BallPos: " + UnityUtils.Print(_vBallPositionToCatch) + ", BallInPlayer: " + UnityUtils.Print(vBallInPlayer), false);
        Vector2 vPlayerPos = UnityUtils.posXZ(transform);
        PlayerMotion oBestMotion = null;
        float fBestScore = 0f;
        Vector3 vBestBallPosition = Vector3.zero;
        float fBestMovingTime = 0f;
        float fBestHitTime = 0f;
        Vector3 vBestPlayerPosWhenCatch = Vector3.zero;
        for (int i = 0; i < m_aoMotionsGK.Count; i++)
        {
            PlayerMotion oMotion = m_aoMotionsGK[i];
            float fTimeScore = 0f;
            float fHeightScore = 0f;
            float fDistanceScore = 0f;
            Vector3 vBallPosition = _vBallPositionToCatch;
            float fHitTime = _fBallTime;
            if (!oMotion.CheckGKDirection(vBallInPlayer.x))
            {
                continue;
            }
            oMotion.Log("Direction Ok", false, m_bDebugState, false);
            float fMinHeight = oMotion.GetMinHitHeight();
            // Minimum hit heights strictly between 0.15 and 0.3 are treated as 0.15 for this check
            // only; the motion's own value is unchanged.
            if (fMinHeight < 0.3f && fMinHeight > 0.15f)
            {
                Debug.LogWarning("Marcos, baja el min de " + oMotion.name);
                fMinHeight = 0.15f;
            }
            float fMaxHeight = oMotion.GetMaxHitHeight();
            bool bInHeight = vBallPosition.y >= fMinHeight && vBallPosition.y <= fMaxHeight;
            oMotion.Log("Height: " + bInHeight.ToString() + " -> " + UnityUtils.Print(vBallPosition.y) + " in " + UnityUtils.Print(fMinHeight) + " <> " + UnityUtils.Print(fMaxHeight), false, m_bDebugState, false);
            // An in-height ball scores 10000; otherwise the score is the gap below max height
            // times 1000. Example: max 2.0 and ball at 2.5 gives -500, so balls further above a
            // motion's reach score lower. The target height is then capped at the motion's max.
            fHeightScore = bInHeight ? 10000f : (fMaxHeight - vBallPosition.y) * 1000f;
            if (!bInHeight)
            {
                vBallPosition.y = fMaxHeight;
            }
            float fMotionHitTime = oMotion.GetHitTime();
            fHitTime = _fBallTime;
            bool bInTime = fMotionHitTime <= _fBallTime;
            oMotion.Log("Time " + bInTime.ToString() + ": " + UnityUtils.Print(fMotionHitTime) + " VS " + UnityUtils.Print(_fBallTime), false, m_bDebugState, false);
            // Spare time converted to a distance at goalkeeper max speed, so motions that leave
            // more time score higher. If the motion is slower than the ball, the hit time is
            // pushed back to the motion's own hit time.
            fTimeScore = (_fBallTime - fMotionHitTime) * stats.GK_MAXSPEED;
            if (!bInTime)
            {
                fHitTime = fMotionHitTime;
            }
            Vector3 vHitOffset = oMotion.PrepareRotationAndGetHitOffset(vBallPos, true, vBallPosition.y - fMinHeight, false);
            Vector3 vPlayerPosWhenCatch = vBallPosition - vHitOffset;
            Vector2 vMovePos = UnityUtils.toVector2xz(vPlayerPosWhenCatch);
            float fMovingTime = 0f;
            bool bInDistance = true;
            float fDistance = UnityUtils.distance(vPlayerPos, UnityUtils.toVector2xz(vPlayerPosWhenCatch));
            oMotion.Log("Distance: " + fDistance, false, m_bDebugState, false);
            // Motions whose animation already moves the keeper further than the catch point is
            // away are skipped, because they would overshoot it.
            if (fDistance < oMotion.GetMinAnimationMovementBeforeHit())
            {
                oMotion.Log("Too near", false, m_bDebugState, false);
                continue;
            }
            fDistanceScore = -fDistance;
            float fMaxMovement = oMotion.GetMaxAnimationMovementBeforeHit(true);
            // When the catch point lies beyond what the animation covers, the keeper may walk
            // first, limited to the spare time. It counts as in distance only if that walk brings
            // it within the animation's reach. A late motion (not in time) gets no walk and is
            // marked out of distance.
            if (fDistance > fMaxMovement)
            {
                if (bInTime)
                {
                    oMotion.Log("Too far. Checking pre-anim movement", false, m_bDebugState, false);
                    fMovingTime = timeToReachTarget(UnityUtils.toVector2xz(vPlayerPosWhenCatch), fMaxMovement, stats.GK_MAXSPEED, out vMovePos, false, 0f, _fBallTime - fMotionHitTime);
                    fDistance = UnityUtils.distance(vMovePos, UnityUtils.toVector2xz(vPlayerPosWhenCatch));
                    if (fDistance > fMaxMovement)
                    {
                        oMotion.Log("Still too far: " + UnityUtils.Print(_fBallTime) + " VS " + UnityUtils.Print(fMovingTime) + " - " + UnityUtils.Print(fMotionHitTime), false, m_bDebugState, false);
                        fMovingTime = _fBallTime - fMotionHitTime;
                        bInDistance = false;
                    }
                    oMotion.Log("Moving before anim: " + UnityUtils.Print(fMovingTime), false, m_bDebugState, false);
                }
                else
                {
                    bInDistance = false;
                }
            }
            else
            {
                oMotion.Log("In Distance", false, m_bDebugState, false);
            }
            oMotion.Log("Available: PlayerPosWhenCatch: " + UnityUtils.Print(vPlayerPosWhenCatch) + " - BallPos: " + UnityUtils.Print(vBallPosition) + " - HitOffset: " + UnityUtils.Print(vHitOffset), false, m_bDebugState, false);
            if (fMovingTime > 0f)
            {
                oMotion.Log("    MovePos: " + UnityUtils.Print(vMovePos) + "MovingTime:" + UnityUtils.Print(fMovingTime), false, m_bDebugState, false);
            }
            if (bInHeight && bInTime && bInDistance)
            {
                UnityUtils.DrawPoint(transform.position, 0.3f, Color.red, 5f);
                UnityUtils.DrawPoint(UnityUtils.toVector3xz(vMovePos) + Vector3.up * 0.1f, 0.3f, new Color(1f, 0.5f, 0f), 10f);
                LaunchGKMotion(oMotion, true, vBallPosition, fMovingTime, fHitTime, vPlayerPosWhenCatch);
                return true;
            }
            // Height dominates the score, then spare time, then closeness, because the terms
            // differ by orders of magnitude.
            float fScore = fHeightScore + fTimeScore + fDistanceScore;
            Log("GK: " + oMotion.name + "(" + UnityUtils.Print(fScore) + ") VS " + oBestMotion + "(" + UnityUtils.Print(fBestScore) + ")", false);
            if (oBestMotion == null || fScore > fBestScore)
            {
                oBestMotion = oMotion;
                fBestScore = fScore;
                vBestBallPosition = vBallPosition;
                fBestMovingTime = fMovingTime;
                fBestHitTime = fHitTime;
                vBestPlayerPosWhenCatch = vPlayerPosWhenCatch;
            }
        }
        if (oBestMotion != null && _bLaunchNoReach)
        {
            LaunchGKMotion(oBestMotion, false, vBestBallPosition, fBestMovingTime, fBestHitTime, vBestPlayerPosWhenCatch);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Goalkeeper collecting a ball it can run to: it finds the nearest point of the ball's
    /// trajectory under m_fMaxControlHeight and converts the absolute ball time to time from now.
    /// Only centre motions are considered, and each must pass height, time and reach checks. The
    /// first that passes is launched as reaching the ball; a ball already past (time not positive)
    /// yields no motion.
    /// </summary>
    public bool checkPlayerMotionGoAndTakeBallGK()
    {
        Vector3 vBallPos = GameUtils.ball.transform.position;
        Vector3 vPlayerPos = transform.position;
        SetWantedForward(vBallPos - vPlayerPos, true);
        float fBallTime;
        Vector3 vNearestPoint = GameUtils.ball.getNearestPointInTrajectory(vPlayerPos, out fBallTime, m_fMaxControlHeight, 0);
        fBallTime -= GameplayManager.GameTime;
        if (fBallTime > 0f)
        {
            UnityUtils.DrawPoint(vNearestPoint, 0.2f, Color.blue, 10f);
            Log("BallTime: " + UnityUtils.Print(fBallTime) + ", BallPos: " + UnityUtils.Print(vNearestPoint), false);
            Vector2 vPlayerPosXZ = UnityUtils.posXZ(transform);
            for (int i = 0; i < m_aoMotionsGK.Count; i++)
            {
                PlayerMotion oMotion = m_aoMotionsGK[i];
                if (oMotion.m_eDirectionGK != PlayerMotionDirectionGK.CENTER)
                {
                    continue;
                }
                Vector3 vBallPosition = vNearestPoint;
                float fMinHeight = oMotion.GetMinHitHeight();
                if (fMinHeight < 0.3f && fMinHeight > 0.15f)
                {
                    Debug.LogWarning("Marcos, baja el min de " + oMotion.name);
                    fMinHeight = 0.15f;
                }
                float fMaxHeight = oMotion.GetMaxHitHeight();
                bool bInHeight = vBallPosition.y >= fMinHeight && vBallPosition.y <= fMaxHeight;
                oMotion.Log("Height: " + bInHeight.ToString() + " -> " + UnityUtils.Print(vBallPosition.y) + " in " + UnityUtils.Print(fMinHeight) + " <> " + UnityUtils.Print(fMaxHeight), false, m_bDebugState, false);
                if (!bInHeight)
                {
                    continue;
                }
                float fMotionHitTime = oMotion.GetHitTime();
                bool bInTime = fMotionHitTime <= fBallTime;
                oMotion.Log("Time " + bInTime.ToString() + ": " + UnityUtils.Print(fMotionHitTime) + " VS " + UnityUtils.Print(fBallTime), false, m_bDebugState, false);
                if (!bInTime)
                {
                    continue;
                }
                Vector3 vHitOffset = oMotion.PrepareRotationAndGetHitOffset(vBallPos, true, vBallPosition.y - fMinHeight, false);
                Vector3 vPlayerPosWhenCatch = vBallPosition - vHitOffset;
                Vector2 vMovePos = UnityUtils.toVector2xz(vPlayerPosWhenCatch);
                float fMovingTime = 0f;
                float fDistance = UnityUtils.distance(vPlayerPosXZ, UnityUtils.toVector2xz(vPlayerPosWhenCatch));
                float fMaxMovement = oMotion.GetMaxAnimationMovementBeforeHit(true);
                // A pre-animation walk is simulated only within the spare time before the motion
                // must start; if it still ends too far away, this motion is dropped.
                if (fDistance > fMaxMovement)
                {
                    oMotion.Log("Too far. Checking pre-anim movement", false, m_bDebugState, false);
                    fMovingTime = timeToReachTarget(UnityUtils.toVector2xz(vPlayerPosWhenCatch), fMaxMovement, stats.GK_MAXSPEED, out vMovePos, false, 0f, fBallTime - fMotionHitTime);
                    if (UnityUtils.distance(vMovePos, UnityUtils.toVector2xz(vPlayerPosWhenCatch)) > fMaxMovement)
                    {
                        oMotion.Log("Still too far: " + UnityUtils.Print(fBallTime) + " VS " + UnityUtils.Print(fMovingTime) + " - " + UnityUtils.Print(fMotionHitTime), false, m_bDebugState, false);
                        continue;
                    }
                    oMotion.Log("Moving before anim: " + UnityUtils.Print(fMovingTime), false, m_bDebugState, false);
                }
                else
                {
                    oMotion.Log("In Distance", false, m_bDebugState, false);
                }
                oMotion.Log("Available: PlayerPosWhenCatch: " + UnityUtils.Print(vPlayerPosWhenCatch) + " - BallPos: " + UnityUtils.Print(vBallPosition) + " - HitOffset: " + UnityUtils.Print(vHitOffset), false, m_bDebugState, false);
                if (fMovingTime > 0f)
                {
                    oMotion.Log("    MovePos: " + UnityUtils.Print(vMovePos) + "MovingTime:" + UnityUtils.Print(fMovingTime), false, m_bDebugState, false);
                }
                UnityUtils.DrawPoint(UnityUtils.toVector3xz(vMovePos) + Vector3.up * 0.1f, 0.3f, Color.red, 10f);
                LaunchGKMotion(oMotion, true, vBallPosition, fMovingTime, fBallTime, vPlayerPosWhenCatch);
                return true;
            }
        }
        Log("checkPlayerMotionGoAndTakeBallGK: No motion found", false);
        return false;
    }

    /// <summary>
    /// Applies the height blend, sets the motion up to move for the given time and hit at the given
    /// time and place, clears any facing target, and makes it the active motion. It returns the
    /// reach flag it was given.
    /// </summary>
    private bool LaunchGKMotion(PlayerMotion _oMotion, bool _bReach, Vector3 _vBallPosition, float _fMovingTime, float _fHitTime, Vector3 _vPlayerPositionWhenCatch)
    {
        SetGkMotionBlending(_oMotion, _vBallPosition);
        _oMotion.Setup(_fMovingTime, _fHitTime, _vPlayerPositionWhenCatch, -1f);
        _oMotion.Log("Setup: PlayerMovingTime:" + UnityUtils.Print(_fMovingTime) + ", HitTime: " + UnityUtils.Print(_fHitTime) + ", FinalTarget: " + UnityUtils.Print(_vPlayerPositionWhenCatch), true, m_bDebugState, false);
        UnityUtils.DrawPoint(_vPlayerPositionWhenCatch, 0.3f, Color.yellow, 10f);
        _oMotion.Log("Reach: " + _bReach.ToString(), false, m_bDebugState, false);
        _oMotion.m_bShouldReachBall = _bReach;
        SetFacingMovement(false, null);
        setPlayerMotion(_oMotion);
        return _bReach;
    }

    /// <summary>
    /// Blends by height above the motion's minimum divided by the first animation's vertical range,
    /// clamped to 0..1. Example: min 0.5, range 1.0 and ball at 1.2 gives 0.7. The other searches
    /// instead use InverseLerp between min and max hit height.
    /// </summary>
    private void SetGkMotionBlending(PlayerMotion _oMotion, Vector3 _vBallPosition)
    {
        if (_oMotion.m_aoAnims[0].m_fMaxVerticalDistance > 0f)
        {
            float fBlend = Mathf.Clamp01((_vBallPosition.y - _oMotion.GetMinHitHeight()) / _oMotion.m_aoAnims[0].m_fMaxVerticalDistance);
            m_oAnimator.SetFloat(m_sHeightBlendingParam, fBlend);
            _oMotion.Log("Blending: " + _vBallPosition.y + " - " + fBlend, false, m_bDebugState, false);
        }
    }

    /// <summary>
    /// Picks the control motion for receiving a ball at a target position. _fBallTime of -1 means
    /// no deadline: time filtering is skipped and the move time is stored on the motion. The first
    /// motion that passes the height and time checks is always returned. _bReachesBall, _bSprint
    /// and the two distances report how well the player gets there. If none passes and launching is
    /// allowed, a fallback is set up as not reaching; otherwise null comes back.
    /// </summary>
    public PlayerMotion checkPlayerMotionsReceive(Vector3 _vTargetBallPosition, float _fBallTime, out bool _bSprint, out bool _bReachesBall, bool _bLimitMaxSpeed, float _fLimitedMaxSpeed, out float _fDistanceToTarget, out float _fDistanceToSuccess, bool _bLaunchWhenNoReach = true)
    {
        _fDistanceToTarget = 0f;
        _fDistanceToSuccess = float.MaxValue;
        _bSprint = false;
        _bReachesBall = true;
        float fBallHeight = _vTargetBallPosition.y;
        bool bNoBallTime = UnityUtils.approximately(_fBallTime, -1f);
        bool bTooHigh = true;
        PlayerMotion oHighestMotion = null;
        bool bNoTime = true;
        PlayerMotion oLastInHeight = null;
        Log("Receive Height: " + _vTargetBallPosition.y, false);
        for (int i = 0; i < m_aoMotionsReceive.Count; i++)
        {
            PlayerMotion oMotion = m_aoMotionsReceive[i];
            float fMargin = 0.05f;
            // Heights get 0.05 of margin, and the first (lowest-priority-value) motion has no
            // lower bound, so any ball low enough for its maximum fits it.
            bool bInHeight = (i == 0 || fBallHeight >= oMotion.GetMinHitHeight() - fMargin) && fBallHeight <= oMotion.GetMaxHitHeight() + fMargin;
            // The highest-reaching motion is tracked only among motions examined before the loop
            // returns; it is the fallback when nothing fits in height.
            if (oHighestMotion == null || oMotion.GetMaxHitHeight() > oHighestMotion.GetMaxHitHeight())
            {
                oHighestMotion = oMotion;
            }
            if (!bInHeight)
            {
                continue;
            }
            oLastInHeight = oMotion;
            bTooHigh = false;
            float fHitTime = oMotion.GetHitTime();
            if (!bNoBallTime && fHitTime > _fBallTime)
            {
                continue;
            }
            bNoTime = false;
            float fBlend = 0f;
            float fHitPointDistance = 0f;
            if (oMotion.m_aoAnims[0].m_fMaxVerticalDistance > 0f)
            {
                fBlend = Mathf.InverseLerp(oMotion.GetMinHitHeight(), oMotion.GetMaxHitHeight(), fBallHeight);
                fHitPointDistance = Mathf.Clamp(fBallHeight - oMotion.GetMinHitHeight(), 0f, oMotion.m_aoAnims[0].m_fMaxVerticalDistance);
                m_oAnimator.SetFloat(m_sHeightBlendingParam, fBlend);
                oMotion.Log("Blending: " + UnityUtils.Print(fBlend) + " - " + UnityUtils.Print(oMotion.GetMinHitHeight()) + " " + UnityUtils.Print(oMotion.GetMaxHitHeight()) + " - " + UnityUtils.Print(fBallHeight), false, m_bDebugState, false);
            }
            Vector3 vHitOffset = oMotion.PrepareRotationAndGetHitOffset(_vTargetBallPosition, false, fHitPointDistance, true);
            vHitOffset.y += fHitPointDistance;
            Vector2 vHitPos = UnityUtils.toVector2xz(_vTargetBallPosition) - UnityUtils.toVector2xz(vHitOffset);
            // The acceptance radius adds the animation's own travel, the pre-hit movement and the
            // stats hit distance, so the player only needs to get that close before the motion
            // covers the rest.
            float fRadius = oMotion.GetMaxAnimationMovementBeforeHit(true) + oMotion.GetPreHitMovement(true) + stats.MOTION_HIT_DISTANCE;
            float fMaxTime = bNoBallTime ? float.MaxValue : _fBallTime - fHitTime;
            Vector2 vReached;
            float fSpeed = _bLimitMaxSpeed ? _fLimitedMaxSpeed : GetSpeed(false, false);
            float fMoveTime = timeToReachTarget(vHitPos, fRadius, fSpeed, out vReached, false, 0f, bNoBallTime ? -1f : fMaxTime);
            _fDistanceToTarget = (vReached - vHitPos).magnitude;
            // At normal speed a late arrival triggers a second simulation at sprint speed and sets
            // _bSprint; with a caller-imposed speed limit there is no sprint retry. Without a ball
            // time, fMaxTime is float.MaxValue, so no sprint is tried.
            if (!_bLimitMaxSpeed)
            {
                if (fMoveTime > fMaxTime)
                {
                    _bSprint = true;
                    fMoveTime = timeToReachTarget(vHitPos, fRadius, GetSpeed(false, true), out vReached, false, 0f, fMaxTime);
                    _fDistanceToTarget = (vReached - vHitPos).magnitude;
                    if (fMoveTime > fMaxTime)
                    {
                        _bReachesBall = false;
                    }
                }
            }
            else
            {
                _bReachesBall = fMoveTime <= fMaxTime;
            }
            // Shortfall beyond the acceptance radius, never negative. Example: 3 m left with a 1.2
            // m radius gives 1.8 m.
            _fDistanceToSuccess = System.Math.Max(0f, _fDistanceToTarget - fRadius);
            oMotion.Log("Distance: " + UnityUtils.Print(_fDistanceToTarget) + " VS " + UnityUtils.Print(fRadius), false, m_bDebugState, false);
            oMotion.Log("Player" + UnityUtils.Print(vReached) + " Hit" + UnityUtils.Print(vHitPos) + " Time " + fHitTime, false, m_bDebugState, false);
            oMotion.Log("Ball" + UnityUtils.Print(_vTargetBallPosition) + " T(" + _fBallTime + ")", false, m_bDebugState, false);
            oMotion.Log(_bReachesBall ? (_bSprint ? "Sprint" : "Run") : "Too far", false, m_bDebugState, false);
            if (bNoBallTime)
            {
                oMotion.m_fReceivingMoveTime = fMoveTime;
            }
            // When the ball cannot be reached and launching is not wanted, the rotation tried
            // during the offset calculation is undone, but the motion is still returned so callers
            // can read its results.
            if (_bReachesBall || _bLaunchWhenNoReach)
            {
                oMotion.m_bShouldReachBall = _bReachesBall;
                oMotion.Setup(0f, fHitTime, _vTargetBallPosition - vHitOffset, -1f);
            }
            else
            {
                oMotion.RestoreTextativeRotation();
            }
            return oMotion;
        }
        _bReachesBall = false;
        if (_bLaunchWhenNoReach)
        {
            PlayerMotion oFallback = null;
            // Nothing was in height, so the highest-reaching motion is used; if some motion was in
            // height but none was fast enough, the last such motion is used.
            if (bTooHigh)
            {
                oFallback = oHighestMotion;
                Log("Receive Too High", m_bDebugState);
            }
            else if (bNoTime)
            {
                oFallback = oLastInHeight;
                Log("Receive No time", m_bDebugState);
            }
            if (oFallback != null)
            {
                float fBlend = 0f;
                float fHitPointDistance = 0f;
                if (oFallback.m_aoAnims[0].m_fMaxVerticalDistance > 0f)
                {
                    fBlend = Mathf.InverseLerp(oFallback.GetMinHitHeight(), oFallback.GetMaxHitHeight(), fBallHeight);
                    fHitPointDistance = Mathf.Clamp(fBallHeight - oFallback.GetMinHitHeight(), 0f, oFallback.m_aoAnims[0].m_fMaxVerticalDistance);
                    m_oAnimator.SetFloat(m_sHeightBlendingParam, fBlend);
                    oFallback.Log("Blending anims. hitPointHeight: " + fBlend + " - hitPointDistance: " + fHitPointDistance, false, m_bDebugState, false);
                }
                // Faces along the vector from the target point to the ball's current position,
                // flattened to the ground, so the player turns toward where the ball is coming
                // from.
                Vector3 vLookTarget = transform.position + (GameUtils.ball.transform.position - _vTargetBallPosition);
                vLookTarget.y = 0f;
                Vector3 vHitOffset = oFallback.PrepareRotationAndGetHitOffset(vLookTarget, false, fHitPointDistance, false);
                vHitOffset.y += fHitPointDistance;
                // The fallback is set up against the motion's maximum hit height rather than the
                // real ball height.
                _vTargetBallPosition.y = oFallback.GetMaxHitHeight();
                oFallback.m_bShouldReachBall = false;
                oFallback.Setup(0f, oFallback.GetHitTime(), _vTargetBallPosition - vHitOffset, -1f);
                return oFallback;
            }
        }
        return null;
    }

    /// <summary>
    /// All motion launches funnel here: the player is registered as automated with GameplayManager
    /// before the motion starts and becomes the only active state. cancelAutomated undoes the
    /// registration.
    /// </summary>
    public void setPlayerMotion(PlayerMotion _oPlayerMotion)
    {
        StateMachineSingleton<GameplayManager>.Instance.registerAutomatedPlayer(this);
        _oPlayerMotion.StartPlayerMotion();
        HOCUtils.changeLonelyState(_oPlayerMotion, null, false, false);
    }

    /// <summary>
    /// The target depends on m_iChargingHitType, not on _eHitType. A shot aims at the centre of the
    /// goal line at half the field length, on the positive X side when m_bLeftOrRightSide is true.
    /// Other hits aim 10 units along m_vSavedHitDirection.
    /// </summary>
    public Vector3 GetTargetLookAt(eHitBall _eHitType)
    {
        Vector3 vTarget = Vector3.zero;
        if (m_iChargingHitType == eHitBall.Shot)
        {
            vTarget.x = (m_oMyTeam.m_bLeftOrRightSide ? 1 : -1) * SceneSingleton<FieldManager>.Instance.m_vFieldSize.x * 0.5f;
        }
        else
        {
            vTarget = transform.position + m_vSavedHitDirection * 10f;
        }
        return vTarget;
    }

    /// <summary>
    /// Turns gradually unless forced, and clears any facing target transform, which would otherwise
    /// override the wanted forward in updateFacing.
    /// </summary>
    public void lookAt(Vector3 vPosition, bool _bForce = false)
    {
        SetFacingMovement(true, null);
        SetWantedForward((vPosition - transform.position).normalized, _bForce);
    }

    public bool GetActionDown(string _sAction)
    {
        return SceneSingleton<RewiredManager>.Instance.GetActionDown(m_iPlayerIndex, _sAction);
    }

    public bool GetAction(string _sAction)
    {
        return SceneSingleton<RewiredManager>.Instance.GetAction(m_iPlayerIndex, _sAction);
    }

    public bool GetActionUp(string _sAction)
    {
        return SceneSingleton<RewiredManager>.Instance.GetActionUp(m_iPlayerIndex, _sAction);
    }

    /// <summary>
    /// Simulates a CPU holding a kick button for fTime seconds of the gameplay timer. Example:
    /// timer at 10 and fTime 0.5 keep hitPressed true until 10.5. Non-positive times are ignored.
    /// </summary>
    public void AISimulatePress(eHitBall iKick, float fTime)
    {
        if (fTime > 0f)
        {
            m_fAIChargeTime = StateMachineSingleton<GameplayManager>.Instance.m_fTimer + fTime;
            m_iAIKick = iKick;
        }
    }

    /// <summary>
    /// For a CPU with a pending simulated press of this kick type, the result is whether the
    /// deadline is still ahead; the first call after it passes clears the deadline. All other cases
    /// read the human's mapped button for the hit type.
    /// </summary>
    public bool hitPressed(eHitBall _iHit)
    {
        if (isCpuControlled() && m_fAIChargeTime > 0f && m_iAIKick == _iHit)
        {
            bool bStillPressed = m_fAIChargeTime > StateMachineSingleton<GameplayManager>.Instance.m_fTimer;
            m_fAIChargeTime = bStillPressed ? m_fAIChargeTime : 0f;
            return bStillPressed;
        }
        switch (_iHit)
        {
            case eHitBall.Pass:
                return GetAction("action1");
            case eHitBall.LobPass:
            case eHitBall.Center:
                return GetAction(SceneSingleton<RewiredManager>.Instance.lob(m_bStandardOrEvo));
            case eHitBall.Shot:
                return GetAction(SceneSingleton<RewiredManager>.Instance.shot(m_bStandardOrEvo));
            case eHitBall.Through:
                return GetAction("action4");
            default:
                return false;
        }
    }

    public bool hitJustReleased(eHitBall _iHit)
    {
        switch (_iHit)
        {
            case eHitBall.Pass:
                return GetActionUp("action1");
            case eHitBall.LobPass:
            case eHitBall.Center:
                return GetActionUp(SceneSingleton<RewiredManager>.Instance.lob(m_bStandardOrEvo));
            case eHitBall.Shot:
                return GetActionUp(SceneSingleton<RewiredManager>.Instance.shot(m_bStandardOrEvo));
            case eHitBall.Through:
                return GetActionUp("action4");
            default:
                return false;
        }
    }

    public bool hitJustPressed(eHitBall _iHit)
    {
        switch (_iHit)
        {
            case eHitBall.Pass:
                return GetActionDown("action1");
            case eHitBall.LobPass:
            case eHitBall.Center:
                return GetActionDown(SceneSingleton<RewiredManager>.Instance.lob(m_bStandardOrEvo));
            case eHitBall.Shot:
                return GetActionDown(SceneSingleton<RewiredManager>.Instance.shot(m_bStandardOrEvo));
            case eHitBall.Through:
                return GetActionDown("action4");
            default:
                return false;
        }
    }

    public void popDebugText(string _text, string _sCategory = "default")
    {
    }

    /// <summary>
    /// A CPU's stored AI kick is handed out once and cleared. For humans, nothing is reported while
    /// the annul timer runs, and when several buttons go down in the same frame the pass wins over
    /// lob, shot and through, in that order.
    /// </summary>
    public eHitBall CheckKickInput()
    {
        if (isCpuControlled())
        {
            eHitBall iKick = m_iAIKick;
            m_iAIKick = eHitBall.None;
            return iKick;
        }
        if (m_fAnnulHitsTimer > 0f)
        {
            return eHitBall.None;
        }
        if (GetActionDown("action1"))
        {
            return eHitBall.Pass;
        }
        if (GetActionDown(SceneSingleton<RewiredManager>.Instance.lob(m_bStandardOrEvo)))
        {
            return eHitBall.LobPass;
        }
        if (GetActionDown(SceneSingleton<RewiredManager>.Instance.shot(m_bStandardOrEvo)))
        {
            return eHitBall.Shot;
        }
        if (GetActionDown("action4"))
        {
            return eHitBall.Through;
        }
        return eHitBall.None;
    }

    /// <summary>
    /// Marks the kick as charging and plays its prepare events; a lob started inside the centre
    /// zone is turned into a Center hit with its own events.
    /// </summary>
    public void StartCharging(eHitBall iKick)
    {
        m_iChargingHitType = iKick;
        m_bChargingKick = true;
        switch (iKick)
        {
            case eHitBall.Pass:
                HOCUtils.playEvents(m_oPrePassEvents, false);
                break;
            case eHitBall.LobPass:
                if (SceneSingleton<FieldManager>.Instance.isCenterZone(this))
                {
                    m_iChargingHitType = eHitBall.Center;
                    HOCUtils.playEvents(m_oPreCenterPassEvents, false);
                }
                else
                {
                    HOCUtils.playEvents(m_oPreLobPassEvents, false);
                }
                break;
            case eHitBall.Shot:
                HOCUtils.playEvents(m_oPreShotEvents, false);
                break;
            case eHitBall.Through:
                HOCUtils.playEvents(m_oPreThroughEvents, false);
                break;
        }
    }

    /// <summary>
    /// Does nothing if no charge is active. The kick starts at once only when no hit type is
    /// stored; otherwise the stored type is left for whatever reads it.
    /// </summary>
    public void EndCharging()
    {
        if (m_bChargingKick)
        {
            m_bChargingKick = false;
            if (m_iHitTypeStored == eHitBall.None)
            {
                StartKick(-1f);
            }
        }
    }

    /// <summary>
    /// The stored hit type is cleared only when a hit motion was found; on failure it stays as it
    /// was.
    /// </summary>
    public bool StartKick(float _fMaxTimeAround = -1f)
    {
        if (!checkPlayerMotionsHit(m_iChargingHitType, _fMaxTimeAround, true))
        {
            return false;
        }
        m_iHitTypeStored = eHitBall.None;
        return true;
    }

    public void SetLastKick(eHitBall iKick)
    {
        m_iLastHitType = iKick;
    }

    /// <summary>
    /// Records the kick as the last one before playing the matching hit events; None or unlisted
    /// types only record it.
    /// </summary>
    public void playHitEvents(eHitBall iKick)
    {
        SetLastKick(iKick);
        switch (iKick)
        {
            case eHitBall.Pass:
                HOCUtils.playEvents(m_oPassEvents, false);
                break;
            case eHitBall.LobPass:
                HOCUtils.playEvents(m_oLobPassEvents, false);
                break;
            case eHitBall.Center:
                HOCUtils.playEvents(m_oCenterPassEvents, false);
                break;
            case eHitBall.Shot:
                HOCUtils.playEvents(m_oShotEvents, false);
                break;
            case eHitBall.Through:
                HOCUtils.playEvents(m_oThroughEvents, false);
                break;
        }
    }

    /// <summary>
    /// Falls back to the move state when no hit motion fits, so a failed AI kick does not leave the
    /// player stuck.
    /// </summary>
    public void PerformAIKick(eHitBall iKick)
    {
        m_iChargingHitType = iKick;
        if (!checkPlayerMotionsHit(iKick, -1f, true))
        {
            HOCUtils.changeLonelyState(m_oPlayerMove.m_oState, null, false, false);
        }
    }

    /// <summary>
    /// A None hit means dribbling on: the move-ball state is entered and driveHit is called.
    /// Otherwise the current visual forward becomes the hit direction. lookAt only sets a wanted
    /// forward that updateFacing approaches over later frames, so that direction may not yet point
    /// at the destination.
    /// </summary>
    public void AIShot(eHitBall iHit, Transform oDestination = null)
    {
        if (oDestination != null)
        {
            lookAt(oDestination.position, false);
        }
        if (iHit == eHitBall.None)
        {
            HOCUtils.changeLonelyState(m_oPlayerMoveBall.m_oState, null, false, true);
            m_oPlayerMoveBall.driveHit();
            return;
        }
        m_vSavedHitDirection = GetForward();
        PerformAIKick(iHit);
    }

    public void SetFacingMovement(bool _bValue, Transform _oFacingTargetTransform = null)
    {
        m_oUpdateAnimationVariables.SetFacingMovement(_bValue);
        m_oFacingTargetTransform = _oFacingTargetTransform;
    }

    /// <summary>
    /// Facing movement is switched on only when no target is given; with a target, the player keeps
    /// turning toward it instead.
    /// </summary>
    public void SetFacingTargetTransform(Transform _oFacingTargetTransform)
    {
        SetFacingMovement(_oFacingTargetTransform == null, _oFacingTargetTransform);
    }

    public Vector3 GetForward()
    {
        return m_oVisual.forward;
    }

    public void SetWantedForward(Vector3 _vForward, bool _bForce = false)
    {
        _vForward.y = 0f;
        m_vWantedForward = _vForward.normalized;
        m_bForceForward = _bForce;
    }

    /// <summary>
    /// While a facing target exists, the player turns toward it and the wanted forward follows the
    /// visual forward, so the player keeps that heading when the target is cleared.
    /// m_vFacingDirection is refreshed every frame from the visual.
    /// </summary>
    private void updateFacing()
    {
        if (m_oFacingTargetTransform != null)
        {
            SetForward(UnityUtils.toVector3xz(UnityUtils.posXZ(m_oFacingTargetTransform) - GameUtils.posXZ(this)), false);
            m_vWantedForward = m_oVisual.forward;
        }
        else
        {
            SetForward(m_vWantedForward, m_bForceForward);
        }
        m_vFacingDirection = UnityUtils.toVector2xz(GetForward()).normalized;
    }

    /// <summary>
    /// Directions shorter than 0.01 after flattening and normalizing (a zero vector stays zero) are
    /// ignored, so an empty wanted forward keeps the current facing. Unforced turns are limited to
    /// ROTATE_SPEED_DEGREES_PER_SECOND.
    /// </summary>
    private void SetForward(Vector3 _vForward, bool _bForce = true)
    {
        _vForward.y = 0f;
        _vForward.Normalize();
        if (_vForward.magnitude > 0.01f)
        {
            if (_bForce)
            {
                m_oVisual.forward = _vForward;
                return;
            }
            UnityUtils.rotateTowardsXZ(m_oVisual, _vForward, stats.ROTATE_SPEED_DEGREES_PER_SECOND);
        }
    }

    /// <summary>
    /// Reports the remaining time and end position of the first active automated component under
    /// the current action state, so predictions can start after it. With no active action state it
    /// logs, pauses the editor via Debug.Break, sends the player to the move state and reports zero
    /// delay at the current position. _vAfterDirection is always the current facing.
    /// </summary>
    public bool getDelayedStuff(out float _fDelayedTime, out Vector2 _vDelayedPosition, out Vector2 _vAfterDirection)
    {
        _vAfterDirection = m_vFacingDirection;
        State oActiveState = m_oActions.getActiveChildState();
        if (oActiveState == null)
        {
            Debug.Log("ERROR - getDelayedStuff player " + name + " had no active action state!");
            Debug.Break();
            _fDelayedTime = 0f;
            _vDelayedPosition = m_vPosXZ;
            toMove(false);
            return true;
        }
        foreach (IPlayerAutomated oAutomated in oActiveState.GetComponentsInChildren<IPlayerAutomated>(false))
        {
            if ((oAutomated as MonoBehaviour).isActiveAndEnabled)
            {
                _fDelayedTime = oAutomated.GetTimeLeft();
                _vDelayedPosition = oAutomated.GetFinalPosition();
                return true;
            }
        }
        _fDelayedTime = 0f;
        _vDelayedPosition = Vector2.zero;
        return false;
    }

    public void changeStateDelayed(float _fTime, State _oTarget, State _oChanger)
    {
        m_oChangeDelayed.setup(_fTime, _oTarget, _oChanger);
    }

    /// <summary>
    /// Drops both the delayed state change and any queued interruptions, so no earlier transition
    /// fires after a new state is chosen.
    /// </summary>
    public void clearPendingTransitions()
    {
        m_oChangeDelayed.clear();
        m_oStateMachine.m_aoInterruptionQueue.Clear();
    }

    /// <summary>
    /// Always unregisters the player as automated and clears the stored hit. Move also cancels any
    /// charge; MoveBall goes to the move-ball state; other targets change nothing further.
    /// </summary>
    public void cancelAutomated(eTargetAfterCancelAutomated _iTarget)
    {
        StateMachineSingleton<GameplayManager>.Instance.unregisterAutomatedPlayer(this);
        m_iHitTypeStored = eHitBall.None;
        if (_iTarget == eTargetAfterCancelAutomated.Move)
        {
            toMove(false);
            cancelCharge();
            return;
        }
        if (_iTarget == eTargetAfterCancelAutomated.MoveBall)
        {
            toMoveBall(null);
        }
    }

    public void cancelCharge()
    {
        m_iHitTypeStored = eHitBall.None;
        m_bChargingKick = false;
        m_iChargingHitType = eHitBall.None;
        m_oChargeBarUI.updateState(eChargeBarState.Cancel);
    }

    public void toMove(bool _bForce = false)
    {
        changeState(m_oPlayerMove.m_oState, null, _bForce);
    }

    public void toGameStopped(bool _bForce = false)
    {
        changeState(m_oGameStopped, null, _bForce);
    }

    public void toFollowFormation()
    {
        changeState(m_oPlayerFollowFormation.m_oState, null, false);
    }

    /// <summary>
    /// Hands this player the team input, resets the AI move-ball state for all players, and only
    /// then switches state.
    /// </summary>
    public void toMoveBall(State _oChanger = null)
    {
        m_oMyTeam.setInputIndexToCpuPlayer(-1, this, MASK_ALL_PLAYERS);
        StateMachineSingleton<AIManager>.Instance.resetPlayersMoveBall(null);
        changeState(m_oPlayerMoveBall.m_oState, _oChanger, false);
    }

    public void toDribble(State _oChanger = null)
    {
        changeState(m_oPlayerDribble.m_oState, _oChanger, false);
    }

    public bool isDribbling()
    {
        return m_oPlayerDribble.m_oState.isActiveAndEnabled;
    }

    public void toLosingMarker(bool _bOffensive)
    {
        m_oPlayerLosingMarker.m_bOffensive = _bOffensive;
        changeState(m_oPlayerLosingMarker.m_oState, null, false);
    }

    public void tackle(State _oAfterTackleState, float _fCoverStartingIntensity = 0f)
    {
        tackle(m_oTackle, _oAfterTackleState, _fCoverStartingIntensity);
    }

    public void slideTackle(State _oAfterTackleState, float _fCoverStartingIntensity = 0f)
    {
        tackle(m_oTackleSlide, _oAfterTackleState, _fCoverStartingIntensity);
    }

    /// <summary>
    /// Humans always return to the move state after a tackle, and only CPU players go to the
    /// requested state. The cover intensity is set after the state change.
    /// </summary>
    private void tackle(PlayerTackle _oTackle, State _oAfterTackleState, float _fCoverStartingIntensity = 0f)
    {
        _oTackle.m_oTransition.m_oTargetState = isCpuControlled() ? _oAfterTackleState : m_oPlayerMove.m_oState;
        changeState(_oTackle.m_oState, null, false);
        m_oAICover.m_fStartingIntensity = _fCoverStartingIntensity;
    }

    /// <summary>
    /// Sends this player to receive the ball after a delay, unless one of the guards applies. A
    /// goalkeeper only receives from its own teammates. A ball in hands, another teammate chosen
    /// for a through pass, disabled receives on a CPU-only team, or already being in move-ball all
    /// stop it. A player hit by its own ball goes straight to move-ball.
    /// </summary>
    public void receive(PlayerEntity _oHitPlayer, float _fDelay = 0f)
    {
        if (m_bGoalkeeper && (_oHitPlayer == null || _oHitPlayer.m_oMyTeam != m_oMyTeam))
        {
            return;
        }
        if (GameUtils.ball.m_bInHands)
        {
            return;
        }
        AIManager oAIManager = StateMachineSingleton<AIManager>.Instance;
        if (oAIManager.m_oThroughReceiver != null && oAIManager.m_oThroughReceiver != this && oAIManager.m_oThroughReceiver.m_oMyTeam == m_oMyTeam)
        {
            return;
        }
        if (m_oMyTeam.isCpuOnlyTeam() && !StateMachineSingleton<GameplayManager>.Instance.m_bDoReceives)
        {
            return;
        }
        if (m_oPlayerMoveBall.m_oState.enabled)
        {
            return;
        }
        if (_oHitPlayer == this)
        {
            toMoveBall(null);
            m_oMyTeam.setInputIndexToCpuPlayer(-1, this, MASK_ALL_PLAYERS);
            return;
        }
        // For a through pass the predicted position set elsewhere is kept; otherwise the AI
        // manager's prediction is copied in.
        if (!m_oPlayerReceivingBall.m_bThroughPass)
        {
            m_oPlayerReceivingBall.m_vPredictedPosition = oAIManager.m_oPrediction.m_vPosition;
        }
        changeStateDelayed(_fDelay, m_oPlayerReceivingBall.m_oState, null);
        m_oMyTeam.setInputIndexToCpuPlayer(-1, this, MASK_ALL_PLAYERS);
        PlayerEntity[] aoTeamPlayers = m_oPlayerReceivingBall.m_oPlayer.m_oMyTeam.m_aoPlayers;
        // Only one receiver per team: every other teammate still in the receiving state is sent
        // back to move.
        for (int i = 0; i < aoTeamPlayers.Length; i++)
        {
            if (aoTeamPlayers[i] != m_oPlayerReceivingBall.m_oPlayer && aoTeamPlayers[i].m_oPlayerReceivingBall.m_oState.isActiveAndEnabled)
            {
                aoTeamPlayers[i].toMove(false);
            }
        }
        // A ball from the other team or from nobody briefly blocks hit inputs for the team, so a
        // button press meant for before the change is not applied to the new receiver.
        if (_oHitPlayer == null || _oHitPlayer.m_oMyTeam != m_oMyTeam)
        {
            m_oMyTeam.annulHitInputs(StateMachineSingleton<GameplayManager>.Instance.m_fAnnulHitsTimeAfterReceiveChange);
        }
    }

    /// <summary>
    /// Only CPU outfield players cover, and not while tackling, when covers are disabled for a
    /// CPU-only team, or when already covering the same opponent. Lobs, centres and own-team
    /// through passes also hand this player the team input. If that input makes it
    /// human-controlled, it is sent to the move state. The cover is always set up with a reaction
    /// time from AIstats.m_vCoverReaction.
    /// </summary>
    public void cover(PlayerEntity _oToCover, eHitBall _iHit, PlayerEntity _oHitPlayer, bool _bFirstCoverer)
    {
        if (!isCpuControlled() || m_bGoalkeeper)
        {
            return;
        }
        if (m_oTackle.m_oState.isActiveAndEnabled || m_oTackleSlide.m_oState.isActiveAndEnabled)
        {
            return;
        }
        if (m_oMyTeam.isCpuOnlyTeam() && !StateMachineSingleton<GameplayManager>.Instance.m_bDoCovers)
        {
            return;
        }
        if (m_oAICover.m_oState.isActiveAndEnabled && m_oAICover.m_oOpponent == _oToCover)
        {
            return;
        }
        bool bTakeInput = _iHit == eHitBall.LobPass || _iHit == eHitBall.Center;
        if (_oHitPlayer != null && m_oMyTeam == _oHitPlayer.m_oMyTeam && _iHit == eHitBall.Through)
        {
            bTakeInput = true;
        }
        if (bTakeInput)
        {
            m_oMyTeam.setInputIndexToCpuPlayer(-1, this, MASK_ALL_PLAYERS);
            if (!isCpuControlled())
            {
                toMove(false);
            }
        }
        m_oAICover.setup(_oToCover, UnityUtils.range(AIstats.m_vCoverReaction), _bFirstCoverer);
    }

    public void modifyBasePlayerIntensity(float _fValue)
    {
        m_fBaseIntensityMultiplier += _fValue;
    }

    public void setBasePlayerIntensity(float _fValue)
    {
        m_fBaseIntensityMultiplier = _fValue;
    }

    /// <summary>
    /// Moves the multiplier back toward 1 by m_fBaseIntensityRestoreSpeed per second without
    /// overshooting. Example: 0.5 at the default 0.1 per second takes 5 seconds to return to 1.
    /// </summary>
    private void updateBasePlayerIntensity()
    {
        if (m_fBaseIntensityMultiplier < 1f)
        {
            m_fBaseIntensityMultiplier += m_fBaseIntensityRestoreSpeed * Time.deltaTime;
            if (m_fBaseIntensityMultiplier > 1f)
            {
                m_fBaseIntensityMultiplier = 1f;
            }
        }
        else if (m_fBaseIntensityMultiplier > 1f)
        {
            m_fBaseIntensityMultiplier -= m_fBaseIntensityRestoreSpeed * Time.deltaTime;
            if (m_fBaseIntensityMultiplier < 1f)
            {
                m_fBaseIntensityMultiplier = 1f;
            }
        }
    }

    public void updateFollowingBall(PlayerEntity _oOpponent)
    {
    }

    /// <summary>
    /// CPU players sprint according to m_bAISprint; humans according to the sprint button held this
    /// frame.
    /// </summary>
    public bool IsPressingSprint()
    {
        if (isCpuControlled())
        {
            return m_bAISprint;
        }
        return SceneSingleton<RewiredManager>.Instance.GetAction(m_iPlayerIndex, "sprint");
    }

    /// <summary>
    /// Prefixes the game time and object name; prints only with debug state on or when forced.
    /// </summary>
    public void Log(string log, bool _bForce = false)
    {
        if (m_bDebugState || _bForce)
        {
            Debug.Log("(" + UnityUtils.Print(GameplayManager.GameTime) + ") " + name + " " + log);
        }
    }

    /// <summary>
    /// Builds shirt number and avatar name once and caches them; an empty cached name is rebuilt on
    /// the next call.
    /// </summary>
    public string getNameForUI()
    {
        if (UnityUtils.isNullOrEmpty(m_sName))
        {
            m_sName = string.Format("{0}   {1}", m_oConfig.m_iShirtNumber, m_oConfig.m_avatarName);
        }
        return m_sName;
    }

    private void debugAwake()
    {
        if (oMT == null)
        {
            oMT = FindObjectOfType<MotionsTester>();
        }
        if (oTP == null)
        {
            oTP = FindObjectOfType<TestPasses>();
        }
        bDebugAwakeInitialized = true;
    }

    /// <summary>
    /// Only when a MotionsTester or TestPasses exists in the scene, draws a sphere 2 units above
    /// each player, red when its parent is named team1 and blue otherwise. The lookup runs once per
    /// object.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!bDebugAwakeInitialized)
        {
            debugAwake();
        }
        if (oMT != null || oTP != null)
        {
            if (transform.parent != null)
            {
                Gizmos.color = transform.parent.name == "team1" ? Color.red : Color.blue;
                Gizmos.DrawSphere(transform.position + Vector3.up * 2f, 0.25f);
            }
        }
    }

    public float getMaxSpeedWithoutBall(bool _bSprint)
    {
        return GetSpeed(false, _bSprint);
    }

    /// <summary>
    /// Speed comes from the stats with the current contact state, so being in contact can change
    /// every speed query made here.
    /// </summary>
    public float GetSpeed(bool _bHasBall, bool _bSprint)
    {
        return stats.GetSpeed(_bHasBall, _bSprint, m_bInContact);
    }

    /// <summary>
    /// True when the player is receiving and will reach the ball, is in an unfinished motion meant
    /// to reach it, or is a goalkeeper in fast deflect. The first two checks match the shortcuts in
    /// timeToReachTargetCheap.
    /// </summary>
    public bool isGoingToHitBall()
    {
        if (m_oPlayerReceivingBall.m_oState.isActiveAndEnabled && m_oPlayerReceivingBall.m_bReachesBall)
        {
            return true;
        }
        if (m_oUsedMotion != null && !m_oUsedMotion.m_bMotionDone && m_oUsedMotion.m_bShouldReachBall)
        {
            return true;
        }
        if (m_bGoalkeeper && m_oGoalkeeperFastDeflect.isActiveAndEnabled)
        {
            return true;
        }
        return false;
    }
}
