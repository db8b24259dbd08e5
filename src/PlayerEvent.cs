using UnityEngine;

/// <summary>
/// A timed event that acts on the player it belongs to.
/// </summary>
public class PlayerEvent : TimedEvent
{
    protected PlayerEntity m_oPlayer;

    public override void initialize()
    {
        base.initialize();
        m_oPlayer = GetComponentInParent<PlayerEntity>();
    }
}
