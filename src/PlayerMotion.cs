/*
 * Drives a single player hit, catch or deflect motion as a state. It picks one entry of m_aoAnims
 * from the angle between the target and the ball, and works out a tentative facing and hit offset.
 * It then sets up timing and chooses which child transition runs. Callers run
 * PrepareRotationAndGetHitOffset (optionally undone with RestoreTextativeRotation), then Setup,
 * then StartPlayerMotion, which commits the tentative values and starts the animation. While the
 * motion runs it listens for a shared success event from other motions, and deactivate clears the
 * player's reference to it.
 */
using UnityEngine;
using System;

public class PlayerMotion : State, IPlayerAutomated
{

    [Header("Motion")]
    public float m_fPriority;
    [Tooltip("false for Deflect, true for Catch")]
    public bool m_bDeflectOrCatch = true;
    public PlayerMotionType m_ePlayerMotionType;
    public MotionHitTypes m_sMotionHitTypes;
    public PlayerMotionHitWhen m_ePlayerMotionHitWhen;
    public PlayerMotionHitCategory m_ePlayerMotionHitCategory;

    [Header("Anims")]
    public PlayerMotionDirectionGK m_eDirectionGK;
    /// <summary>
    /// Entries are tested in array order by CheckAngles and the first matching range wins; index 0
    /// is the default choice and is always the entry used by the height and goalkeeper-direction
    /// queries.
    /// </summary>
    public AnimationAngle[] m_aoAnims;
    /// <summary>
    /// Evaluated at GetHitTime() / m_fAnimDuration and scaled by m_vDistance.x for the minimum or
    /// m_vDistance.y for the maximum movement before the hit.
    /// </summary>
    public AnimationCurve m_oNormalizedDistance;
    public Vector2 m_vDistance;
    /// <summary>
    /// Evaluated at the same normalized hit time and scaled by m_vMinMaxVerticalMovement.x or .y to
    /// give the lowest and highest reachable hit heights.
    /// </summary>
    public AnimationCurve m_oNormalizedHeight;
    public Vector2 m_vMinMaxVerticalMovement;
    [Tooltip("During this time the player potision will be adjusted to hit the ball correctly using MAX_SPEED as maximum speed. Can't be greater than hit time.")]
    public float m_fTimeBeforeFootPlanted;

    [Header("Movement")]
    public bool m_bSimplifiedMovement = true;
    public float m_fPlantFootSpeedMultiplier_Volley = 1f;
    public float m_fPlantFootSpeedMultiplier_WithBall = 1f;
    public float m_fPlantFootSpeedMultiplier_Distance = 0.5f;
    public float m_fMoveAfterHitFactor = 1f;

    [Header("Times")]
    public float m_fAnimDuration = 0.2f;
    public float m_fHitTime = 0.1f;
    public float m_fBallSpeedMultiplier = 1f;
    public float m_fHitMaxDistance = 35f;

    [Header("Misc")]
    public float m_fMotionDifficultyModifier;
    public Vector3 m_vEffect;

    [Header("References")]
    public PlayerMotionTransition m_oMoveTransition;
    public PlayerMotionTransition m_oWaitTransition;
    public PlayerMotionTransition m_oAnimationFinishedTransition;

    // internal
    [HideInInspector] public PlayerAnimatorPlay m_oAnimatorPlay;
    [HideInInspector] public PlayerAnimatorSetTrigger m_oAnimatorSetTrigger;
    [HideInInspector] public PlayerEntity m_oPlayer;
    [HideInInspector] public PlayerMoveToTarget m_oPlayerMoveToTarget;
    [HideInInspector] public PlayerMotionMove m_oPlayerMotionMove;
    [HideInInspector] public PlayerMotionAdjustPosition m_oPlayerMotionAdjustPosition;
    [HideInInspector] public PlayerMotionHit m_oPlayerMotionHit;
    [HideInInspector] public float m_fMotionStartTime;
    [HideInInspector] public Vector3 m_vFinalTarget;
    [HideInInspector] public float m_fCalculatedHitTime;
    /// <summary>
    /// Set in Setup to the animation duration plus the move time plus any wait; GetTimeLeft counts
    /// down from it.
    /// </summary>
    float m_fTotalTime;

