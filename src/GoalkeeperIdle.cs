using UnityEngine;

/// <summary>
/// The keeper keeps between the ball and the centre of his goal, facing the ball. On each new shot
/// toward his goal he launches a catch or parry motion (PlayerEntity.checkPlayerMotionsGK), or else a
/// quick save when the ball's path passes near him; he rushes out for a loose ball in his area.
/// </summary>
public class GoalkeeperIdle : PlayerBehavior
{
    public float m_fMaxDistanceFromGoal = 4.0f;
    public float m_fFastDeflectDistance = 3.0f;
    public float m_fRushDistance = 12.0f;

    float m_fCheckedHitTime = -1.0f;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(false, GameUtils.ball.transform);
    }
    //====================================================================================================================
    public override void deactivate()
    {
        m_oPlayer.SetFacingMovement(true);
        base.deactivate();
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;
        Vector2 vGoal = getGoal(true);
        Vector2 vBall = getBallPos();

        if (GameplayManager.BallInPlay && !oBall.m_bInHands && isShotAtMe(oBall))
        {
            m_fCheckedHitTime = oBall.m_fHitTime;
            if (m_oPlayer.checkPlayerMotionsGK())
                return;
            Vector3 vNearest = oBall.getNearestPointInTrajectory(m_oPlayer.transform.position, 2.5f);
            if ((vNearest - m_oPlayer.transform.position).toYAt(0.0f).magnitude < m_fFastDeflectDistance)
            {
                m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperFastDeflect.m_oState, m_oState);
                return;
            }
        }

        if (GameplayManager.BallInPlay && isBallFree() && vBall.distance(vGoal) < m_fRushDistance && m_oPlayer.m_oMyTeam.getPenaltyArea().Contains(vBall)
            && StateMachineSingleton<AIManager>.Instance.isPlayerAtLeastDisputingBall(m_oPlayer))
        {
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperGoToBall.m_oState, m_oState);
            return;
        }

        // On the line from the goal centre to the ball, further out as the ball comes closer.
        float fDistance = vBall.distance(vGoal);
        Vector2 vTarget = vGoal + (vBall - vGoal).normalized * Mathf.Min(m_fMaxDistanceFromGoal, fDistance * 0.2f);
        float fHalfGoal = SceneSingleton<FieldManager>.Instance.GetGoalHalfSize();
        vTarget.y = Mathf.Clamp(vTarget.y, -fHalfGoal, fHalfGoal);
        runTo(vTarget, m_oPlayer.stats.GK_MAXSPEED, true, 0.2f);
    }
    //====================================================================================================================
    // A new hit by someone else that sends the ball toward this keeper's goal. It waits for the hit's AI recheck,
    // which runs after the players this frame and would interrupt a motion launched now.
    bool isShotAtMe(BallEntity _oBall)
    {
        if (UnityUtils.approximately(_oBall.m_fHitTime, m_fCheckedHitTime) || _oBall.m_oLastPlayerWhoTouchMe == m_oPlayer
            || StateMachineSingleton<AIManager>.Instance.m_bMustRecheckAI)
            return false;
        float fTowardGoal = (getGoal(true) - getBallPos()).x * _oBall.m_vVelocity.x;
        return fTowardGoal > 0.0f && _oBall.getSpeedXZ() > 3.0f;
    }
}
