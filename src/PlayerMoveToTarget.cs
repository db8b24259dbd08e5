using UnityEngine;

/// <summary>
/// The run-up of a motion: runs the player toward the motion's target and stops short of it by the
/// pre-hit movement, which the motion's animation covers itself.
/// </summary>
public class PlayerMoveToTarget : PlayerMotionBehavior
{
    Vector2 m_vTarget;
    float m_fMaxSpeed;
    float m_fPreHitMovement;

    //====================================================================================================================
    public void SetupMoveToTarget(Vector2 _vTarget, float _fMaxSpeed, float _fPreHitMovement)
    {
        m_vTarget = _vTarget;
        m_fMaxSpeed = _fMaxSpeed;
        m_fPreHitMovement = _fPreHitMovement;
    }
    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(true);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        Vector2 vPos = m_oPlayer.transform.position.toVector2xz();
        if (vPos.distance(m_vTarget) <= m_fPreHitMovement)
        {
            m_oPlayer.updateVelocityStepDecelerating(0.0f, m_oPlayer.stats.STRONG_DECELERATION);
        }
        else
        {
            m_oPlayer.updateVelocityToPoint(vPos, m_vTarget, m_fMaxSpeed, false, m_fPreHitMovement);
        }
        m_oPlayer.updatePositionStep(true);
    }
}
