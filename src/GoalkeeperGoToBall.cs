using UnityEngine;

/// <summary>
/// The keeper rushes out for a loose ball in his area: a ball in the air is met with a centre
/// motion (PlayerEntity.checkPlayerMotionGoAndTakeBallGK), a low one is picked up when he gets to it.
/// He goes back to his idle when the ball leaves the area or somebody else has it.
/// </summary>
public class GoalkeeperGoToBall : PlayerBehavior
{
    public float m_fPickUpDistance = 1.0f;
    public float m_fMotionCheckPeriod = 0.2f;

    float m_fMotionCheckTimer;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_fMotionCheckTimer = 0.0f;
        m_oPlayer.SetFacingMovement(true);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        BallEntity oBall = GameUtils.ball;
        Vector2 vBall = getBallPos();
        if (!isBallFree() || !GameplayManager.BallInPlay || !m_oPlayer.m_oMyTeam.getPenaltyArea().Contains(vBall))
        {
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperIdle.m_oState, m_oState);
            return;
        }
        if (oBall.transform.position.y < 0.8f && getDistanceToBall() < m_fPickUpDistance)
        {
            oBall.takeBall(m_oPlayer, false);
            StateMachineSingleton<AIManager>.Instance.goalkeeperCatchesBall();
            m_oPlayer.changeState(m_oPlayer.m_oGoalkeeperMoveBall.m_oState, m_oState);
            return;
        }
        m_fMotionCheckTimer -= Time.deltaTime;
        if (oBall.transform.position.y > 0.8f && m_fMotionCheckTimer <= 0.0f)
        {
            m_fMotionCheckTimer = m_fMotionCheckPeriod;
            if (m_oPlayer.checkPlayerMotionGoAndTakeBallGK())
                return;
        }
        runTo(vBall, m_oPlayer.stats.GK_MAXSPEED, false, 0.2f);
    }
}
