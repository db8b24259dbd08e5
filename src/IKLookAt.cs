using UnityEngine;

/// <summary>
/// Head look-at on the animator's object: turns the look direction toward the target, within the
/// neck's reach from the body's forward. A null target looks straight ahead.
/// </summary>
public class IKLookAt : MonoBehaviour
{
    public float m_fMaxAngle = 80.0f;
    public float m_fTurnSpeed = 8.0f;
    public float m_fEyeHeight = 1.7f;

    [System.NonSerialized] public Transform m_oTarget;
    [System.NonSerialized] public Vector3 m_vLookDirection = Vector3.forward;

    //====================================================================================================================
    public void LookAt(Transform _oTarget)
    {
        m_oTarget = _oTarget;
    }
    //====================================================================================================================
    void LateUpdate()
    {
        Vector3 vWanted = transform.forward;
        if (m_oTarget != null)
        {
            Vector3 vToTarget = m_oTarget.position - (transform.position + Vector3.up * m_fEyeHeight);
            if (!vToTarget.isZero() && Vector3.Dot(transform.forward, vToTarget.normalized) >= Mathf.Cos(m_fMaxAngle * Mathf.Deg2Rad))
                vWanted = vToTarget.normalized;
        }
        m_vLookDirection = Vector3.Slerp(m_vLookDirection, vWanted, Mathf.Clamp01(m_fTurnSpeed * Time.deltaTime));
    }
}
