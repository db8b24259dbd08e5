/*
 * Each update aims the thrower at the best receiver by pointing the saved hit direction, move
 * vector and wanted facing toward them, then sets throw charge from distance.
 */
using UnityEngine;

public class AIOptionThrowIn : AIOptionPass
{
    public override void update()
    {
        Vector2 vToReceiver = this.m_oBestReceiver.m_vPosXZ - this.m_oPlayer.m_vPosXZ;
        this.m_oPlayer.m_vSavedHitDirection = UnityUtils.toVector3xz(vToReceiver.normalized);
        this.m_oPlayer.m_vMoveVector.setManually(UnityUtils.toVector2xz(this.m_oPlayer.m_vSavedHitDirection));
        this.m_oPlayer.SetFacingMovement(false, null);
        this.m_oPlayer.SetWantedForward(this.m_oPlayer.m_vSavedHitDirection, true);
        // Charge grows with distance: 25 units gives 0.5, under 5 clamps to 0.1, and 50 or more
        // gives 1.
        this.m_oPlayer.m_fChargeValue = Mathf.Clamp(vToReceiver.magnitude / 50f, 0.1f, 1f);
        // Debug lines last three seconds.
        Debug.DrawLine(this.m_oBestReceiver.transform.position, this.m_oBestReceiver.transform.position + Vector3.up * 5f, Color.red, 3f);
        Debug.DrawLine(this.m_oBestReceiver.transform.position, this.m_oPlayer.transform.position, Color.red, 3f);
    }
}
