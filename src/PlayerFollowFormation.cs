using UnityEngine;

/// <summary>
/// A CPU player holds his formation spot, facing the ball, unless a loose ball is his to take or he
/// presses a rival carrying a contested ball. While m_bForce is on (a team is out of formation
/// before a restart) everyone sprints there. A human is sent back to free movement.
/// </summary>
public class PlayerFollowFormation : PlayerBehavior
{
    public static bool m_bForce = false;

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
        if (!m_oPlayer.isCpuControlled())
        {
            m_oPlayer.toMove(false);
            return;
        }
        if (checkTakeBall())
            return;
        if (isLooseBallMine())
        {
            m_oPlayer.receive(null);
            return;
        }
        if (checkPressCarrier())
            return;

        Vector2 vSpot = m_oPlayer.m_oMyTeam.getFormationPosition(m_oPlayer).toVector2xz();
        float fSpeed = m_oPlayer.GetSpeed(false, m_bForce || getPos().distance(vSpot) > 10.0f);
        runTo(vSpot, fSpeed, true, 0.5f);
        if (m_oPlayer.m_vVelocity.magnitude < 0.5f)
            m_oPlayer.SetWantedForward((GameUtils.ball.transform.position - m_oPlayer.transform.position), false);
    }
}
