using UnityEngine;

/// <summary>
/// Plays a sound chosen by the ball's intensity.
/// </summary>
public class PlayBallIntensitySound : BallEvent {
    //------------------------------------------------------------------//
    // MEMBERS
    //------------------------------------------------------------------//

    // Params.
    public SoundUnit[] m_aoSoundUnits;
    /// <summary>
    /// Must be sorted ascending; the first threshold at or above the intensity picks the sound with
    /// the same index.
    /// </summary>
    public float[] m_afIntensityThresholds;

    // Params.
    public float m_fVolume = 1f;

    //------------------------------------------------------------------//
    // METHODS
    //------------------------------------------------------------------//

    public override void play() {
        // Parent class first.
        base.play();

        // Get intensity to understand what sound to play
        float fIntensity = m_oBall.getIntensity();

        for (int i = 0; i < m_afIntensityThresholds.Length; ++i) {
            // Intensity above every threshold plays nothing.
            if (fIntensity <= m_afIntensityThresholds[i]) {
                // Validate.
                if (UnityUtils.hasIndex(m_aoSoundUnits, i) && m_aoSoundUnits[i] != null) {
                    // Play!
                    m_aoSoundUnits[i].play(m_fVolume, false);
                }
                // Returns even when that slot has no sound, so a quieter sound is never used as a
                // fallback.
                return;
            }
        }
    }
}
