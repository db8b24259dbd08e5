using UnityEngine;

/// <summary>
/// A team-mate of the predicted receiver runs into free space to offer a pass: ahead toward the
/// rival goal when offensive, a shorter run to the side when not; then back to the formation.
/// </summary>
public class PlayerLosingMarker : PlayerBehavior
{
    public bool m_bOffensive;
    public float m_fOffensiveDistance = 12.0f;
    public float m_fDefensiveDistance = 6.0f;
    public float m_fMaxTime = 3.0f;

    Vector2 m_vTarget;

    //====================================================================================================================
    public override void activate()
    {
        base.activate();
        m_oPlayer.SetFacingMovement(true);
        Vector2 vToGoal = (getGoal() - getPos()).normalized;
        float fAngle = m_bOffensive ? 90.0f : 180.0f;
        Vector2 vDirection = StateMachineSingleton<AIManager>.Instance.getFreeestDirection(m_oPlayer, vToGoal, fAngle, 10.0f, 5.0f, 9);
        m_vTarget = getPos() + vDirection * (m_bOffensive ? m_fOffensiveDistance : m_fDefensiveDistance);
        Rect rField = SceneSingleton<FieldManager>.Instance.m_rField;
        m_vTarget.x = Mathf.Clamp(m_vTarget.x, rField.xMin + 2.0f, rField.xMax - 2.0f);
        m_vTarget.y = Mathf.Clamp(m_vTarget.y, rField.yMin + 2.0f, rField.yMax - 2.0f);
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
        if (runTo(m_vTarget, m_oPlayer.GetSpeed(false, m_bOffensive), true, 0.5f) || m_oState.m_fTimer > m_fMaxTime)
            m_oPlayer.toFollowFormation();
    }
}
