/*
 * Eases m_fCurrent toward the target given to update, which should run every frame; the value and
 * velocity are not serialized and start at 0.
 */
using UnityEngine;
using System;

[Serializable]
public class SmoothFloat{
	[NonSerialized]public float m_fCurrent;
	[NonSerialized]public float m_fVelocity;
	public float m_fSmoothTime;

	public void initialize(float _fSmoothTime){
		m_fSmoothTime = _fSmoothTime;
	}

	public void update(float _fTarget){
		m_fCurrent = Mathf.SmoothDamp(m_fCurrent, _fTarget, ref m_fVelocity, m_fSmoothTime);
	}

	public static implicit operator float(SmoothFloat _oSF){
		return _oSF.m_fCurrent;
	}
}
