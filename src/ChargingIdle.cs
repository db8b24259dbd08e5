using UnityEngine;

/// <summary>
/// Standing still while a kick charges: the player brakes and aims with the stick. When the charge
/// is let go without a kick, he goes back to free movement.
/// </summary>
public class ChargingIdle : PlayerBehavior
{
    public override void update()
    {
        base.update();
        brake();
        if (!m_oPlayer.isCpuControlled())
        {
            Vector2 vInput = m_oPlayer.getInputVector();
            if (!vInput.isZero())
            {
                m_oPlayer.m_vSavedHitDirection = vInput.normalized.toVector3xz();
                m_oPlayer.SetWantedForward(m_oPlayer.m_vSavedHitDirection, false);
            }
        }
        if (!m_oPlayer.m_bChargingKick && m_oState.m_fTimer > 0.1f)
            m_oPlayer.toMove(false);
    }
}
