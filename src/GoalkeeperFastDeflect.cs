using UnityEngine;

/// <summary>
/// A quick save when no motion fits: the keeper steps to the nearest point of the ball's path and,
/// when the ball comes within reach, holds it if it comes at his body slowly enough, or else knocks
/// it away. He goes back to his idle once the ball has gone by.
/// </summary>
public class GoalkeeperFastDeflect : PlayerBehavior
{
    public float m_fReach = 1.5f;
    public float m_fCatchReach = 0.9f;
    public float m_fMaxCatchSpeed = 25.0f;
    public float m_fMaxHeight = 2.5f;
    public float m_fTimeAfterBall = 0.5f;

    Vector3 m_vTarget;
    float m_fEndTime;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        float fBallTime;
        m_vTarget = GameUtils.ball.getNearestPointInTrajectory(m_oPlayer.transform.position, out fBallTime, m_fMaxHeight, 0);
        m_fEndTime = Mathf.Max(fBallTime, GameplayManager.GameTime) + m_fTimeAfterBall;
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;
        Vector3 vBall = oBall.transform.position;
        float fDistance = (vBall - m_oPlayer.transform.position).toYAt(0.0f).magnitude;
        // A ball whose path comes at his body is held once it gets there; one going by is knocked away.
        bool bAtBody = (m_vTarget - m_oPlayer.transform.position).toYAt(0.0f).magnitude < m_fCatchReach && oBall.m_vVelocity.magnitude < m_fMaxCatchSpeed;
        if (isBallFree() && vBall.y < m_fMaxHeight && fDistance < (bAtBody ? m_fCatchReach : m_fReach))
        {
            if (bAtBody)
            {
                oBall.takeBall(m_oPlayer, false);
                StateMachineSingleton<AIManager>.Instance.goalkeeperCatchesBall();
                m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperMoveBall.m_oState, m_oState);
                return;
            }
            oBall.deflectHit(m_oPlayer);
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
            return;
        }
        if (GameplayManager.GameTime > m_fEndTime || !isBallFree())
        {
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
            return;
        }
        runTo(m_vTarget.toVector2xz(), m_oPlayer.stats.GK_MAXSPEED, true, 0.1f);
    }
}
