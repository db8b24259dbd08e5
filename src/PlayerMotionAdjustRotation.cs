/*
 * Turns the player's facing from its forward at activation toward the motion's target forward,
 * finishing by the modified hit time, and snaps the visual to the target on deactivation.
 */
using UnityEngine;

public class PlayerMotionAdjustRotation : PlayerMotionBehavior
{
    private Vector3 m_vInitialForward;
    private float m_fDuration;

    public override void activate()
    {
        base.activate();

        m_oPlayer.SetFacingMovement(false);
        m_vInitialForward = m_oPlayer.GetForward();

        float fHitTime = m_oPlayerMotion.GetRealHitTimeModified();

        // The 0.02 floor covers a hit time that is already due or past, and keeps the division in
        // update nonzero.
        m_fDuration = Mathf.Max(0.02f, fHitTime - GameplayManager.GameTime);
    }

    public override void update()
    {
        base.update();

        float fPerc = m_oState.m_fTimer / m_fDuration;
        fPerc = Mathf.Min(fPerc, 1);

        m_oPlayer.SetWantedForward(Vector3.Slerp(m_vInitialForward, m_oPlayerMotion.m_vPlayerTargetForward, fPerc), true);
    }

    public override void deactivate()
    {
        base.deactivate();

        // Forces the exact final facing even if the slerp never reached 100%.
        m_oPlayer.m_oVisual.forward = m_oPlayerMotion.m_vPlayerTargetForward;
    }
}