    /// <summary>
    /// Takes the player from a parent and the helper components from children, so a missing child
    /// simply leaves its field null and the later null checks skip that feature.
    /// </summary>
    private void Awake()
    {
        m_oPlayer = transform.GetComponentInParent<PlayerEntity>();
        m_oPlayerMoveToTarget = transform.GetComponentInChildren<PlayerMoveToTarget>();
        m_oPlayerMotionMove = transform.GetComponentInChildren<PlayerMotionMove>();
        m_oPlayerMotionAdjustPosition = transform.GetComponentInChildren<PlayerMotionAdjustPosition>();
        m_oPlayerMotionHit = transform.GetComponentInChildren<PlayerMotionHit>();

        m_oAnimatorPlay = transform.GetComponentInChildren<PlayerAnimatorPlay>();
        m_oAnimatorSetTrigger = transform.GetComponentInChildren<PlayerAnimatorSetTrigger>();

        if (m_oAnimationFinishedTransition != null)
        {
            // The animation-finished transition fires after exactly the configured animation
            // duration.
            m_oAnimationFinishedTransition.m_fTime = m_fAnimDuration;
        }

        if (m_bSimplifiedMovement)
        {
            if(m_fHitTime < MIN_HIT_TIME)
            {
                Debug.LogWarning("Syletor, hit time too small in " + this.name + ". It should be at min " + MIN_HIT_TIME);
                m_fHitTime = MIN_HIT_TIME;
            }

            if (m_fTimeBeforeFootPlanted > m_fHitTime)
            {
                Debug.LogWarning("Syletor, Check TimeBeforeFootPlanted in " + this.name + ". It should not be greater than hit time.");
            }

            if(m_fTimeBeforeFootPlanted <= 0.0f || UnityUtils.approximately(m_fTimeBeforeFootPlanted, 0.0f))
            {
                Debug.LogWarning("Syletor, Check TimeBeforeFootPlanted in " + this.name + ". It should be greater that 0.");
            }

            // The warnings above only report, and this clamp applies the correction. For example,
            // a hit time of 0.03 is first raised to 0.05; then a foot-plant time of 0 becomes
            // 0.05, and 0.3 with a hit time of 0.1 becomes 0.1. The raise happens first so the
            // clamp range is never inverted.
            m_fTimeBeforeFootPlanted = Mathf.Clamp(m_fTimeBeforeFootPlanted, MIN_HIT_TIME, m_fHitTime);
        }
    }

    [Serializable]
    public struct AnimationAngle
    {
        public string m_sAnim;
        public float m_fAngleFrom;
        public float m_fAngleTo;
        /// <summary>
        /// Start and end angles, in degrees, rotate the direction to the target to give the facing
        /// at the start and end of the animation.
        /// </summary>
        public float m_fAngleStart;
        public float m_fAngleEnd;
        /// <summary>
        /// Offset in the visual's local space; PrepareRotationAndGetHitOffset converts it to a
        /// world-space offset from the player.
        /// </summary>
        public Vector3 m_vHitOffset;
        /// <summary>
        /// Caps the vertical offset that PrepareRotationAndGetHitOffset can add for this animation.
        /// </summary>
        public float m_fMaxVerticalDistance;
        /// <summary>
        /// When false, getUsedEffect mirrors the effect on x.
        /// </summary>
        public bool m_bRightOrLeft;
    }

    [Serializable]
    public struct MotionHitTypes
    {
        public bool m_bShoot;
        public bool m_bPass;
        public bool m_bLob;
        public bool m_bThrough;
    }

    // AI
    [System.NonSerialized] public bool m_bShouldReachBall = true;

    [System.NonSerialized] public bool m_bUseSprintSpeed;

