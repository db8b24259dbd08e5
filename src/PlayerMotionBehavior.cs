/*
 * Gives motion behaviors the player and motion components found among their parents.
 */
using UnityEngine;

public class PlayerMotionBehavior : Behavior
{
    protected PlayerEntity m_oPlayer;
    protected PlayerMotion m_oPlayerMotion;

    public override void initialize()
    {
        base.initialize();

        // The lookups run during initialize, so subclasses can use these references only after it
        // has run.
        m_oPlayerMotion = GetComponentInParent<PlayerMotion>();
        m_oPlayer = GetComponentInParent<PlayerEntity>();
    }
}
