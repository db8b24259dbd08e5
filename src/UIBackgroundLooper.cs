/*
 * Scrolls a RectTransform's lower-left offset away from its starting value along a direction at a
 * steady speed. It jumps back after a set distance, so a repeating background appears to scroll
 * without end.
 */
using UnityEngine;

public class UIBackgroundLooper : MonoBehaviour
{
    public Vector2 m_vDirection = Vector2.up;
    public float m_fSpeed = 1.0f;
    public float m_fMaxDistance = 10f;   

    private Vector2 m_vOriginalPosition;
    private RectTransform m_oRT;
    private float m_fDistance = 0f;

    // Use this for initialization
    void Awake()
    {
        m_oRT = gameObject.GetComponent<RectTransform>();
        m_vOriginalPosition = m_oRT.offsetMin;
    }

    // Update is called once per frame
    void Update()
    {
        m_fDistance += m_fSpeed * Time.deltaTime;

        if (m_fDistance > m_fMaxDistance)
        {
            // Subtracting keeps the overshoot, so with a maximum of 10 a distance of 10.3 becomes
            // 0.3; only one wrap happens per frame.
            m_fDistance -= m_fMaxDistance;
        }

        Vector2 vPosition = m_vOriginalPosition + m_vDirection * m_fDistance;

        m_oRT.offsetMin = vPosition;
    }
}
