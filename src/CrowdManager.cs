/*
 * Drives crowd audio during a match: looping excitement beds, one-shot reactions and mixer
 * snapshots picked from the game state. startMatch starts the beds and the random-reaction timer.
 * Each tick, update fires random reactions, sets the excitement volume from the ball's distance to
 * x = 0, and, on its own timer, picks an intensity snapshot from the score difference and the
 * elapsed match time. The play methods send each one-shot to its own mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class CrowdManager : SceneSingleton<CrowdManager> {
    //---------------------------------------------------------------------//
    // MEMBERS
    //---------------------------------------------------------------------//
    public AudioClip[] m_aoExcitementClips;
    public float m_fGameExcitement = 0.5f;

    public AudioMixerGroup[] m_aoExcitementGroups;
    public AudioMixerGroup m_oCheeringGroup;
    public AudioMixerGroup m_oFrustrationGroup;
    public AudioMixerGroup m_oGoalGroup;
    public AudioMixerGroup m_oRandomGroup;

    public AudioMixer m_oCrowdMixer;
    public AudioMixerSnapshot[] m_aoExcitementSnapshots;
    public AudioMixerSnapshot m_oExcitementRiseSnapshot;

    public float m_fSnapshotFadeInTime = 0.4f;
    public float m_fSnapshotWowLength = 2.0f;
    public float m_fSnapshotWowAddedIntensity = 0.4f;
    public float m_fSnapshotCheeringAddedIntensity = 0.4f;

    public SoundUnit m_oCheering;
    public SoundUnit m_oExcitement;

    public SoundUnit m_oFrustration;
    public SoundUnit m_oGoal;
    public SoundUnit m_oRandom;

    public RangedTimer m_oRandomTimer;

    [Header("general excitement")]
    public SmoothFloat m_oSmoothVolume;
    public Vector2 m_vExcitementVolumeRange;
    public Vector2 m_vDistanceExcitementVolumeRange;

    [Header("excitement intensity")]
    public float m_fIntensitySnapshotFadeInTime = 2f;
    public SimpleTimer m_oUpdateExcitementIntensity;
    public Vector2 m_vGoalsDifferenceRange;
    public Vector2 m_vGoalsExcitementIntensityRange;
    public Vector2 m_vTimeExcitementIntensityRange;

    //---------------------------------------------------------------------//
    // METHODS
    //---------------------------------------------------------------------//

    public void startMatch() {
        m_oRandomTimer.initialize();

        // Clip i goes to group i, so m_aoExcitementGroups needs at least as many entries as
        // m_aoExcitementClips.
        for (int i = 0; i < m_aoExcitementClips.Length; ++i)
            AudioManager.Instance.playAudioClip(m_aoExcitementClips[i], 1f, true, 1f, m_aoExcitementGroups[i]);

        // Applies the starting snapshot from m_fGameExcitement at once.
        playExcitement(m_fGameExcitement);
    }

    public void playExcitement(float _fIntensity) {
        _fIntensity = Mathf.Clamp01(_fIntensity);
        var segSize = (1f / m_aoExcitementSnapshots.Length);
        // Splits [0,1] into equal bands, one per snapshot. With 4 snapshots, 0.6 / 0.25 = 2.4
        // gives index 2, and 1.0 gives 4, which the check below pulls back to 3.
        int snapshotIndex = (int)(_fIntensity / segSize);
        
        // Hack because the rounding can return Length (if intensity == 1)
        if (snapshotIndex >= m_aoExcitementSnapshots.Length)
            snapshotIndex = m_aoExcitementSnapshots.Length - 1;
        
        m_aoExcitementSnapshots[snapshotIndex].TransitionTo(m_fSnapshotFadeInTime);
    }

    public void playCheering() {
        m_oCheering.play().outputAudioMixerGroup = m_oCheeringGroup;
    }

    public void playRandom() {
        m_oRandom.play().outputAudioMixerGroup = m_oRandomGroup;
    }

    public void playGoal() {
        m_oGoal.play().outputAudioMixerGroup = m_oGoalGroup;
    }

    public void playFrustration() {
        m_oFrustration.play().outputAudioMixerGroup = m_oFrustrationGroup;
    }

    public void update() {
        // A random one-shot fires whenever the ranged timer reports that it has elapsed.
        if (m_oRandomTimer.update())
            playRandom();

        var fBallXDistanceFromCenter = Mathf.Abs(GameUtils.ball.m_vPosXZ.x);
        var fExcitementVolume = UnityUtils.applyPercentage01Progress(m_vDistanceExcitementVolumeRange.x, m_vDistanceExcitementVolumeRange.y, fBallXDistanceFromCenter, m_vExcitementVolumeRange.x, m_vExcitementVolumeRange.y);
        // Turns the linear volume into decibels for the mixer: 1 gives 0 dB and 0.5 gives about -6
        // dB.
        fExcitementVolume = Mathf.Log10(fExcitementVolume) * 20.0f;
        m_oSmoothVolume.update(fExcitementVolume);
        // "ExcitementVol" must match a parameter exposed on m_oCrowdMixer; the smoothed value is
        // what gets sent, not the raw one.
        m_oCrowdMixer.SetFloat("ExcitementVol", m_oSmoothVolume);

        if (m_oUpdateExcitementIntensity.updateTimer()) {
            var iGoalsDifference = Mathf.Abs(
                StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[0].m_iScore
                - StateMachineSingleton<GameplayManager>.Instance.m_aoTeams[1].m_iScore
            );

            var fGoalsExcitementIntensity = UnityUtils.applyPercentage01Progress(m_vGoalsDifferenceRange.x, m_vGoalsDifferenceRange.y, iGoalsDifference, m_vGoalsExcitementIntensityRange.x, m_vGoalsExcitementIntensityRange.y);
            var fElapsedMatchTime = StateMachineSingleton<GameplayManager>.Instance.m_oMatchState.getElapsedMatchTimeRelative();
            var fTimeExcitementIntensity = UnityUtils.range(m_vTimeExcitementIntensityRange, fElapsedMatchTime);

            var fExcitementPercentageChange = fGoalsExcitementIntensity + fTimeExcitementIntensity;
            // The sum of both terms is read as a percentage split into equal bands. With 5
            // snapshots each band is 20, so 45 picks index 2; the clamp keeps negative sums on the
            // first snapshot and sums over 100 on the last.
            var fSegSize = (100.0f / m_aoExcitementSnapshots.Length);
            var iSnapshotIndex = Mathf.FloorToInt(fExcitementPercentageChange / fSegSize);
            
            iSnapshotIndex = Mathf.Clamp(iSnapshotIndex, 0, m_aoExcitementSnapshots.Length - 1);
            m_aoExcitementSnapshots[iSnapshotIndex].TransitionTo(m_fIntensitySnapshotFadeInTime);
        }
    }
}
