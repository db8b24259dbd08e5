/*
 * Grabs or deflects the ball when goalkeeper contact happens, and picks the state that follows
 * once the animation ends.
 */
using UnityEngine;

public class PlayerMotionCatch : PlayerMotionContact
{
    public override void activate()
    {
        base.activate();

        // Idle is the default follow-up, which stays in place if no contact ever happens.
        m_oPlayerMotion.m_oAnimationFinishedTransition.m_oTargetState = m_oPlayer.m_oGoalkeeperIdle.m_oState;
    }

    protected override void Contact()
    {
        if (m_oPlayerMotion.m_bDeflectOrCatch)
        {
            GameUtils.ball.takeBall(m_oPlayer, true);
            m_oPlayerMotion.m_oAnimationFinishedTransition.m_oTargetState = m_oPlayer.m_oGoalkeeperMoveBall.m_oState;

            StateMachineSingleton<AIManager>.Instance.goalkeeperCatchesBall();
        }
        else
        {
            GameUtils.ball.deflectHit(m_oPlayer);
            m_oPlayerMotion.m_oAnimationFinishedTransition.m_oTargetState = m_oPlayer.m_oGoalkeeperIdle.m_oState;
        }
    }

    /// <summary>
    /// Returns true, so the contact test measures full 3D distance and a ball passing overhead does
    /// not count.
    /// </summary>
    protected override bool CheckHeight()
    {
        return true;
    }
}
