/*
 * Gives ball behaviours a BallEntity reference, looked up on this object or its ancestors after
 * the base initialization runs.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------------------------
public class BallBehavior : Behavior
{
	protected BallEntity m_oBall;

	//--------------------------------------------------------------------------------------
	public override void initialize()
	{
		base.initialize();

		m_oBall = transform.GetComponentInParent<BallEntity>();
	}
}
