using UnityEngine;

/// <summary>
/// Destroys a spawned particles object once its life time has passed. Counts from initialize().
/// </summary>
public class ParticlesTimer : MonoBehaviour
{
    public float m_fLifeTime = 2.0f;

    float m_fTimer = 0.0f;

    public void initialize()
    {
        m_fTimer = 0.0f;
    }

    void Update()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer >= m_fLifeTime)
        {
            enabled = false;
            Destroy(gameObject);
        }
    }
}
