using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// A sound asset: one of its clips, picked at random, played at its volume and a pitch in its range
/// through the AudioManager.
/// </summary>
public class SoundUnit : ScriptableObject
{
    public AudioClip[] m_aoClips;
    public float m_fVolume = 1.0f;
    public Vector2 m_vPitchRange = Vector2.one;
    public AudioMixerGroup m_oMixerGroup;

    //====================================================================================================================
    public AudioSource play()
    {
        return play(1.0f, false);
    }
    //====================================================================================================================
    public AudioSource play(float _fVolume, bool _bLoop)
    {
        return SceneSingleton<AudioManager>.Instance.playSoundUnit(this, _fVolume, _bLoop);
    }
}
