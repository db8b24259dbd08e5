using UnityEngine;

/// <summary>
/// Override the PlayParticles in order to emit the right particles based on the ball's intensity
/// </summary>
public class PlayBallParticles : PlayParticles {
    //------------------------------------------------------------------//
    // MEMBERS														//
    //------------------------------------------------------------------//
    public ParticlesWithThresholds m_aoParticles;

    // Params.
    public float m_fVolume = 1f;

    public override void play() {

        float fIntensity = GameUtils.ball.getIntensity();
        // Picks the particle set before the base class plays, since base.play() emits whatever
        // m_oParticles holds.
        m_oParticles = m_aoParticles.getItem(fIntensity);

        base.play();
    }
}
