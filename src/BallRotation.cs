/*
 * Spins the ball model each frame from its velocity and effect force, so its visual rotation
 * follows its movement. The offset is built from velocity and effect force, scaled by deltaTime,
 * mapped into the frame of the ball's horizontal heading, and then applied as two world-space
 * rotations.
 */
using UnityEngine;

public class BallRotation : BallBehavior {
	//------------------------------------------------------------------//
	// MEMBERS															//
	//------------------------------------------------------------------//
	// Params.
	public float m_fVelocityMultiplier = 1f;
	public float m_fForwardEffectMultiplier = 1f;
	public float m_fBackEffectMultiplier = 1f;
	public float m_fEffectLateralMultiplier = 1f;

	//------------------------------------------------------------------//
	// METHODS															//
	//------------------------------------------------------------------//
	/// <summary>
	/// Component update.
	/// </summary>
	public override void update() {
		// Parent class first!
		base.update();

		// Nothing to do?
		if(UnityUtils.isZero(m_oBall.m_vVelocity)) {
			// A zero velocity also leaves no direction to normalize below, so the ball keeps its
			// current orientation.
			return;
		}

		// Compute rotation offset.
		Vector3 vRotationOffset = m_oBall.m_vVelocity * this.m_fVelocityMultiplier;

		// Apply effects.
		vRotationOffset.x += -m_oBall.m_vEffectForce.x * this.m_fEffectLateralMultiplier;
		bool isForwards = true;

        vRotationOffset.z += isForwards ? -m_oBall.m_vEffectForce.z * this.m_fForwardEffectMultiplier : -m_oBall.m_vEffectForce.z * this.m_fBackEffectMultiplier;

		// After this scaling, each multiplier works as degrees of rotation per second for each
		// unit of velocity or force.
		vRotationOffset *= Time.deltaTime;

        Vector3 forwardLocalNoY = m_oBall.m_vVelocity.normalized;
        // Cross with world up is always horizontal and perpendicular to travel, so turning around
        // it rolls the ball along its path.
        Vector3 horizontalRotationAxis = Vector3.Cross(Vector3.up, forwardLocalNoY);

        vRotationOffset = UnityUtils.transformPoint(vRotationOffset, Vector3.zero, 
            UnityUtils.toYAt(forwardLocalNoY, 0f), Vector3.up, 
            Vector3.zero, Vector3.forward, Vector3.up);


        // The z component becomes roll about the horizontal axis, and the x component becomes a
        // twist about the direction of travel.
        m_oBall.transform.Rotate(horizontalRotationAxis, vRotationOffset.z, Space.World);
        m_oBall.transform.Rotate(forwardLocalNoY, vRotationOffset.x, Space.World);
	}
}
