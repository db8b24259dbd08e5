/*
 * Replaces Unity's global shadow distance with this object's value on Awake, and puts the earlier
 * value back on destroy.
 */
using UnityEngine;

public class SceneQualitySettings : MonoBehaviour 
{

    public float m_fShadowDistance;

    private float m_fOriginalShadowDistance;

	void Awake() 
    {
        // Saved before overwriting so that OnDestroy can restore it.
        m_fOriginalShadowDistance = QualitySettings.shadowDistance;
        QualitySettings.shadowDistance = m_fShadowDistance;
    }

    void OnDestroy()
    {
        QualitySettings.shadowDistance = m_fOriginalShadowDistance;
    }
}
