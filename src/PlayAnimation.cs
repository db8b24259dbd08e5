/*
 * A timed event that starts an animator state by hash on one layer, cross-fading when a blend time
 * is set.
 */
using UnityEngine;

public class PlayAnimation : TimedEvent
{
    public string m_sName;
    public Animator m_oAnimator;
    public int m_iLayer;    
    public float m_fNormalizedTime; //  where playback should start (0 beginning, 1 end)
    public float m_fBlendingTime; // transition time. 0 no transition

    int m_iID;

    public override void initialize()
    {
        base.initialize();
        // initialize must run before play, or play uses hash 0.
        m_iID = Animator.StringToHash(m_sName);
    }

    public override void play()
    {
        base.play();
        if (m_fBlendingTime > 0)
        {
            // CrossFade takes the blend as a fraction of the state's length.
            m_oAnimator.CrossFade(m_iID, m_fBlendingTime, m_iLayer, m_fNormalizedTime);
        }
        else
        {
            m_oAnimator.Play(m_iID, m_iLayer, m_fNormalizedTime);
        }
    }
}
