using UnityEngine.Events;

/// <summary>
/// A timed event that calls the methods wired to m_oEvent in the scene (the match flow's calls into GameplayManager).
/// </summary>
public class InvokeEvent : TimedEvent
{
    public UnityEvent m_oEvent = new UnityEvent();

    public override void play()
    {
        base.play();

        m_oEvent.Invoke();
    }
}
