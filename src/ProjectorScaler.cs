/*
 * Scales a Projector's orthographic size and clip planes with the lossy scale of a reference
 * transform, in edit mode too. Initialize finds the Projector on first use and, if no reference is
 * set, takes the parent SuperAvatar's transform. Update reapplies the values only when the
 * reference's x or y scale changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProjectorScaler : MonoBehaviour
{
	[SerializeField]
	private float m_ortographicSize = 1.0f;
	[SerializeField]
	private float m_nearClipPlane = 0.1f;
	[SerializeField]
	private float m_farClipPlane = 0.7f;

	/// <summary>
	/// Starts at one, so Awake applies the base values unscaled until Update sees the real scale.
	/// </summary>
	private Vector2 m_lastScale = Vector2.one;

	public Transform m_scaleCheck;

	private Projector m_projector;
	private bool m_initialized;
	
	public float OrtographicSize
	{
		get { return m_ortographicSize; }
	}

	public void Awake()
	{
		ApplyScale();
	}

	private void Initialize()
	{	
		if (!m_initialized)
		{			
			m_initialized = true;
			m_projector = GetComponent<Projector>();
			if (this.m_scaleCheck == null)
			{
				m_scaleCheck = GetComponentInParent<SuperAvatar>().transform;
			}
		}
	}

	public void SetOrtographicSize(float value)
	{	
		m_ortographicSize = value;
		ApplyScale();
	}
	
	public void ApplyScale()
	{			
		if (!m_initialized)
		{
			Initialize();
		}

		// The smaller of the x and y scales is used: with scale (2, 3) and the defaults, size
		// becomes 2, near 0.2 and far 1.4.
		m_projector.orthographicSize = m_ortographicSize * Mathf.Min(m_lastScale.x, m_lastScale.y);
		m_projector.nearClipPlane = m_nearClipPlane * Mathf.Min(m_lastScale.x, m_lastScale.y);
		m_projector.farClipPlane = m_farClipPlane * Mathf.Min(m_lastScale.x, m_lastScale.y);
	}

	void Update()
	{
		if (!m_initialized)
		{			
			Initialize();
		}

		if (!UnityUtils.approximately(m_scaleCheck.lossyScale.x, m_lastScale.x)
		    || !UnityUtils.approximately(m_scaleCheck.lossyScale.y, m_lastScale.y))
		{						
			m_lastScale = m_scaleCheck.transform.lossyScale;
			ApplyScale();
		}				
	}
}
