using UnityEngine;

/// <summary>
/// While play is stopped the player stands, slowing to a halt; when the ball is back in play he
/// returns to free movement (or to carrying the ball, if it is his). A change still pending from
/// play (a receive due after its reaction time) is dropped.
/// </summary>
public class PlayerGameStopped : PlayerBehavior
{
    public override void activate()
    {
        base.activate();
        m_oPlayer.clearPendingTransitions();
    }

    public override void update()
    {
        base.update();
        if (GameplayManager.BallInPlay)
        {
            if (GameUtils.ball.m_oPlayerOwner == m_oPlayer && !GameUtils.ball.m_bInHands)
                m_oPlayer.toMoveBall(m_oState);
            else
                m_oPlayer.toMove(false);
            return;
        }
        brake();
    }
}