    // Simulation
    [System.NonSerialized] public bool m_bMotionDone;
    [System.NonSerialized] public float m_fRealHitTime;
    [System.NonSerialized] public eHitBall m_eKick;
    [System.NonSerialized] public bool m_bRechecking = false;
    [System.NonSerialized] public bool m_bRecheckAIAfterContact = false;
    [System.NonSerialized] public Vector2 m_vPlayerMovePosition;

    // player movement mechanics
    [HideInInspector] public Vector3 m_vPlayerInitialForward;
    [HideInInspector] public Vector3 m_vPlayerTargetForward;

    // internal
    int m_iAnimIndex;
    Vector3 m_vOrientedHitOffset;

    // internal - tentative
    Vector3 m_vOrientedHitOffset_Tentative;
    Vector3 m_vPlayerInitialForward_Tentative;
    Vector3 m_vPlayerTargetForward_Tentative;
    int m_iAnimIndex_Tentative;

    // internal - tentative backup
    Vector3 m_vOrientedHitOffset_Tentative_BackUp;
    Vector3 m_vPlayerInitialForward_Tentative_BackUp;
    Vector3 m_vPlayerTargetForward_Tentative_BackUp;
    int m_iAnimIndex_Tentative_BackUp;

    /// <summary>
    /// Uses the committed animation index. For example, an effect of (1,2,3) gives (-1,2,3) for a
    /// left animation.
    /// </summary>
    public Vector3 getUsedEffect()
    {
        if (m_aoAnims[m_iAnimIndex].m_bRightOrLeft)
        {
            return m_vEffect;
        }
        else
        {
            return new Vector3(-m_vEffect.x, m_vEffect.y, m_vEffect.z);
        }
    }

