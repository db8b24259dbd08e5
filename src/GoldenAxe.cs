/*
 * Moves and turns its transform, in local space, from where it is to a target over a set time. The
 * component stays disabled until Animate stores the start pose, target and start time and then
 * enables it. Update interpolates by the elapsed fraction and disables itself on arrival.
 */
using UnityEngine;

public class GoldenAxe : MonoBehaviour
{
	private Vector3 m_vWantedPosition;
	private Quaternion m_qWantedRotation;
	private float m_fDuration;

	private Vector3 m_vInitialPosition;
	private Quaternion m_qInitialRotation;
	private float m_fStartTime;

    
    
    private void Awake()
    {
        enabled = false;
    }
    
	public void Animate(Vector3 _vPosition, Quaternion _qRotation, float _fDuration)
	{
		m_vWantedPosition = _vPosition;
		m_qWantedRotation = _qRotation;
		m_fDuration = _fDuration;

		m_vInitialPosition = transform.localPosition;
		m_qInitialRotation = transform.localRotation;
		m_fStartTime = Time.time;
		enabled = true;
	}
	
	void Update()
	{
		float fProgress = GetProgress();

		// At progress 0.5 the object sits halfway between the start and the target.
		transform.localPosition = Vector3.Lerp(m_vInitialPosition, m_vWantedPosition, fProgress);
		transform.localRotation = Quaternion.Lerp(m_qInitialRotation, m_qWantedRotation, fProgress);

		if (fProgress >= 1.0f)
		{
			enabled = false;
		}
	}

	public float GetProgress()
	{
		// Capped at 1 so the last frame lands exactly on the target; a duration of 0 is done at once.
		return m_fDuration > 0.0f ? Mathf.Min(1.0f, (Time.time - m_fStartTime) / m_fDuration) : 1.0f;
	}
}
