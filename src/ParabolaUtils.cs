/*
 * Closed-form ball flight under gravity, a constant effect force and linear drag with coefficient
 * _fFrictionMass. updateTime gives the position at time t. getInitialVelocity inverts it to find a
 * launch velocity that reaches a target at a given time. getInitialVelocityAtSpeed searches over
 * flight times for a velocity close to a requested speed.
 */
using UnityEngine;

public static class ParabolaUtils {
	public static void getTrajectory(ref Vector3[] _aoPoints, float _fPeriod, Vector3 _vOrigin, Vector3 _vInitialVelocity, float _fGravity, Vector3 _vEffectForce,  float _fMass, float _fFriction, float _fFrictionMass) {
		// Index 0 is the origin, and index i is the position at i * _fPeriod.
		_aoPoints[0] = _vOrigin;

		float fTime = 0f;
		for(int i=0; i<_aoPoints.Length-1; ++i) {
			fTime += _fPeriod;
			_aoPoints[i + 1] = updateTime(_vOrigin, _vInitialVelocity, fTime, _fGravity, _vEffectForce, _fFrictionMass);
		}
	}
	
	public static void plotTrajectory(Vector3[] _avPoints, Color _oColor, float _fTime) {
		for(int i=1; i<_avPoints.Length; ++i) {
			Debug.DrawLine(_avPoints[i-1], _avPoints[i], _oColor, _fTime);
		}
	}

    public static Vector3 getInitialVelocity(
        Vector3 _vOrigin, Vector3 _vTarget, float fTime, 
        float _fGravity, Vector3 _vEffectForce, float _fFrictionMass) {
        Vector3 _a = Vector3.zero;
        _a.y += _fGravity;
        _a += _vEffectForce * _fFrictionMass;
        // e^(-kt) - 1 is negative for k and t above 0. At t = 0 it is 0, and the division below
        // has no result.
        float ta = Mathf.Exp(-_fFrictionMass * fTime) - 1;
        Vector3 _vm = _a * (ta / _fFrictionMass + fTime) / _fFrictionMass;
        float tm = ta / _fFrictionMass;
        // Solves updateTime's position formula for the initial velocity.
        return (_vm + _vOrigin - _vTarget) / tm;
    }

    public static Vector3 getInitialVelocityAtSpeed(
        Vector3 _vOrigin, Vector3 _vTarget, float _fSpeed, 
        float _fGravity, Vector3 _vEffectForce, float _fFrictionMass, int _iMaxTries = 20) {

        float fFrameTime = Time.fixedDeltaTime;
        float fTime = fFrameTime;
        Vector3 vVelocity = Vector3.zero;
        float fLastSpeed = float.PositiveInfinity;
        float fTimeBase = 0f;


        // The first try flies one fixed step and the second two; after that, each time comes from
        // applyPercentageProgress on the last two speed/time pairs. The search ends early once it
        // is within 0.3 of the requested speed.
        for (int i = 0; i < _iMaxTries; ++i) {
            vVelocity = getInitialVelocity(_vOrigin, _vTarget, fTime, _fGravity, _vEffectForce, _fFrictionMass);

            float fSpeed = vVelocity.magnitude;
            float fSpeedDiff = Mathf.Abs(fSpeed - _fSpeed);
            if (fSpeedDiff < 0.3f) {
                return vVelocity;
            }

            if (i > 0) {

                // Stops once speed rises with a longer time or falls below the target, and then
                // uses the velocity at the previous time.
                if (fLastSpeed < fSpeed || fLastSpeed > fSpeed && fSpeed < _fSpeed) {
                    vVelocity = getInitialVelocity(_vOrigin, _vTarget, fTimeBase, _fGravity, _vEffectForce, _fFrictionMass);
                    break;
                }

                var fNextTime = UnityUtils.applyPercentageProgress(fLastSpeed, fSpeed, _fSpeed, fTimeBase, fTime);
                fTimeBase = fTime;
                fTime = fNextTime;
            }
            else {
                fTimeBase = fTime;
                fTime += fFrameTime;
            }

            // Holds the last speed, not the difference; the tests above compare
            // against it as a speed.
            fLastSpeed = fSpeed;
        }

        return vVelocity;
    }

	public static Vector3 updateTime(Vector3 _vOrigin, Vector3 _vInitialVelocity, float _fTime, float _fGravity, Vector3 _vEffectForce, float _fFrictionMass) {
		Vector3 _a = Vector3.zero;
		_a.y += _fGravity;
		_a += _vEffectForce * _fFrictionMass;

		float t0 = Mathf.Exp(-_fFrictionMass * _fTime) - 1;
		// With a = gravity on y + effect * k, the position is p(t) = o + a t/k - (v0 -
		// a/k)(e^(-kt) - 1)/k.
		return _vOrigin + _a * _fTime / _fFrictionMass - ((_vInitialVelocity - _a / _fFrictionMass) * t0) / _fFrictionMass;
	}
}