    /// <summary>
    /// Measures, on the XZ plane from the player, the angle between the direction to the target and
    /// the direction to the ball, then takes the first animation whose inclusive [from, to] range
    /// contains it. On no match the tentative index is left as it was, which inside
    /// PrepareRotationAndGetHitOffset means 0.
    /// </summary>
    public bool CheckAngles(Vector3 _vTarget)
    {
        Vector2 vBallPos = GameUtils.posXZ(GameUtils.ball);
        Vector2 vPlayerPos = GameUtils.posXZ(m_oPlayer);

        Vector2 vTarget = UnityUtils.toVector2xz(_vTarget) - vPlayerPos;
        Vector2 vDir = vBallPos - vPlayerPos;

        float fAngle = UnityUtils.angleFrom0to360Clockwise(vTarget, vDir);

        for (int i=0; i < m_aoAnims.Length; ++i)
        {
            if(fAngle >= m_aoAnims[i].m_fAngleFrom && fAngle <= m_aoAnims[i].m_fAngleTo)
            {
                m_iAnimIndex_Tentative = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The result of CheckAngles is ignored, so an angle outside every range falls back to
    /// animation 0. The shared visual transform is rotated to the start angle and then the end
    /// angle to read both forwards, and is then restored. The returned offset is therefore taken at
    /// the end rotation.
    /// </summary>
    public Vector3 PrepareRotationAndGetHitOffset(Vector3 _vTarget, bool _bIgnoreAngle = false, float _fVerticalOffset = 0.0f, bool _bLookAtBall = false)
    {
        // backup for when checkangles fails after the calculations for initial and target forward have been done
        m_vOrientedHitOffset_Tentative_BackUp = m_vOrientedHitOffset_Tentative;
        m_vPlayerInitialForward_Tentative_BackUp = m_vPlayerInitialForward_Tentative;
        m_vPlayerTargetForward_Tentative_BackUp = m_vPlayerTargetForward_Tentative;
        m_iAnimIndex_Tentative_BackUp = m_iAnimIndex_Tentative;

        // By default it will apply the first one
        // This is useful for goalkeepers, as we don't care the angle, we will apply the fisrt anims
        m_iAnimIndex_Tentative = 0;

        if (!_bIgnoreAngle)
        {
            CheckAngles(_vTarget);
        }

        Quaternion qRotation = m_oPlayer.m_oVisual.rotation;

        if (_bLookAtBall)
        {
            // The animation was already chosen against the original target, so only the facing and
            // offset use the ball position.
            _vTarget = GameUtils.ball.transform.position;
        }

        // clean y just in case
        _vTarget.y = 0.0f;

        m_oPlayer.m_oVisual.forward = UnityUtils.rotateAroundAxis(UnityUtils.toVector3xz(UnityUtils.toVector2xz(_vTarget - m_oPlayer.transform.position)), Vector3.up, m_aoAnims[m_iAnimIndex_Tentative].m_fAngleStart * Mathf.Deg2Rad);
        m_vPlayerInitialForward_Tentative = m_oPlayer.GetForward();
        m_oPlayer.m_oVisual.forward = UnityUtils.rotateAroundAxis(UnityUtils.toVector3xz(UnityUtils.toVector2xz(_vTarget - m_oPlayer.transform.position)), Vector3.up, m_aoAnims[m_iAnimIndex_Tentative].m_fAngleEnd * Mathf.Deg2Rad);
        m_vPlayerTargetForward_Tentative = m_oPlayer.GetForward();

        // transform to goal space
        m_vOrientedHitOffset_Tentative = m_oPlayer.m_oVisual.TransformPoint(m_aoAnims[m_iAnimIndex_Tentative].m_vHitOffset) - m_oPlayer.transform.position;

        // Mathf.Min caps only upward offsets. For example, 1.2 with a maximum of 0.5 adds 0.5,
        // while -0.3 adds -0.3 unchanged.
        m_vOrientedHitOffset_Tentative.y += Mathf.Min(_fVerticalOffset, m_aoAnims[m_iAnimIndex_Tentative].m_fMaxVerticalDistance);

        m_oPlayer.m_oVisual.rotation = qRotation;

        return m_vOrientedHitOffset_Tentative;
    }

    /// <summary>
    /// Adds to the tentative offset without the per-animation cap applied in
    /// PrepareRotationAndGetHitOffset.
    /// </summary>
    public void AddVerticalOffset(float _fVerticalOffset)
    {
        m_vOrientedHitOffset_Tentative.y += _fVerticalOffset;
    }

    public void RestoreTextativeRotation()
    {
        m_vOrientedHitOffset_Tentative = m_vOrientedHitOffset_Tentative_BackUp;
        m_vPlayerInitialForward_Tentative = m_vPlayerInitialForward_Tentative_BackUp;
        m_vPlayerTargetForward_Tentative = m_vPlayerTargetForward_Tentative_BackUp;
        m_iAnimIndex_Tentative = m_iAnimIndex_Tentative_BackUp;
    }

    public void SetHitType(eHitBall _eKick)
    {
        m_eKick = _eKick;
    }

    public const float MIN_HIT_TIME = 0.05f;

    /// <summary>
    /// A negative _fPreHitMovement means the default is computed from the foot-plant distance plus
    /// the animation's maximum movement before the hit.
    /// </summary>
    public void Setup(float _fMoveToTime, float _fHitTime, Vector3 _vFinalTarget, float _fPreHitMovement = -1.0f)
    {
        m_vFinalTarget = _vFinalTarget;
        m_fCalculatedHitTime = _fHitTime;

        // calculate extra time and establish child state to activate
        const float fMinWaitToBeApplied = 0.0f;
        bool bWait = false;
        float fExtraTime = 0.0f;
        m_fReceivingMoveTime = 0.0f;

        m_fTotalTime = m_fAnimDuration + _fMoveToTime;

        if (m_oWaitTransition != null)
        {
            // Example: a hit time of 1.0, a move time of 0.4 and an m_fHitTime of 0.1 give 0.5 of
            // extra time. At a fixed step of 0.02 that exceeds 0.01, so the wait is used and the
            // total becomes 0.2 + 0.4 + 0.5 = 1.1.
            fExtraTime = _fHitTime - _fMoveToTime - GetHitTime();

            // Extra time below half a fixed step is dropped and no wait state is used.
            if (fExtraTime > fMinWaitToBeApplied + Time.fixedDeltaTime * 0.5f)
            {
                bWait = true;
                m_oWaitTransition.m_fTime = fExtraTime;
                m_fTotalTime += fExtraTime;
            }
        }

        if (m_ePlayerMotionType == PlayerMotionType.CATCH)
        {
            // For a catch a needed wait takes priority over moving; with neither, the child state
            // is left untouched.
            if (bWait == true)
            {
                m_oChildStateToActivate = m_oWaitTransition.m_oState;
            }
            else if (m_oMoveTransition != null)
            {
                m_oChildStateToActivate = m_oMoveTransition.m_oState;
            }
        }
        else if (m_ePlayerMotionType == PlayerMotionType.HIT)
        {
            // A hit with no move time goes straight to the wait or the finish. Otherwise no child
            // is chosen here and the move transition is redirected to lead into the wait or the
            // finish.
            if (UnityUtils.approximately(_fMoveToTime, 0.0f))
            {
                m_oChildStateToActivate = ( (bWait == true) ? m_oWaitTransition.m_oState : m_oAnimationFinishedTransition.m_oState );
            }
            else
            {
                m_oChildStateToActivate = null;
                m_oMoveTransition.m_oTargetState = ( (bWait == true) ? m_oWaitTransition.m_oState : m_oAnimationFinishedTransition.m_oState );
            }
        }

        if (m_oPlayerMoveToTarget != null)
        {
            if(_fPreHitMovement < 0.0f)
            {
                _fPreHitMovement = GetPreHitMovement() + GetMaxAnimationMovementBeforeHit();
            }
            m_oPlayerMoveToTarget.SetupMoveToTarget(UnityUtils.toVector2xz(_vFinalTarget), GetMaxSpeed(), _fPreHitMovement);
        }

        if (m_oMoveTransition != null)
        {
            m_oMoveTransition.m_fTime = _fMoveToTime;
        }

        if (m_oPlayerMotionMove != null)
        {
            m_oPlayerMotionMove.Setup(_vFinalTarget);
        }

        // Cleared on every setup, so a flag raised during a previous run does not carry over.
        m_bRecheckAIAfterContact = false;
    }

    public float GetHitTime()
    {
        return m_fHitTime;
    }

    /// <summary>
    /// Whether the player has the ball picks the with-ball multiplier; otherwise the volley
    /// multiplier is used.
    /// </summary>
    public float GetPlantFootMultiplier()
    {
        if (!m_oPlayer.hasTheBall())
        {
            return m_fPlantFootSpeedMultiplier_Volley;
        }
        else
        {
            return m_fPlantFootSpeedMultiplier_WithBall;
        }
    }

    /// <summary>
    /// The distance covered while adjusting before the foot is planted: for example, 0.1 s × speed
    /// 8 × multiplier 1 = 0.8. It is 0 when there is no adjust-position component.
    /// </summary>
    public float GetPreHitMovement(bool _bAllowPlantFootMultiplier = true)
    {
        if (m_oPlayerMotionAdjustPosition != null)
        {
            return m_fTimeBeforeFootPlanted * GetMaxSpeed() * (_bAllowPlantFootMultiplier ? GetPlantFootMultiplier() : 1.0f);
        }
        else
        {
            return 0.0f;
        }
    }

    public float m_fReceivingMoveTime;

    /// <summary>
    /// Must follow PrepareRotationAndGetHitOffset and Setup, since it commits their tentative
    /// values and uses m_fCalculatedHitTime to place the real hit time relative to the current game
    /// time.
    /// </summary>
    public void StartPlayerMotion()
    {
        StartListening();

        m_bMotionDone = false;
        m_fMotionStartTime = GameplayManager.GameTime;
        m_fRealHitTime = m_fMotionStartTime + m_fCalculatedHitTime;

        m_oPlayer.m_oUsedMotion = this;

        // Load tentative values
        m_iAnimIndex = m_iAnimIndex_Tentative;
        m_vPlayerInitialForward = m_vPlayerInitialForward_Tentative;
        m_vPlayerTargetForward = m_vPlayerTargetForward_Tentative;
        m_vOrientedHitOffset = m_vOrientedHitOffset_Tentative;

        // Set anim
        if (m_oAnimatorPlay != null)
        {
            m_oAnimatorPlay.SetStateName(m_aoAnims[m_iAnimIndex].m_sAnim);
        }
        else if(m_oAnimatorSetTrigger != null)
        {
            m_oAnimatorSetTrigger.SetTrigger(m_aoAnims[m_iAnimIndex].m_sAnim);
        }
        else
        {
            Debug.LogWarning("No Animator Play or SetTrigger found! - " + this.name);
        }

        Log("StartPlayerMotion");
    }

    public const string m_sMotionSuccededEvent = "MotionSuccedeed";

    public void StartListening()
    {
        // Subscribes onOtherMotionSuccess; StopListening with the same event name and handler
        // removes it.
        Singleton<EventManager>.Instance.StartListening(m_sMotionSuccededEvent, onOtherMotionSuccess);
    }

    public void StopListening()
    {
        Singleton<EventManager>.Instance.StopListening(m_sMotionSuccededEvent, onOtherMotionSuccess);
    }

    public Vector3 GetCurrentOffset(bool _bTentative = false)
    {
        if (_bTentative)
        {
            return m_vOrientedHitOffset_Tentative;
        }
        else
        {
            return m_vOrientedHitOffset;
        }
    }

    /// <summary>
    /// Catches use the goalkeeper's maximum speed stat; other motions use the player's speed, with
    /// sprint speed when m_bUseSprintSpeed is set.
    /// </summary>
    public float GetMaxSpeed()
    {
        if(m_ePlayerMotionType == PlayerMotionType.CATCH)
        {
            return m_oPlayer.stats.GK_MAXSPEED;
        }
        else
        {
            return m_oPlayer.GetSpeed(false, m_bUseSprintSpeed);
        }
    }

    /// <summary>
    /// Example: a curve value of 0.5, a vertical range of (0,2), a hit offset y of 1 and a maximum
    /// vertical distance of 0.5 give a minimum of 1 and a maximum of 0.5×2+1+0.5 = 2.5.
    /// </summary>
    public float GetMinHitHeight()
    {
        return m_oNormalizedHeight.Evaluate(GetHitTime() / m_fAnimDuration) * m_vMinMaxVerticalMovement.x + m_aoAnims[0].m_vHitOffset.y;
    }

    public float GetMaxHitHeight()
    {
        return m_oNormalizedHeight.Evaluate(GetHitTime() / m_fAnimDuration) * m_vMinMaxVerticalMovement.y + m_aoAnims[0].m_vHitOffset.y + m_aoAnims[0].m_fMaxVerticalDistance;
    }

    public float GetMinAnimationMovementBeforeHit()
    {
        return m_oNormalizedDistance.Evaluate(GetHitTime() / m_fAnimDuration) * m_vDistance.x;
    }

    /// <summary>
    /// Returns 0 when there is no PlayerMotionMove, unless _bCheckNull is false.
    /// </summary>
    public float GetMaxAnimationMovementBeforeHit(bool _bCheckNull = true)
    {
        if(m_oPlayerMotionMove != null || !_bCheckNull)
        {
            return m_oNormalizedDistance.Evaluate(GetHitTime() / m_fAnimDuration) * m_vDistance.y;
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Forced to 0 while rechecking. Otherwise it goes negative once the total time has passed.
    /// </summary>
    public float GetTimeLeft()
    {
        if (m_bRechecking)
        {
            return 0.0f;
        }

        return m_fMotionStartTime + m_fTotalTime - GameplayManager.GameTime;
    }

    /// <summary>
    /// While rechecking the player's current position stands in for the end point.
    /// </summary>
    public Vector2 GetFinalPosition()
    {
        if (m_bRechecking)
        {
            return GameUtils.posXZ(m_oPlayer);
        }
        else if(m_oPlayerMotionMove != null)
        {
            return UnityUtils.toVector2xz(m_vFinalTarget + m_oPlayerMotionMove.GetFinalMovement());
        }
        else
        {
            return UnityUtils.toVector2xz(m_vFinalTarget);
        }
    }

    /// <summary>
    /// Unlike GetFinalPosition this is a full 3D vector, so it keeps the height difference.
    /// </summary>
    public Vector3 GetMovementLeft()
    {
        if (m_oPlayerMotionMove != null)
        {
            return m_vFinalTarget + m_oPlayerMotionMove.GetFinalMovement() - m_oPlayer.transform.position;
        }
        else
        {
            return m_vFinalTarget - m_oPlayer.transform.position;
        }
    }

    public bool CheckHitType(eHitBall _eHitType)
    {
        switch (_eHitType)
        {
            case eHitBall.Shot: return m_sMotionHitTypes.m_bShoot;
            case eHitBall.Pass: return m_sMotionHitTypes.m_bPass;
            case eHitBall.Through: return m_sMotionHitTypes.m_bThrough;
            case eHitBall.LobPass: return m_sMotionHitTypes.m_bLob;
            // Crosses share the lob flag, and any kick type not listed is rejected.
            case eHitBall.Center: return m_sMotionHitTypes.m_bLob;
        }

        return false;
    }

    /// <summary>
    /// Example: with a hit offset x of 0 and a minimum movement of 0.5, LEFT accepts a horizontal
    /// value below -0.5 and RIGHT accepts one above 0.5.
    /// </summary>
    public bool CheckGKDirection(float _fHorizontal)
    {
        switch (m_eDirectionGK)
        {
            case PlayerMotionDirectionGK.CENTER: return true;
            case PlayerMotionDirectionGK.LEFT: return _fHorizontal < m_aoAnims[0].m_vHitOffset.x - GetMinAnimationMovementBeforeHit();
            case PlayerMotionDirectionGK.RIGHT: return _fHorizontal > m_aoAnims[0].m_vHitOffset.x + GetMinAnimationMovementBeforeHit();
        }

        return false;
    }

    public float GetRealHitTimeModified()
    {
        // Half a fixed step earlier than the real hit time.
        return m_fRealHitTime - Time.fixedDeltaTime * 0.5f;
    }

    public void Log(string _sLog, bool _bShowTime = true, bool _bForce = false, bool _bWarning = false)
    {
        // Both flags are read with a non-short-circuit OR; the message is prefixed with the game
        // time and the time since the motion started, or "-" when _bShowTime is false.
        if (m_bDebugState | _bForce)
        {
            string sLog = "(" + UnityUtils.Print(GameplayManager.GameTime) + ")(" + (_bShowTime ? UnityUtils.Print(GameplayManager.GameTime - m_fMotionStartTime) : "-") + ") " + m_oPlayer.name + " " + this.name + " - " + _sLog;

            if (_bWarning)
            {
                Debug.LogWarning(sLog);
            }
            else
            {
                Debug.Log(sLog);
            }
        }
    }

    /// <summary>
    /// Acts only once, because it clears m_bShouldReachBall; later events do nothing until
    /// something sets the flag again.
    /// </summary>
    public void onOtherMotionSuccess()
    {
        if (m_bShouldReachBall)
        {
            Log("Other motion succedeed. I will probably fail");

            m_oPlayer.cancelCharge();

            m_bShouldReachBall = false;
        }
    }

    public override void deactivate()
    {
        base.deactivate();

        // Clears the player's reference set in StartPlayerMotion.
        m_oPlayer.m_oUsedMotion = null;
    }
}
