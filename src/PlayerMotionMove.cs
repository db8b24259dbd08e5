using UnityEngine;

/// <summary>
/// The animation's own displacement along the kick direction (m_oNormalizedDistance times the top
/// of m_vDistance). Before the hit PlayerMotionAdjustPosition places the player, so this applies
/// only what the animation moves after the hit, scaled by m_fMoveAfterHitFactor.
/// </summary>
public class PlayerMotionMove : PlayerMotionBehavior
{
    Vector3 m_vFinalTarget;
    float m_fLastCurve;

    //====================================================================================================================
    public void Setup(Vector3 _vFinalTarget)
    {
        m_vFinalTarget = _vFinalTarget;
    }
    //====================================================================================================================
    float getHitFraction()
    {
        return m_oPlayerMotion.GetHitTime() / m_oPlayerMotion.m_fAnimDuration;
    }
    //====================================================================================================================
    // The movement from the hit to the end of the animation.
    public Vector3 GetFinalMovement()
    {
        PlayerMotion oMotion = m_oPlayerMotion != null ? m_oPlayerMotion : GetComponentInParent<PlayerMotion>();
        float fCurve = oMotion.m_oNormalizedDistance.Evaluate(1.0f) - oMotion.m_oNormalizedDistance.Evaluate(oMotion.GetHitTime() / oMotion.m_fAnimDuration);
        return oMotion.m_vPlayerTargetForward.toYAt(0.0f).normalized * fCurve * oMotion.m_vDistance.y * oMotion.m_fMoveAfterHitFactor;
    }
    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.stop(false);
        m_fLastCurve = m_oPlayerMotion.m_oNormalizedDistance.Evaluate(getHitFraction());
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();
        float fT = m_oState.m_fTimer / m_oPlayerMotion.m_fAnimDuration;
        if (fT <= getHitFraction())
            return;
        float fCurve = m_oPlayerMotion.m_oNormalizedDistance.Evaluate(Mathf.Min(fT, 1.0f));
        Vector3 vStep = m_oPlayerMotion.m_vPlayerTargetForward.toYAt(0.0f).normalized * (fCurve - m_fLastCurve) * m_oPlayerMotion.m_vDistance.y * m_oPlayerMotion.m_fMoveAfterHitFactor;
        m_fLastCurve = fCurve;
        m_oPlayer.updatePosition(vStep.toVector2xz(), true);
    }
}
