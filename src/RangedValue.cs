/*
 * Holds a value drawn from m_vRange by recalculate; converting to float returns the last draw, 0
 * before any draw.
 */
using UnityEngine;
using System;

[Serializable]
public class RangedValue{
	public Vector2 m_vRange;
	private float m_fValue;

	public float recalculate(){
		m_fValue = UnityUtils.range(m_vRange);
		return m_fValue;
	}

	public static implicit operator float(RangedValue _oRV){
		return _oRV.m_fValue;
	}
}
