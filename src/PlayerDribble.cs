using UnityEngine;

/// <summary>
/// A burst past a rival with the ball glued to the feet: faster than a sprint for a short time, along
/// the stick (human) or the freest way to goal (CPU); then back to carrying the ball.
/// </summary>
public class PlayerDribble : PlayerBehavior
{
    public float m_fDuration = 0.6f;
    public float m_fSpeedMultiplier = 1.15f;
    public float m_fBallDistance = 0.5f;

    Vector2 m_vDirection;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        GameUtils.ball.m_fDribbledTime = GameplayManager.GameTime;
        Vector2 vToGoal = (getGoal() - getPos()).normalized;
        m_vDirection = m_oPlayer.isCpuControlled() ? StateMachineSingleton<AIManager>.Instance.getFreeestDirection(m_oPlayer, vToGoal, 120.0f, 6.0f, 4.0f, 9) : m_oPlayer.getInputVectorDefaultForward().normalized;
        m_oPlayer.SetFacingMovement(true);
    }
    //====================================================================================================================
    public override void deactivate()
    {
        if (GameUtils.ball.m_oPlayerOwner == m_oPlayer)
            releaseCarriedBall();
        base.deactivate();
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        if (GameUtils.ball.m_oPlayerOwner != m_oPlayer)
        {
            m_oPlayer.toMove(false);
            return;
        }
        m_oPlayer.m_vVelocity = m_vDirection * m_oPlayer.GetSpeed(true, true) * m_fSpeedMultiplier;
        m_oPlayer.updatePositionStep(true);
        carryBall(m_fBallDistance);
        if (m_oState.m_fTimer >= m_fDuration)
            m_oPlayer.toMoveBall(m_oState);
    }
}
