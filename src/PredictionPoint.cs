/*
 * One condition to detect along a predicted ball path, tested by check on each pair of consecutive
 * positions. The first flag that is set picks the test: outside the field, inside the left or
 * right goal, passing down through m_fHeight, or horizontal speed below m_fSpeed. If none applies,
 * check returns false.
 */
using UnityEngine;
using System;


[Serializable]
public class PredictionPoint {
    //------------------------------------------------------------------//
    // MEMBERS
    //------------------------------------------------------------------//
    [HideInInspector]
	public bool m_bFound;
    public float m_fHeight;
	public float m_fSpeed;
	[HideInInspector]
    public float m_fTime;
	[HideInInspector]
    public Vector3 m_vPosition;
    public bool m_bGetHighestIfNotFound;

    public bool m_bBallOutsideField;
    public bool m_bBallInGoalLeft;
    public bool m_bBallInGoalRight;
    public bool m_bExpandedGoal = true;

    private Bounds m_sBounds;
    /// <summary>
    /// Goal bounds are read once and then cached. reset clears only m_bFound, so the cache stays.
    /// </summary>
    private bool m_bBoundsGot;

    //------------------------------------------------------------------//
    // METHODS
    //------------------------------------------------------------------//
    /// <summary>
    /// Reset.
    /// </summary>
    public void reset() {
		m_bFound = false;
	}
	
	public bool check(Vector3 _vLast, Vector3 _vCurrent, Vector3 _vVelocity) {
        if (m_bBallOutsideField)
        {
            // The field rect is grown by the ball radius, so the ball counts as out only when its
            // centre is more than a radius past the line.
            return !UnityUtils.expand(SceneSingleton<FieldManager>.Instance.m_rField, GameUtils.ball.m_fRadius).Contains(UnityUtils.toVector2xz(_vCurrent));
        }
        else if (m_bBallInGoalLeft)
        {
            if (!m_bBoundsGot)
            {
                m_sBounds = SceneSingleton<FieldManager>.Instance.getGoalBounds(true);
                if (m_bExpandedGoal)
                    m_sBounds = UnityUtils.expand(m_sBounds, 1.5f);
                m_bBoundsGot = true;
            }

            return m_sBounds.Contains(_vCurrent);
        }
        else if (m_bBallInGoalRight)
        {
            if (!m_bBoundsGot)
            {
                m_sBounds = SceneSingleton<FieldManager>.Instance.getGoalBounds(false);
                if (m_bExpandedGoal)
                    m_sBounds = UnityUtils.expand(m_sBounds, 1.5f);
                m_bBoundsGot = true;
            }

            return m_sBounds.Contains(_vCurrent);
        }
        else if (!UnityUtils.approximately(m_fHeight, 0f)) {
            // With m_bGetHighestIfNotFound, the first falling step counts, which is the top of the
            // arc.
            if (m_bGetHighestIfNotFound && _vVelocity.y < 0)
                return true;
            return _vLast.y > m_fHeight && _vCurrent.y < m_fHeight;
        }
        else if (!UnityUtils.approximately(m_fSpeed, 0f)) {
            // Horizontal distance moved in one fixed step, times the inverse step, gives the speed
            // in units per second.
            if ((UnityUtils.toVector2xz(_vLast) - UnityUtils.toVector2xz(_vCurrent)).magnitude * UnityUtils.m_fFixedDeltaTimeInverse < m_fSpeed) {
                return true;
            }
        }

        return false;
	}
}
