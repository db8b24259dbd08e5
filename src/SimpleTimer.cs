/*
 * Fires every m_fTime seconds of frame time; excess time carries into the next period, and reset
 * restarts the count.
 */
using System;
using UnityEngine;

[Serializable]
public class SimpleTimer{
	public float m_fTime = 1.0f;

	[HideInInspector]public float m_fTimer;

	public void reset(){
		m_fTimer = 0.0f;
	}

	/// <returns>True if timer is re-calculated</returns>
	public bool updateTimer(){
		m_fTimer += Time.deltaTime;
		if(m_fTimer > m_fTime){
			m_fTimer -= m_fTime;
			return true;
		}
		return false;
	}
}
