/*
 * Fires after a duration drawn from m_vRange and redraws it on each firing; initialize draws the
 * first duration.
 */
using UnityEngine;
using System;

[Serializable]
public class RangedTimer{
	public Vector2 m_vRange;
	float m_fTime;
	[HideInInspector]public float m_fTimer;

	public void initialize()
	{
		m_fTimer = 0.0f;
		m_fTime = UnityUtils.range(m_vRange);
	}

	/// <returns>True if timer is re-calculated</returns>
	public bool update()
	{
		m_fTimer += Time.deltaTime;
		if(m_fTimer > m_fTime){
			// Excess time carries over: a duration of 1 and a timer of 1.1 leaves 0.1.
			m_fTimer -= m_fTime;
			m_fTime = UnityUtils.range(m_vRange);
			return true;
		}
		return false;
	}
}
