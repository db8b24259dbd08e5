/*
 * Slides the player across the ground plane from its current spot toward the motion's final target
 * before the foot is planted. Activation fixes both endpoints and a duration, and pulls the target
 * closer if reaching it would need more than the plant-foot speed allows. Each update moves the
 * player to the point for the elapsed fraction, and deactivation finishes the move if it is still
 * incomplete.
 */
using UnityEngine;

public class PlayerMotionAdjustPosition : PlayerMotionBehavior
{
    private Vector2 m_vInitialPos;
    private Vector2 m_vTargetPos;
    private float m_fTimeToAdjust;
    private bool m_bDone;


    public override void activate()
    {
        base.activate();

        m_bDone = false;

        m_vInitialPos = GameUtils.posXZ(m_oPlayer);
        m_vTargetPos = m_oPlayerMotion.m_vFinalTarget.toVector2xz();

        m_oPlayerMotion.Log("AdjustPosition From-To: " + m_vInitialPos.Print() + " - " + m_vTargetPos.Print() + "; " + (m_vInitialPos - m_vTargetPos).magnitude.Print());

        // The 0.1 floor keeps the speed division below and the progress ratio in update from
        // dividing by zero.
        m_fTimeToAdjust = Mathf.Max(0.1f, m_oPlayerMotion.m_fTimeBeforeFootPlanted);

        Vector2 vDiff = m_vTargetPos - m_vInitialPos;
        float fDistanceSpeed = vDiff.magnitude / m_fTimeToAdjust;
        float fPlantFootSpeed = m_oPlayerMotion.GetMaxSpeed() * m_oPlayerMotion.GetPlantFootMultiplier();
        if (fDistanceSpeed > fPlantFootSpeed * m_fAllowance)
        {
            if (m_oPlayerMotion.m_bShouldReachBall)
            {
                m_oPlayer.popDebugText("Should reach but Won't!");
                m_oPlayerMotion.Log("Should reach but Won't! Speeds " + fDistanceSpeed.Print() + " VS "  + fPlantFootSpeed.Print());
            }

            // Keeps the direction but cuts the distance to what is reachable: 3 units in 0.5 s
            // needs 6/s, and a plant-foot speed of 4 caps it at 4.4/s, so the target ends 2.2
            // units out.
            m_vTargetPos = m_vInitialPos + vDiff.normalized * fPlantFootSpeed * m_fAllowance * m_fTimeToAdjust;
        }

        m_oPlayerMotion.Log("AdjustPosition Changed: " + m_vInitialPos.Print() + " - " + m_vTargetPos.Print() + "; " + (m_vInitialPos - m_vTargetPos).magnitude.Print());
    }

    public override void update()
    {
        base.update();

        if(!m_bDone)
        {
            ApplyMovement(Mathf.Min(1, m_oState.m_fTimer / m_fTimeToAdjust));
        }
    }

    public override void deactivate()
    {
        base.deactivate();

        if(!m_bDone)
        {
            ApplyMovement(1);
        }
    }

    private void ApplyMovement(float _fPerc)
    {
        Vector2 vCurrentPos = GameUtils.posXZ(m_oPlayer);
        // The square root front-loads the motion, so at half time the player is about 71% of the
        // way there; the call is given the offset from the current position rather than a point.
        m_oPlayer.updatePosition(Vector2.Lerp(m_vInitialPos, m_vTargetPos, Mathf.Sqrt(_fPerc)) - vCurrentPos, false);

        m_bDone = _fPerc >= 1;
    }

    /// <summary>
    /// Lets the required speed exceed the plant-foot speed by 10% before the target is shortened.
    /// </summary>
    private float m_fAllowance = 1.1f;
}
