/*
 * Options menu behaviour that loads the saved audio, rumble, quality, fullscreen and resolution
 * settings into sliders on activation. Audio, rumble and quality changes are written straight to
 * the save data through slider listeners. Fullscreen and resolution stay in their sliders until
 * the player presses submit; m_bScreenOptionsDirty drives the Apply button hint until then. Cancel
 * removes the listeners, saves and goes back. A remap request is acted on in the next update,
 * which does the same cleanup before switching to the remap state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

public class OptionsBehavior : Behavior
{
    public State m_oRemapState;
    public Slider m_musicSlider;
    public Slider m_soundSlider;
    public Slider m_rumbleSlider;
    public Slider m_resolutions;
    public Slider m_fullscreen;
    public Slider m_qualityLevel;

    /// <summary>
    /// True when either graphics slider differs from the last applied values; any non-zero
    /// fullscreen value counts as on.
    /// </summary>
    public bool m_bScreenOptionsDirty
    {
        get
        {
            return (m_bFullScreen != (m_fullscreen.value == 0 ? false : true) || m_iResoutionIndex != (int)m_resolutions.value);
        }
    }

    /// <summary>
    /// Last applied fullscreen and resolution values, compared against the sliders.
    /// </summary>
    bool m_bFullScreen;
    int m_iResoutionIndex;
    bool m_bRemapPressed = false;


    public override void activate()
    {
		base.activate();

        // Volumes are stored as 0..1 and shown on a 0..10 slider, so 0.7 becomes 7; the setters
        // scale back by 0.1.
        m_musicSlider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_musicVolume * 10;
        m_soundSlider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_soundVolume * 10;
        m_rumbleSlider.value = SceneSingleton<DataManager>.Instance.m_saveData.m_rumble ? 1 : 0;

        // Listeners are added after the sliders are set, so loading saved values does not write
        // them back.
        m_musicSlider.onValueChanged.AddListener(SetMusicVolume);
        m_soundSlider.onValueChanged.AddListener(SetSoundVolume);
        m_rumbleSlider.onValueChanged.AddListener(SetRumble);

        m_bFullScreen = SceneSingleton<DataManager>.Instance.m_saveData.m_fullscreen;
        m_iResoutionIndex = SceneSingleton<DataManager>.Instance.m_saveData.GetResolutionIndex();

        m_fullscreen.value = m_bFullScreen ? 1 : 0;
        m_qualityLevel.value = SceneSingleton<DataManager>.Instance.m_saveData.m_qualityLevel;

        // Slider range 0 to count minus 1 matches resolution indices: 5 resolutions give a maximum
        // of 4.
        m_resolutions.maxValue = SceneSingleton<DataManager>.Instance.GetResolutions().Count - 1;
        m_resolutions.value = m_iResoutionIndex;

        m_qualityLevel.onValueChanged.AddListener(SetQuality);

        m_bRemapPressed = false;
    }

	public override void update()
    {
        base.update();

        // Cancel takes priority and ends this update early.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            Back();
            return;
        }
        else
        {
            // The flag set by the button callback is handled here, so the state switch happens
            // during update after listeners are removed and the game is saved.
            if (m_bRemapPressed)
            {
                m_bRemapPressed = false;
                exit();
                m_oState.ChangeState(m_oRemapState);
            }
        }

        // The Apply hint is shown only while the graphics sliders differ from the applied values.
        MenuNavigation.Button uFlags = MenuNavigation.Button.Back | MenuNavigation.Button.SelectWithA | (m_bScreenOptionsDirty ? MenuNavigation.Button.Apply : 0);
        SceneSingleton<MenuNavigation>.Instance.setButtons(uFlags);

        if(m_bScreenOptionsDirty && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
        {
            ApplyGraphicsOptions();
        }
    }

    void exit()
    {
        m_musicSlider.onValueChanged.RemoveListener(SetMusicVolume);
        m_soundSlider.onValueChanged.RemoveListener(SetSoundVolume);
        m_rumbleSlider.onValueChanged.RemoveListener(SetRumble);
        m_qualityLevel.onValueChanged.RemoveListener(SetQuality);

        // Listeners are removed because activate adds them again on the next entry; every exit
        // also saves.
        SceneSingleton<DataManager>.Instance.SaveGame();
    }

    void Back()
    {
        exit();
        m_oState.BackToPreviousState();
    }

    public void ApplyGraphicsOptions()
    {
        // Storing the slider values as applied clears the dirty flag before they go to the save
        // data.
        m_bFullScreen = (m_fullscreen.value > 0 ? true : false);
        m_iResoutionIndex = (int)m_resolutions.value;
        SceneSingleton<DataManager>.Instance.m_saveData.SetResolutionIndex(m_iResoutionIndex, m_bFullScreen);
    }

    public void SetMusicVolume(float value)
    {
        SceneSingleton<DataManager>.Instance.m_saveData.SetMusicVolume(value * 0.1f);
    }

    public void SetSoundVolume(float value)
    {
        SceneSingleton<DataManager>.Instance.m_saveData.SetSoundVolume(value * 0.1f);
    }

    public void SetRumble(float value)
    {
        // Any value not approximately 0 turns rumble on.
        SceneSingleton<DataManager>.Instance.m_saveData.m_rumble = (UnityUtils.approximately(value, 0.0f) ? false : true);
        SceneSingleton<DataManager>.Instance.m_saveData.SetRumble();
    }

    public void SetQuality(float value)
    {
        // Reads the slider directly; from the slider event this equals the passed value.
        SceneSingleton<DataManager>.Instance.m_saveData.m_qualityLevel = (int)m_qualityLevel.value;
        SceneSingleton<DataManager>.Instance.m_saveData.SetQualityLevel((int)m_qualityLevel.value);
    }

    public void RemapPressed()
    {
        m_bRemapPressed = true;
    }
}
