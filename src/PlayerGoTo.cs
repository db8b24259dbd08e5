using UnityEngine;

/// <summary>
/// A scripted walk (intro, set pieces): goes to a point at a given speed, facing the way it walks
/// unless told otherwise, and then waits in the idle state.
/// </summary>
public class PlayerGoTo : PlayerBehavior
{
    Vector2 m_vTarget;
    float m_fSpeed;
    bool m_bOrientWithVelocity = true;

    //====================================================================================================================
    // A negative speed walks at the player's normal speed.
    public void goToAndWait(Vector3 _vTarget, float _fSpeed = -1.0f)
    {
        m_vTarget = _vTarget.toVector2xz();
        m_fSpeed = _fSpeed;
        m_bOrientWithVelocity = true;
        m_oPlayer.changeState(m_oState, null, true);
    }
    //====================================================================================================================
    public void SetSpeed(float _fSpeed)
    {
        m_fSpeed = _fSpeed;
    }
    //====================================================================================================================
    public void DisableOrientWithVelocity()
    {
        m_bOrientWithVelocity = false;
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        m_oPlayer.m_oUpdateAnimationVariables.SetFacingMovement(m_bOrientWithVelocity);
        float fSpeed = m_fSpeed > 0.0f ? m_fSpeed : m_oPlayer.GetSpeed(false, false);
        if (runTo(m_vTarget, fSpeed, true, 0.2f) || getPos().distance(m_vTarget) < 0.2f)
        {
            m_oPlayer.stop(false);
            m_oPlayer.changeState(m_oPlayer.m_oPlayerIdle, m_oState);
        }
    }
}
