using System;
using System.Collections.Generic;
using UnityEngine;

public static class ProbabilityThingHelper{
	/// <summary>
	/// Expects m_fProbability to be normalised first; a positive offset shifts the roll toward
	/// later entries.
	/// </summary>
	public static T getRandom<T>(this List<T> _ao, float _fValueOffset = 0.0f, string _sSeed = null)
		where T:ProbabilityThing
	{
		//Get the probability value
		float fValue = UnityUtils.isNullOrEmpty(_sSeed) ? UnityEngine.Random.value : RandomUtils.getFloat(_sSeed);
		fValue += _fValueOffset;
		fValue = Mathf.Clamp01(fValue);

		//Accumulate by probabilities and check with this value
		int iSize = _ao.Count;

		//Compare the value to the accumulated
		float fCurrentAccum = 0;
		for(int i=0; i<iSize; ++i)
		{
			fCurrentAccum += _ao[i].m_fProbability;
			// Example: probabilities 0.2, 0.5, 0.3 and a roll of 0.6 pick the second entry, since
			// 0.2 < 0.6 <= 0.7.
			if(fValue <= fCurrentAccum)
				return _ao[i];
		}
		// Reached on an empty list or when the probabilities sum below the roll.
		return default(T);
	}

	public static void interpolateWeights<T>(List<T> _aoTarget, float _fPercentage1, List<T> _ao1, List<T> _ao2)
		where T:ProbabilityThing
	{
		float fPercentage2 = 1 - _fPercentage1;
		for(int i=0; i<_aoTarget.Count; ++i)
			_aoTarget[i].m_fWeight = _ao1[i].m_fWeight * _fPercentage1 + _ao2[i].m_fWeight * fPercentage2;

		//Normalize
		_aoTarget.normalizeProbabilities();
	}

	public static void normalizeProbabilities<T>(this List<T> _ao)
		where T:ProbabilityThing
	{
		//Getting the Sum of weights
		float fWeightSum = 0;
		if(_ao.Count == 1)
			_ao[0].m_fWeight = 1.0f;
		
		for(int i=0; i<_ao.Count; ++i){
			fWeightSum += _ao[i].m_fWeight;
		}
		//NOTE: Prevents floating-point errors that produce NaN value
		if(fWeightSum == 0.0f)
			return;

		//Normalizing the probabilities
		for(int i=0; i<_ao.Count; ++i){
			_ao[i].m_fProbability = _ao[i].m_fWeight / fWeightSum;
		}
	}
}
