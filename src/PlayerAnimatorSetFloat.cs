using UnityEngine;

/// Reels event to set a float parameter in a character's animator
public class PlayerAnimatorSetFloat : PlayerEvent
{
    public string m_sName;
    public float m_fValue;

    // Private
    int m_iID;

    public override void initialize()
    {
        base.initialize();
        // Hashed in initialize, so m_sName changed after that has no effect.
        m_iID = Animator.StringToHash(m_sName);
    }

    public override void play()
    {
        base.play();
        m_oPlayer.m_oAnimator.SetFloat(m_iID, m_fValue);
    }
}
