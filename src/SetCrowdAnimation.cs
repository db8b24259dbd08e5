/*
 * On play, switches the crowd to the chosen animation after the set delay.
 */
using UnityEngine;

public class SetCrowdAnimation : TimedEvent
{
    public UVCrowds.eAnimation m_iAnimation;

    public float m_fDelayTime;

    public override void play()
    {
        base.play();
        UVCrowds.SetAnimation(m_iAnimation, m_fDelayTime);
    }
}
