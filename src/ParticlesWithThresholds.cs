using System;
using UnityEngine;

/// <summary>
/// Particle systems by intensity: the first threshold at or above the intensity picks the item with
/// the same index; above every threshold, the last item.
/// </summary>
[Serializable]
public class ParticlesWithThresholds
{
    public ParticleSystem[] m_aoItems;
    public float[] m_afThresholds;

    public ParticleSystem getItem(float _fIntensity)
    {
        if (UnityUtils.isNullOrEmpty(m_aoItems))
            return null;

        for (int i = 0; i < m_afThresholds.Length && i < m_aoItems.Length; i++)
        {
            if (_fIntensity <= m_afThresholds[i])
                return m_aoItems[i];
        }
        return m_aoItems[m_aoItems.Length - 1];
    }
}
