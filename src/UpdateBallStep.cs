/*
 * Advances the ball by one fixed step in each FixedUpdate through updateStep.
 */
using UnityEngine;

public class UpdateBallStep : BallBehavior {
    //------------------------------------------------------------------//
    // METHODS															//
    //------------------------------------------------------------------//
    public override void fixedUpdate() {
        // Super.
        base.fixedUpdate();

        // Update the position after the bounce
        if (GameUtils.ball.m_bUpdateAfterFixedDone) {
            // Records the start position only when the previous update pass has finished; the flag
            // is cleared after the step.
            m_oBall.m_vLastPosition = m_oBall.transform.position;
        }

        // Update step.
        m_oBall.updateStep(Time.fixedDeltaTime, false);

        m_oBall.m_bUpdateAfterFixedDone = false;
    }
}
