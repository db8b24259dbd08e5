/*
 * Each update writes the player's current speed, the magnitude of m_oPlayer.m_vVelocity, to the
 * animator's speed parameter. When facing movement is on and that speed is above
 * m_fMinFacingSpeed, it also asks the player to turn toward the velocity, passed through
 * toVector3xz.
 */
using UnityEngine;

/// <summary>
/// Feeds the animator from the player: speed, and whether the keeper holds the ball. With facing
/// movement on, the player turns to face where he runs.
/// </summary>
public class UpdateAnimationVariables : PlayerBehavior
{
    public string m_sSpeedParam = "speed";
    public string m_sGoalkeeperHasBallParam = "gkHasBall";
    public string m_sIdleState = "idle";
    public float m_fMinFacingSpeed = 0.5f;

    bool m_bFacingMovement = true;

    //====================================================================================================================
    public void Stop()
    {
        // Speed is zeroed as well as the idle state being played, so the speed parameter does not
        // hold its old value while the player is idle.
        m_oPlayer.m_oAnimator.SetFloat(m_sSpeedParam, 0.0f);
        m_oPlayer.m_oAnimator.Play(m_sIdleState);
    }
    //====================================================================================================================
    public void SetFacingMovement(bool _bValue)
    {
        m_bFacingMovement = _bValue;
    }
    //====================================================================================================================
    public void SetGoalKeeperHasBall(bool _bValue)
    {
        // The flag is stored as a float parameter, 1 for true and 0 for false, because it is
        // written with SetFloat.
        m_oPlayer.m_oAnimator.SetFloat(m_sGoalkeeperHasBallParam, _bValue ? 1.0f : 0.0f);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        float fSpeed = m_oPlayer.m_vVelocity.magnitude;
        m_oPlayer.m_oAnimator.SetFloat(m_sSpeedParam, fSpeed);
        // The test is strictly greater than. At the default of 0.5, a speed of exactly 0.5 or less
        // leaves the wanted forward unchanged, so a nearly still player keeps his last heading.
        if (m_bFacingMovement && fSpeed > m_fMinFacingSpeed)
            m_oPlayer.SetWantedForward(m_oPlayer.m_vVelocity.toVector3xz(), false);
    }
}
