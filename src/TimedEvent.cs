using UnityEngine;

/// <summary>
/// A one-shot action of a State: played once per activation of the state, when the state's timer
/// reaches m_fTime. HOCUtils.playEvents plays events directly, at once.
/// </summary>
public class TimedEvent : Behavior
{
    // variables

    // Seconds after the state's activation; 0 plays it on activation.
    public float m_fTime = 0.0f;

    [System.NonSerialized] public bool m_bPlayed = false;

    // methods

    public override void activate()
    {
        base.activate();

        m_bPlayed = false;
    }

    public virtual void play()
    {
        initializeOnce();

        if (m_oState != null && m_oState.m_bDebugState)
            Debug.Log("Event played: " + name + " (" + GetType().Name + ")");
    }
}
