/*
 * Holds the settings, input remaps, achievement counters and last menu choices that persist
 * between sessions. FirstTimeInitialize fills machine-dependent values and sizes the
 * per-controller arrays on the first start. OnLoadCompleted pushes the stored settings into the
 * screen, quality, language, audio and the Rewired keyboard map. The setters store a value and
 * apply it at once, so the stored and live settings stay in step.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Rewired;
using UnityEngine;

/// <summary>
/// A pad's own button layout: the element ids bound to the four face-button actions.
/// </summary>
[Serializable]
public class ControllerRemap
{
    /// <summary>
    /// False until the pad's face buttons are remapped; the four ids below are bound to the
    /// face-button actions.
    /// </summary>
    public bool m_controllerRemapped = false;
    public int m_remapRight;
    public int m_remapBottom;
    public int m_remapLeft;
    public int m_remapTop;
}

/// <summary>
/// Everything the game keeps between sessions: settings, remaps, progress and the last choices.
/// DataManager saves it as one slot.
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>
    /// Starting length of m_keyboardInputs; SetInput can grow it past this.
    /// </summary>
    public const int KEYBOARD_INPUTS = 10;
    /// <summary>
    /// Count of per-controller entries made by FirstTimeInitialize.
    /// </summary>
    public const int CONTROLLERS = 4;

    // settings
    public float m_musicVolume = 0.7f;
    /// <summary>
    /// From 0 to 1, clamped by SetSoundVolume(float) like the music volume.
    /// </summary>
    public float m_soundVolume = 1.0f;
    public bool m_rumble = true;
    public bool m_fullscreen = true;
    public int m_qualityLevel = 2;
    /// <summary>
    /// Zero until FirstTimeInitialize copies the screen size.
    /// </summary>
    public int m_resolutionWidth;
    public int m_resolutionHeight;
    /// <summary>
    /// Null or empty keeps the current language when the save is applied.
    /// </summary>
    public string m_language;
    public int m_iCameraFOVLevel = 0;

    // remaps
    public KeyCode[] m_keyboardInputs = new KeyCode[KEYBOARD_INPUTS];
    /// <summary>
    /// Empty until FirstTimeInitialize makes one entry per controller.
    /// </summary>
    public ControllerRemap[] m_controllerRemap = new ControllerRemap[0];

    // achievements and their counters
    public List<int> m_achievementsCompleted = new List<int>();
    /// <summary>
    /// Counters kept for achievements, stored alongside m_achievementsCompleted.
    /// </summary>
    public int m_goalsScored = 0;
    public int m_woodHits = 0;
    public int m_avatarsCreated = 0;
    // one bit a tournament won
    public int m_uniqueWTTournaments = 0;

    public bool m_tutorialPlayed = false;

    // last choices
    public SoccerMatchSettings m_matchSettings;
    /// <summary>
    /// Kept as the last chosen difficulty.
    /// </summary>
    public float m_difficulty = 40.0f;
    public int m_tnmtRounds = 0;
    public int m_tnmtPlayers = 0;
    /// <summary>
    /// Empty until FirstTimeInitialize; then one name and one type per controller.
    /// </summary>
    public string[] m_avatarNames = new string[0];
    public SuperAvatar.eAvatarType[] m_avatarTypes = new SuperAvatar.eAvatarType[0];

    //====================================================================================================================
    // The first start's values, taken from the machine where it has them.
    public void FirstTimeInitialize()
    {
        // Copies what the machine is running now, so the first OnLoadCompleted changes nothing on
        // screen.
        m_fullscreen = Screen.fullScreen;
        m_resolutionWidth = Screen.width;
        m_resolutionHeight = Screen.height;
        m_qualityLevel = QualitySettings.GetQualityLevel();
        // The language I2 has selected at first start.
        m_language = LocalizationManager.CurrentLanguage;

        // One remap per controller, each starting unremapped.
        m_controllerRemap = new ControllerRemap[CONTROLLERS];
        for (int i = 0; i < CONTROLLERS; i++)
            m_controllerRemap[i] = new ControllerRemap();

        // Match settings start from SoccerMatchSettings' defaults.
        m_matchSettings = new SoccerMatchSettings();

        m_avatarNames = new string[CONTROLLERS];
        m_avatarTypes = new SuperAvatar.eAvatarType[CONTROLLERS];
        // Names start empty instead of null, so code reading them gets a string.
        for (int i = 0; i < CONTROLLERS; i++)
            m_avatarNames[i] = "";
    }
    //====================================================================================================================
    // Applies the stored settings to the game once the save is read (or made).
    public void OnLoadCompleted()
    {
        // An empty stored language keeps whatever I2 has selected.
        if (!string.IsNullOrEmpty(m_language))
            LocalizationManager.CurrentLanguage = m_language;
        // Applies the stored size and window mode together.
        Screen.SetResolution(m_resolutionWidth, m_resolutionHeight, m_fullscreen);
        QualitySettings.SetQualityLevel(m_qualityLevel);
        // The parameterless overloads push the stored volumes to AudioManager.
        SetMusicVolume();
        SetSoundVolume();
        // Stored keys are reapplied last, after the display and audio settings.
        applyKeyboardInputs();
    }
    //====================================================================================================================
    // Puts the stored keys back on the keyboard map, on the element of RemapKeyboardBehavior's action and pole.
    void applyKeyboardInputs()
    {
        // With no keyboard map the loop does not run and the stored keys stay unapplied.
        ControllerMap oMap = RemapKeyboardBehavior.GetControllerMap();
        // Stops at the shorter of the stored keys and RemapKeyboardBehavior's actions, so a grown
        // array never reads past the action list.
        for (int i = 0; oMap != null && i < m_keyboardInputs.Length && i < RemapKeyboardBehavior.m_inputs.Length; i++)
        {
            // Axis actions have two sides; the entry's axis range picks which side's binding to
            // replace.
            Pole ePole = RemapKeyboardBehavior.m_inputAxis[i] == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            foreach (ActionElementMap oElement in oMap.GetElementMapsWithAction(RemapKeyboardBehavior.m_inputs[i]))
            {
                // KeyCode.None, the value of a never-set entry, leaves the default binding in
                // place.
                if (m_keyboardInputs[i] != KeyCode.None && oElement.axisContribution == ePole)
                {
                    oMap.ReplaceElementMap(oElement.id, oElement.actionId, ePole, (int)m_keyboardInputs[i], oElement.elementType, oElement.axisRange, oElement.invert);
                    // Only the first binding on that side is replaced.
                    break;
                }
            }
        }
    }
    //====================================================================================================================
    public void SetMusicVolume(float _fVolume)
    {
        // Out-of-range input is clamped. Example: 1.3 is stored as 1 and -0.2 as 0.
        m_musicVolume = Mathf.Clamp01(_fVolume);
        SetMusicVolume();
    }
    //====================================================================================================================
    public void SetMusicVolume()
    {
        AudioManager oAudio = SceneSingleton<AudioManager>.Instance;
        // Without an AudioManager in the scene the value is only stored, and is applied by a later
        // call.
        if (oAudio != null)
            oAudio.setVolume(oAudio.m_sMusicVolumeParameter, m_musicVolume);
    }
    //====================================================================================================================
    public void SetSoundVolume(float _fVolume)
    {
        m_soundVolume = Mathf.Clamp01(_fVolume);
        SetSoundVolume();
    }
    //====================================================================================================================
    public void SetSoundVolume()
    {
        AudioManager oAudio = SceneSingleton<AudioManager>.Instance;
        if (oAudio != null)
            oAudio.setVolume(oAudio.m_sSoundVolumeParameter, m_soundVolume);
    }
    //====================================================================================================================
    // m_rumble is set by the caller; the pads read it whenever they would rumble.
    public void SetRumble()
    {
    }
    //====================================================================================================================
    public void SetQualityLevel(int _iLevel)
    {
        m_qualityLevel = _iLevel;
        // The level is stored as given, then applied at once.
        QualitySettings.SetQualityLevel(_iLevel);
    }
    //====================================================================================================================
    // The index of the stored resolution in DataManager's list; 0 when it isn't there.
    public int GetResolutionIndex()
    {
        List<Resolution> aoResolutions = SceneSingleton<DataManager>.Instance.GetResolutions();
        for (int i = 0; i < aoResolutions.Count; i++)
        {
            // Matches width and height only.
            if (aoResolutions[i].width == m_resolutionWidth && aoResolutions[i].height == m_resolutionHeight)
                return i;
        }
        // An unlisted size falls back to the first entry.
        return 0;
    }
    //====================================================================================================================
    public void SetResolutionIndex(int _iIndex, bool _bFullscreen)
    {
        List<Resolution> aoResolutions = SceneSingleton<DataManager>.Instance.GetResolutions();
        m_fullscreen = _bFullscreen;
        // With an empty list the stored size is kept and only the window mode changes.
        if (aoResolutions.Count > 0)
        {
            // The index goes through UnityUtils.clampIndex before the lookup.
            Resolution oResolution = aoResolutions[UnityUtils.clampIndex(aoResolutions, _iIndex)];
            m_resolutionWidth = oResolution.width;
            m_resolutionHeight = oResolution.height;
        }
        // Applied even when the size is unchanged, so a window-mode change takes effect.
        Screen.SetResolution(m_resolutionWidth, m_resolutionHeight, m_fullscreen);
    }
    //====================================================================================================================
    // The key bound to the keyboard action at _iIndex (RemapKeyboardBehavior.m_inputs).
    public void SetInput(int _iIndex, KeyCode _eKey)
    {
        // Grows the array so the index fits. Example: index 12 with length 10 resizes to 13, and
        // the new entries are KeyCode.None.
        if (m_keyboardInputs.Length <= _iIndex)
            Array.Resize(ref m_keyboardInputs, _iIndex + 1);
        m_keyboardInputs[_iIndex] = _eKey;
    }
}
