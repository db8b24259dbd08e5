/*
 * Plays a named state on the event's player animator, blending over m_fBlendingTime seconds when
 * it is above zero and switching at once otherwise.
 */
using UnityEngine;

/// Event to make a character play a certain animation
public class PlayerAnimatorPlay : PlayerEvent
{
    public string m_sStateName;
    public float m_fBlendingTime;

    public override void play()
    {
        base.play();
        if (m_fBlendingTime > 0)
        {
            m_oPlayer.m_oAnimator.CrossFadeInFixedTime(m_sStateName, m_fBlendingTime);
        }
        else
        {
            m_oPlayer.m_oAnimator.Play(m_sStateName);
        }
    }

    public void SetStateName(string _sName)
    {
        m_sStateName = _sName;
    }
}
