/*
 * The receiving point is kept in shared fields: findReceivingPoint fills m_vBallTarget,
 * m_fBallTime, m_bReachesBall and m_bSprint, and update reads them each frame. The point is found
 * on activation and found again every m_fRecheckPeriod seconds, so a deflected or slowing ball
 * moves the target. Through-pass mode is read from m_bThroughPass at each search and cleared on
 * deactivate.
 */
using UnityEngine;

/// <summary>
/// Goes to meet the ball: finds the first point of its path the player can reach in time (or the
/// through-pass target), runs there and, when the ball is about to arrive, launches the control
/// motion that fits its height (PlayerEntity.checkPlayerMotionsReceive). A loose ball at his feet
/// is taken at once.
/// </summary>
public class ReceivingBall : PlayerBehavior
{
    /// <summary>
    /// True only when some search step found a point the player reaches in time at walking or
    /// sprint speed.
    /// </summary>
    [System.NonSerialized] public bool m_bReachesBall;
    // Game time at which the ball reaches the receiving point.
    [System.NonSerialized] public float m_fBallTime;
    [System.NonSerialized] public bool m_bThroughPass;
    /// <summary>
    /// Used only in through-pass mode, as the point whose nearest spot on the ball's path becomes
    /// the target.
    /// </summary>
    [System.NonSerialized] public Vector3 m_vPredictedPosition;

    public float m_fRecheckPeriod = 0.25f;
    public float m_fLaunchTime = 0.3f;
    /// <summary>
    /// The search samples every 0.1 s up to this, so 5.0 gives at most 50 ball positions.
    /// </summary>
    public float m_fMaxSearchTime = 5.0f;

    Vector3 m_vBallTarget;
    bool m_bSprint;
    float m_fRecheckTimer;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(true);
        // Done here so m_fBallTime is valid before the first update reads it.
        findReceivingPoint();
    }
    //====================================================================================================================
    public override void deactivate()
    {
        m_bThroughPass = false;
        base.deactivate();
    }
    //====================================================================================================================
    void findReceivingPoint()
    {
        m_fRecheckTimer = m_fRecheckPeriod;
        BallEntity oBall = GameUtils.ball;
        float fMaxHeight = m_oPlayer.m_fMaxControlHeight;
        float fSpeed = m_oPlayer.GetSpeed(false, false);
        float fSprintSpeed = m_oPlayer.GetSpeed(false, true);

        if (m_bThroughPass)
        {
            float fTime;
            m_vBallTarget = oBall.getNearestPointInTrajectory(m_vPredictedPosition, out fTime, fMaxHeight, 0);
            // A negative time is taken as now, so fLeft below is 0.
            m_fBallTime = fTime < 0.0f ? GameplayManager.GameTime : fTime;
            float fLeft = m_fBallTime - GameplayManager.GameTime;
            m_bReachesBall = m_oPlayer.timeToReachTargetCheap(m_vBallTarget.toVector2xz(), fSprintSpeed) <= fLeft;
            // Sprints only when normal speed would arrive late.
            m_bSprint = m_oPlayer.timeToReachTargetCheap(m_vBallTarget.toVector2xz(), fSpeed) > fLeft;
            return;
        }

        m_bReachesBall = false;
        // Normal speed is tried before sprint at each step, so sprinting is chosen only when it
        // makes an earlier point reachable, e.g. 0.3 s fails walking but passes sprinting.
        for (float fTime = 0.1f; fTime <= m_fMaxSearchTime; fTime += 0.1f)
        {
            float fBallTime = fTime;
            Vector3 vBall;
            // The time is passed by ref, and the value it holds afterwards is what sets
            // m_fBallTime.
            oBall.getBallPosAtTime(ref fBallTime, out vBall, fMaxHeight);
            m_vBallTarget = vBall;
            m_fBallTime = GameplayManager.GameTime + fBallTime;
            if (m_oPlayer.timeToReachTargetCheap(vBall.toVector2xz(), fSpeed) <= fBallTime)
            {
                m_bReachesBall = true;
                m_bSprint = false;
                return;
            }
            if (m_oPlayer.timeToReachTargetCheap(vBall.toVector2xz(), fSprintSpeed) <= fBallTime)
            {
                m_bReachesBall = true;
                m_bSprint = true;
                return;
            }
        }
        // Nothing reachable: the target stays at the last sampled position and the player sprints
        // to it.
        m_bSprint = true;
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;

        if (oBall.m_oPlayerOwner == m_oPlayer)
        {
            m_oPlayer.toMoveBall(m_oState);
            return;
        }
        // A carried ball is not his to meet, nor one put down for a restart (a receive from before it went out is over).
        if (!isBallFree() || !GameplayManager.BallInPlay && oBall.m_vVelocity.isZero())
        {
            m_oPlayer.toMove(false);
            return;
        }
        if (checkTakeBall())
            return;

        m_fRecheckTimer -= Time.deltaTime;
        if (m_fRecheckTimer <= 0.0f)
            findReceivingPoint();

        float fTimeLeft = m_fBallTime - GameplayManager.GameTime;
        if (fTimeLeft <= m_fLaunchTime)
        {
            bool bSprint, bReaches;
            float fDistanceToTarget, fDistanceToSuccess;
            // Clamped at 0 so a ball already due is not given negative time.
            PlayerMotion oMotion = m_oPlayer.checkPlayerMotionsReceive(m_vBallTarget, Mathf.Max(fTimeLeft, 0.0f), out bSprint, out bReaches, false, 0.0f, out fDistanceToTarget, out fDistanceToSuccess, true);
            // The motion starts once it reaches, or once no more time is left than its own hit
            // time.
            if (oMotion != null && (bReaches || fTimeLeft <= oMotion.GetHitTime()))
            {
                m_oPlayer.setPlayerMotion(oMotion);
                return;
            }
        }

        Vector2 vTarget = m_vBallTarget.toVector2xz();
        // Below 0.5 m/s he turns to face the ball; when running he faces his movement.
        if (m_oPlayer.m_vVelocity.magnitude < 0.5f)
            m_oPlayer.SetWantedForward(oBall.transform.position - m_oPlayer.transform.position, false);
        runTo(vTarget, m_oPlayer.GetSpeed(false, m_bSprint), true, 0.3f);
    }
}
