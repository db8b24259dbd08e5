/*
 * Keeps this object at the distance from its parent that it had in Awake, so only its direction
 * can change.
 */
using UnityEngine;

public class DistanceKeeper : MonoBehaviour
{
    private float m_distance;

    public void Awake()
    {
        m_distance = (transform.position - transform.parent.position).magnitude;
    }

    void Update()
    {
        // Each frame the current offset keeps its direction and is rescaled to the stored length.
        transform.position = transform.parent.position + ((transform.position - transform.parent.position).normalized * m_distance);
    }
}
