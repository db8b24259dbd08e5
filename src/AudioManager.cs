/*
 * Plays clips on a growing pool of AudioSource children of this object. A sound unit picks one of
 * its clips and a pitch at random and scales the volume, then hands them to playAudioClip.
 * playAudioClip reuses the first idle source or creates one. Name lookups scan the inspector lists
 * and log a warning on no match. Mixer volumes go through exposed parameters in decibels.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

/// <summary>
/// Plays sound units and clips, by reference or by name from the lists set on it, on a pool of
/// AudioSources under its object. Each call answers the source that plays.
/// </summary>
public class AudioManager : SceneSingleton<AudioManager>
{
    public SoundUnit[] m_aoSoundUnits = new SoundUnit[0];
    public AudioClip[] m_aoAudioClips = new AudioClip[0];

    public AudioMixer m_oMixer;
    public string m_sMusicVolumeParameter = "MusicVolume";
    public string m_sSoundVolumeParameter = "SoundVolume";

    List<AudioSource> m_aoSources = new List<AudioSource>();

    //====================================================================================================================
    public AudioSource playSoundUnitByName(string _sName, float _fVolume, bool _bLoop)
    {
        for (int i = 0; i < m_aoSoundUnits.Length; i++)
        {
            // The first match wins, so of two units with the same name only the earlier one is
            // reachable by name.
            if (m_aoSoundUnits[i] != null && m_aoSoundUnits[i].name == _sName)
                return playSoundUnit(m_aoSoundUnits[i], _fVolume, _bLoop);
        }

        Debug.LogWarning("AudioManager: no sound unit " + _sName);
        return null;
    }
    //====================================================================================================================
    public AudioSource playSoundUnit(SoundUnit _oSoundUnit)
    {
        return playSoundUnit(_oSoundUnit, 1.0f, false);
    }
    //====================================================================================================================
    public AudioSource playSoundUnit(SoundUnit _oSoundUnit, float _fVolume, bool _bLoop)
    {
        // Null units and units without clips play nothing and answer null.
        if (_oSoundUnit == null || UnityUtils.isNullOrEmpty(_oSoundUnit.m_aoClips))
            return null;

        // Integer Random.Range excludes the upper bound, so every index from 0 to Length-1 can be
        // picked.
        AudioClip oClip = _oSoundUnit.m_aoClips[Random.Range(0, _oSoundUnit.m_aoClips.Length)];
        // Float Random.Range includes both ends; a range with equal ends gives a fixed pitch.
        float fPitch = Random.Range(_oSoundUnit.m_vPitchRange.x, _oSoundUnit.m_vPitchRange.y);
        // The unit's volume is multiplied by the caller's: 0.8 × 0.5 plays at 0.4.
        return playAudioClip(oClip, _oSoundUnit.m_fVolume * _fVolume, _bLoop, fPitch, _oSoundUnit.m_oMixerGroup);
    }
    //====================================================================================================================
    public AudioSource playAudioClipByName(string _sName)
    {
        for (int i = 0; i < m_aoAudioClips.Length; i++)
        {
            if (m_aoAudioClips[i] != null && m_aoAudioClips[i].name == _sName)
                return playAudioClip(m_aoAudioClips[i], 1.0f, false, 1.0f, null);
        }

        Debug.LogWarning("AudioManager: no audio clip " + _sName);
        return null;
    }
    //====================================================================================================================
    public AudioSource playAudioClip(AudioClip _oClip, float _fVolume, bool _bLoop, float _fPitch, AudioMixerGroup _oGroup)
    {
        if (_oClip == null)
            return null;

        // The returned source goes back to the pool once it stops, so a later call may reuse it
        // for another clip.
        AudioSource oSource = getFreeSource();
        oSource.clip = _oClip;
        oSource.volume = _fVolume;
        oSource.loop = _bLoop;
        oSource.pitch = _fPitch;
        oSource.outputAudioMixerGroup = _oGroup;
        oSource.Play();
        return oSource;
    }
    //====================================================================================================================
    // Volumes are linear 0..1; the mixer takes decibels.
    public void setVolume(string _sParameter, float _fVolume)
    {
        if (m_oMixer != null)
            m_oMixer.SetFloat(_sParameter, _fVolume > 0.0001f ? 20.0f * Mathf.Log10(_fVolume) : -80.0f);
    }
    //====================================================================================================================
    AudioSource getFreeSource()
    {
        for (int i = 0; i < m_aoSources.Count; i++)
        {
            // Looping sources keep isPlaying true, so they are never taken until stopped.
            if (m_aoSources[i] != null && !m_aoSources[i].isPlaying)
                return m_aoSources[i];
        }

        // Names follow the pool size: AudioSource0, AudioSource1 and so on.
        GameObject oObject = new GameObject("AudioSource" + m_aoSources.Count);
        oObject.transform.SetParent(transform, false);
        AudioSource oSource = oObject.AddComponent<AudioSource>();
        m_aoSources.Add(oSource);
        return oSource;
    }
}
