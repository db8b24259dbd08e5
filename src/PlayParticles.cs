using UnityEngine;

/// <summary>
/// Plays a particle system when the event plays.
/// </summary>
public class PlayParticles : TimedEvent
{
    public ParticleSystem m_oParticles;

    public override void play()
    {
        base.play();
        if (m_oParticles != null)
        {
            m_oParticles.Stop();
            m_oParticles.Play();
        }
    }
}
