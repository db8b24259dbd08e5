/*
 * Aims this transform with clamped, smoothed angles like a look-at driven by a target transform,
 * but the target is the BallEntity found during Awake, so one must exist then. Offsets are
 * measured from vectors derived from the starting forward. They are clamped in degrees to
 * m_vXRange and m_vYRange and eased with SmoothDampAngle. They are then added back to the starting
 * angles to build the facing direction.
 */
using UnityEngine;

public class SuperLookAtBall:MonoBehaviour
{
    Transform m_oT;
    Vector2 m_vInitialVectorXZ;
    Vector2 m_vInitialVectorXY;
	float m_fInitialYAngle;
	float m_fInitialXAngle;
	float m_fAngleX;
	float m_fAngleY;
	float m_fAngleXVelocity;
	float m_fAngleYVelocity;
	public float m_fSmoothTime;
	public Vector2 m_vXRange;
	public Vector2 m_vYRange;

    void Awake(){
        // Only the BallEntity found here is tracked; a ball created later is not picked up.
        m_oT = FindObjectOfType<BallEntity>().transform;

        //Storing the initial angle vectors
        m_vInitialVectorXY = UnityUtils.toVector2zy(UnityUtils.transformPoint(transform.forward, Vector3.zero, UnityUtils.toYAt(transform.forward, 0).normalized, Vector3.up, Vector3.zero, Vector3.forward, Vector3.up));
        m_fInitialYAngle = UnityUtils.signedAngle(Vector2.right, m_vInitialVectorXY);
        m_vInitialVectorXZ = UnityUtils.toVector2xz(transform.forward);
        m_fInitialXAngle = UnityUtils.signedAngle(Vector2.up, m_vInitialVectorXZ);
    }
    
    // Update is called once per frame
    void Update ()
    {
        //Getting the xy angle
        Vector3 vPointToObject = (m_oT.position - transform.position).normalized;
        Vector2 vObjectXY = UnityUtils.toVector2zy(UnityUtils.transformPoint(vPointToObject, Vector3.zero, UnityUtils.toYAt(transform.forward, 0).normalized, Vector3.up, Vector3.zero, Vector3.forward, Vector3.up));
        float fY = UnityUtils.signedAngle(m_vInitialVectorXY, vObjectXY);
        fY = Mathf.Clamp(fY, m_vYRange.x, m_vYRange.y);

        //Getting the xz angle
        Vector2 vObjectXZ = UnityUtils.toVector2xz(vPointToObject).normalized;
        float fX = UnityUtils.signedAngle(m_vInitialVectorXZ, vObjectXZ);
        // With m_vXRange (-45, 45), a target 60 degrees to one side is held at 45 from the start
        // heading.
        fX = Mathf.Clamp(fX, m_vXRange.x, m_vXRange.y);

        //Smoothing
        m_fAngleX = Mathf.SmoothDampAngle(m_fAngleX, fX, ref m_fAngleXVelocity, m_fSmoothTime);
        m_fAngleY = Mathf.SmoothDampAngle(m_fAngleY, fY, ref m_fAngleYVelocity, m_fSmoothTime);

        //Rotating the transform
		Vector3 vDirection = UnityUtils.rotateAroundAxis(Vector3.forward, Vector3.right, (m_fInitialYAngle + m_fAngleY) * Mathf.Deg2Rad);
        vDirection = UnityUtils.rotateAroundAxis(vDirection, Vector3.up, (m_fInitialXAngle + m_fAngleX) * Mathf.Deg2Rad);
        transform.LookAt(transform.position + vDirection, Vector3.up);
    }
}
