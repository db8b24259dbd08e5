using UnityEngine;

/// <summary>
/// A behaviour of a player state, with its player and the moves the player states share.
/// </summary>
public class PlayerBehavior : Behavior
{
    [HideInInspector] public PlayerEntity m_oPlayer;

    //====================================================================================================================
    protected override void Awake()
    {
        base.Awake();
        if (m_oPlayer == null)
            m_oPlayer = GetComponentInParent<PlayerEntity>();
    }
    //====================================================================================================================
    // A human's move vector follows his stick.
    public override void update()
    {
        base.update();
        if (!m_oPlayer.isCpuControlled())
            m_oPlayer.m_vMoveVector.setManually(SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(m_oPlayer.m_iPlayerIndex));
    }
    //====================================================================================================================
    protected Vector2 getPos()
    {
        return m_oPlayer.transform.position.toVector2xz();
    }
    //====================================================================================================================
    protected Vector2 getBallPos()
    {
        return GameUtils.ball.transform.position.toVector2xz();
    }
    //====================================================================================================================
    protected float getDistanceToBall()
    {
        return getPos().distance(getBallPos());
    }
    //====================================================================================================================
    // Centre of the goal line the player attacks, or of his own with _bOwn.
    protected Vector2 getGoal(bool _bOwn = false)
    {
        float fX = SceneSingleton<FieldManager>.Instance.m_vFieldHalfSize.x;
        return new Vector2((m_oPlayer.m_oMyTeam.m_bLeftOrRightSide != _bOwn) ? fX : -fX, 0.0f);
    }
    //====================================================================================================================
    // Nobody holds it or runs with it (an owner who left it behind has lost it).
    protected bool isBallFree()
    {
        PlayerEntity oOwner = GameUtils.ball.m_oPlayerOwner;
        if (GameUtils.ball.m_bInHands)
            return false;
        return oOwner == null || oOwner == m_oPlayer || !(oOwner.m_oPlayerMoveBall.m_oState.m_bActive || oOwner.isDribbling() || oOwner.m_oUsedMotion != null);
    }
    //====================================================================================================================
    // Steers toward _vTarget this frame and moves; true once there.
    protected bool runTo(Vector2 _vTarget, float _fSpeed, bool _bArriveStopped = true, float _fRadius = 0.3f)
    {
        bool bReached = m_oPlayer.updateVelocityToPoint(getPos(), _vTarget, _fSpeed, _bArriveStopped, _fRadius);
        m_oPlayer.updatePositionStep(true);
        return bReached;
    }
    //====================================================================================================================
    protected void brake()
    {
        m_oPlayer.updateVelocityStepDecelerating(0.0f, m_oPlayer.stats.STRONG_DECELERATION);
        m_oPlayer.updatePositionStep(true);
    }
    //====================================================================================================================
    // Runs along _vDirection (its length scales the speed, up to 1), or brakes when it is zero.
    protected void moveAlong(Vector2 _vDirection, bool _bHasBall, float _fSpeedMultiplier = 1.0f)
    {
        if (_vDirection.isZero())
        {
            brake();
            return;
        }
        float fSpeed = m_oPlayer.GetSpeed(_bHasBall, m_oPlayer.IsPressingSprint()) * Mathf.Min(1.0f, _vDirection.magnitude) * _fSpeedMultiplier;
        Vector2 vWanted = _vDirection.normalized * fSpeed;
        // Turns quickly: the part of the velocity off the wanted direction is braked away.
        m_oPlayer.m_vVelocity = Vector2.Lerp(m_oPlayer.m_vVelocity, vWanted, Mathf.Clamp01(m_oPlayer.stats.STRONG_DECELERATION * Time.deltaTime));
        m_oPlayer.updateVelocityStepAtSpeed(_vDirection.normalized, fSpeed);
        m_oPlayer.updatePositionStep(true);
    }
    //====================================================================================================================
    // A loose ball is a CPU-only team's predicted player's to take when he reaches it first, or when the rival's
    // predicted player, on a side with a human, is not going for it (its team-mates leave the ball to the human).
    protected bool isLooseBallMine()
    {
        PredictionResult oPrediction = StateMachineSingleton<AIManager>.Instance.m_oPrediction;
        bool bFirst = (m_oPlayer == oPrediction.m_oPlayer1);
        if (!isBallFree() || !GameplayManager.BallInPlay || !m_oPlayer.m_oMyTeam.isCpuOnlyTeam() || (!bFirst && m_oPlayer != oPrediction.m_oPlayer2))
            return false;
        PlayerEntity oRival = (bFirst ? oPrediction.m_oPlayer2 : oPrediction.m_oPlayer1);
        return (bFirst ? oPrediction.m_fTime1 < oPrediction.m_fTime2 : oPrediction.m_fTime2 < oPrediction.m_fTime1)
            || (oRival != null && !oRival.m_oMyTeam.isCpuOnlyTeam() && !oRival.m_oPlayerReceivingBall.m_oState.isActiveAndEnabled);
    }
    //====================================================================================================================
    // A CPU-only team's predicted player presses a rival carrying a contested ball (no cover is given out then).
    protected bool checkPressCarrier()
    {
        PlayerEntity oCarrier = GameUtils.ball.m_oPlayerOwner;
        if (oCarrier == null || oCarrier.m_oMyTeam == m_oPlayer.m_oMyTeam || !oCarrier.m_oPlayerMoveBall.m_oState.m_bActive
            || !m_oPlayer.m_oMyTeam.isCpuOnlyTeam() || m_oPlayer.m_oMyTeam.getPredictedPlayer() != m_oPlayer || m_oPlayer.m_oChangeDelayed.enabled
            || StateMachineSingleton<AIManager>.Instance.m_oPrediction.m_iPossession != ePredictedPossession.Uncertain)
            return false;
        m_oPlayer.cover(oCarrier, eHitBall.None, null, true);
        return true;
    }
    //====================================================================================================================
    // A free, low ball at the player's feet becomes his.
    protected bool checkTakeBall()
    {
        BallEntity oBall = GameUtils.ball;
        if (!isBallFree() || !GameplayManager.BallInPlay || oBall.transform.position.y > 1.0f)
            return false;
        if (getDistanceToBall() > StateMachineSingleton<GameplayManager>.Instance.m_fToMoveBallDistance * 0.6f)
            return false;
        m_oPlayer.toMoveBall(m_oState);
        return true;
    }
    //====================================================================================================================
    // Human charge start: a kick button starts charging toward the stick (or forward).
    protected void checkKickInput()
    {
        if (m_oPlayer.m_bChargingKick || m_oPlayer.isCpuControlled())
            return;
        eHitBall iKick = m_oPlayer.CheckKickInput();
        if (iKick == eHitBall.None)
            return;
        m_oPlayer.m_vSavedHitDirection = m_oPlayer.getInputVectorDefaultForward().normalized.toVector3xz();
        m_oPlayer.StartCharging(iKick);
    }
    //====================================================================================================================
    // Keeps the ball just ahead of the player's feet. It reads as still, so kicks and predictions
    // take it where it is.
    protected void carryBall(float _fDistance)
    {
        BallEntity oBall = GameUtils.ball;
        oBall.m_bExternalUpdate = true;
        oBall.m_oPlayerOwner = m_oPlayer;
        Vector3 vForward = m_oPlayer.GetForward();
        if (!m_oPlayer.m_vVelocity.isZero())
            vForward = Vector3.Slerp(vForward, m_oPlayer.m_vVelocity.normalized.toVector3xz(), 0.5f);
        oBall.m_vLastPosition = oBall.transform.position;
        oBall.transform.position = m_oPlayer.transform.position + vForward.normalized * _fDistance + Vector3.up * (oBall.m_fRadius + 0.02f);
        oBall.m_vVelocity = Vector3.zero;
    }
    //====================================================================================================================
    // Leaves the carried ball still at its place, so what comes next (a kick, a tackle) starts from it.
    protected void releaseCarriedBall()
    {
        BallEntity oBall = GameUtils.ball;
        if (!oBall.m_bExternalUpdate)
            return;
        oBall.m_bExternalUpdate = false;
        oBall.stop();
        oBall.resetHit(oBall.transform.position, Vector3.zero);
        oBall.m_oPlayerOwner = m_oPlayer;
    }
}
