/*
 * Timed event that finds its ball among its parents on initialization.
 */
using UnityEngine;

public class BallEvent : TimedEvent
{
	protected BallEntity m_oBall;

	public override void initialize()
	{
		base.initialize();
		m_oBall = this.GetComponentInParent<BallEntity>();
	}
}
