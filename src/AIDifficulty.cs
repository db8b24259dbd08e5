using System;
using UnityEngine;

/// <summary>
/// The CPU tuning of one player: reaction delays (seconds, a random value in each range) and how
/// far behind the offside line he waits, redrawn when possession changes.
/// </summary>
[Serializable]
public class AIDifficulty
{
    public Vector2 m_vReceiveReaction = new Vector2(0.1f, 0.3f);
    public Vector2 m_vCoverReaction = new Vector2(0.2f, 0.5f);
    public Vector2 m_vTackleReaction = new Vector2(0.2f, 0.6f);
    public RangedValue m_oOffsideOffsetAlert = new RangedValue();
    // Seconds until the next tackle attempt is allowed.
    [NonSerialized] public float m_fTackleTimer;

    //====================================================================================================================
    public void update()
    {
        if (m_fTackleTimer > 0.0f)
            m_fTackleTimer -= Time.deltaTime;
    }
    //====================================================================================================================
    public bool canTackle()
    {
        if (m_fTackleTimer > 0.0f)
            return false;
        m_fTackleTimer = m_vTackleReaction.range();
        return true;
    }
}
