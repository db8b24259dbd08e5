using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stores a recording of the last touches of the ball.
/// </summary>
public class BallRecording {
	//------------------------------------------------------------------//
	// MEMBERS															//
	//------------------------------------------------------------------//
	// Const.
	private const int POSITIONS_MAX = 64;
    /// <summary>
    /// Only every RESOLUTION-th recorded point is kept, so 64 entries cover up to 1920 ball points.
    /// </summary>
    private const int RESOLUTION = 30;


	// Public.
	public float m_fTime;
	public int m_iPositionsCount;
	public Pair<Vector3, float>[] m_aoPositions = new Pair<Vector3, float>[POSITIONS_MAX];

	//------------------------------------------------------------------//
	// PROPERTIES														//
	//------------------------------------------------------------------//
	public bool m_bIsEmpty {
		// Nothing is recorded when the ball has no points inside the field or set() has not been
		// called yet.
		get { return m_iPositionsCount < 1; }
	}

	public Vector3 m_vStart {
		// Returns zero rather than throwing when empty, so callers must check m_bIsEmpty to tell
		// "no data" from the origin.
		get { return m_bIsEmpty ? Vector3.zero : m_aoPositions[0].First; }
	}

	public Vector3 m_vEnd {
		get { return m_bIsEmpty ? Vector3.zero : m_aoPositions[m_iPositionsCount-1].First; }
	}

	//------------------------------------------------------------------//
	// METHODS															//
	//------------------------------------------------------------------//
	/// <summary>
	/// Get the last positions and store them.
	/// </summary>
	/// <param name="oBall">Ball from which to retrieve the last known positions.</param>
	public void set(BallEntity oBall, float fTimeStep = 0f) {
		// Reset!
		m_fTime = 0;
		m_iPositionsCount = 0;

		// No positions to read?
		if(oBall.m_iLastPointInsideField == 0) {
			return;
		}

		// Use frame time if timeStep is not specified.
		fTimeStep = (fTimeStep <= 0f ? Time.fixedDeltaTime : fTimeStep);

		// Setup initial.
		for(int i = 0; i < oBall.m_iLastPointInsideField && m_iPositionsCount < POSITIONS_MAX; i += RESOLUTION) {
			m_aoPositions[m_iPositionsCount].First = oBall.m_avPoints[i];
			// Timestamp of the sampled point: with RESOLUTION 30 and a 0.02 step, entry 2 sits at
			// 1.2 seconds.
			m_aoPositions[m_iPositionsCount].Second = (float)RESOLUTION * m_iPositionsCount * fTimeStep;
			m_iPositionsCount++;
		}

		// Setup the last one as well.
		if(m_iPositionsCount < POSITIONS_MAX && (oBall.m_iLastPointInsideField - 1) % RESOLUTION != 0) {
            // Appends the final in-field point so the recording ends where the ball left play, not
            // at the last multiple of RESOLUTION.
            m_aoPositions[m_iPositionsCount].First = oBall.m_avPoints[oBall.m_iLastPointInsideField - 1];
            // Uses the same spacing formula as the sampled entries, so this time is a multiple of
            // the sample interval rather than the exact time of that point.
            m_aoPositions[m_iPositionsCount].Second = (float)RESOLUTION * m_iPositionsCount * fTimeStep;
            m_iPositionsCount++;

        }
    }

	public override string ToString() {
		string str = string.Format("BallRecording: Time = {0}, Entries = {1}\n", m_fTime, m_iPositionsCount);
		for(int i = 0; i < m_iPositionsCount; ++i) {
			str += string.Format("{0} - {1} @ {2}\n", i, m_aoPositions[i].First, m_aoPositions[i].Second);
		}
		return str;
	}
}
