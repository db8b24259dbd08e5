using UnityEngine;

/// <summary>
/// Stands in the free-kick wall facing the ball; jumps when the kick comes, and goes back to play
/// once the ball has been moving for a moment.
/// </summary>
public class PlayerBarrier : PlayerBehavior
{
    public string m_sJumpTrigger = "jump";
    public float m_fReleaseTime = 0.5f;

    bool m_bJumped;
    float m_fBallMovingTime;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.stop(true);
        m_oPlayer.SetFacingMovement(false, GameUtils.ball.transform);
        m_bJumped = false;
        m_fBallMovingTime = 0.0f;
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
        if (GameUtils.ball.m_vVelocity.isZero())
            return;
        if (!m_bJumped)
        {
            m_bJumped = true;
            m_oPlayer.m_oAnimator.SetTrigger(m_sJumpTrigger);
        }
        m_fBallMovingTime += Time.deltaTime;
        if (m_fBallMovingTime > m_fReleaseTime)
            m_oPlayer.toMove(false);
    }
}
