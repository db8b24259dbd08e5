/*
 * Match settings menu with four sliders, for difficulty, match length, stadium and ball, whose
 * setters write straight into GameplayManager.getSoccerMatchSettings(false). On activate it loads
 * values from the current tournament state or from the saved quick-match settings, attaches the
 * slider listeners and locks stadium and ball for tournaments that are not user-created. Both
 * cancel and submit detach the listeners and save the values back to the source they came from.
 * Cancel then returns to the previous state, while submit triggers "Next".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchSettingsBehavior : Behavior {

    public Slider       m_oSliderDifficulty;
    public TextMeshProUGUI m_oTextDifficulty;

    public Slider       m_oSliderMatchLength;
    public TextMeshProUGUI m_oTextMatchLength;

    public Slider       m_oSliderStadium;
    public TextMeshProUGUI m_oTextStadium;

    public Slider       m_oSliderBall;
    public TextMeshProUGUI m_oTextBall;
    public MeshFilter   m_oBallMeshFilter;
    public BallEntity   m_oBall;

    public Image        m_oStadiumPreview;
    public Sprite[]     m_aoStadiumPreviews;

    /// <summary>
    /// Re-read from the tournament manager on activate and again in saveSettings, so a change of
    /// tournament between the two is followed.
    /// </summary>
    Tournament.State    m_oTournamentState = null;
    
    public override void activate()
    {
        base.activate();

        // Called with true before any value is applied. The setters below then write into the
        // settings obtained with false.
        GameplayManager.getSoccerMatchSettings(true);

        m_oTournamentState = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        
        SoccerMatchSettings oSettings;

        if(m_oTournamentState == null)
        {
            oSettings = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings;
        }
        else
        {
            // This object only carries the tournament's four values into the setters and is not
            // kept afterwards.
            oSettings = new SoccerMatchSettings();
            oSettings.m_iDifficulty = m_oTournamentState.m_iDifficulty;
            oSettings.m_iMatchLength = m_oTournamentState.m_iMatchLength;
            oSettings.m_iStadiumType = m_oTournamentState.m_iStadiumType;
            oSettings.m_iBallType = m_oTournamentState.m_iBallType;
        }

        // The setters run before the listeners are attached, so setting the slider values here
        // does not invoke them a second time.
        setDifficulty((int)oSettings.m_iDifficulty);
        // Match length is stored in minutes, but the slider works on an index into the length
        // table, so it is converted here.
        setMatchLength(SoccerMatchSettings.getIndexOfTime(oSettings.m_iMatchLength));
        setStadiumType(oSettings.m_iStadiumType);
        setBallType(oSettings.m_iBallType);

        // Listeners are added on every activate and removed when leaving through back or accept.
        m_oSliderDifficulty.onValueChanged.AddListener(setDifficulty);
        m_oSliderMatchLength.onValueChanged.AddListener(setMatchLength);
        m_oSliderStadium.onValueChanged.AddListener(setStadiumType);
        m_oSliderBall.onValueChanged.AddListener(setBallType);

        // Stadium and ball are editable in quick match and in user-created tournaments. Difficulty
        // and length stay editable in every case.
        bool bIsEditable = (m_oTournamentState == null || m_oTournamentState.getTournament().m_bUserCreated);
        m_oSliderStadium.interactable = bIsEditable;
        m_oSliderBall.interactable = bIsEditable;
    }

    public override void deactivate()
    {
        base.deactivate();

        // Restores interactivity so the tournament lock does not carry over to the next use of
        // these sliders.
        m_oSliderStadium.interactable = true;
        m_oSliderBall.interactable = true;
    }

    public override void update()
    {
        base.update();

        // Cancel is checked first and returns, so if both buttons are pressed in the same frame
        // only back runs.
        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            back();
            return;
        }

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
        {
            accept();
        }
    }

    private void accept()
    {
        m_oSliderDifficulty.onValueChanged.RemoveListener(setDifficulty);
        m_oSliderMatchLength.onValueChanged.RemoveListener(setMatchLength);
        m_oSliderStadium.onValueChanged.RemoveListener(setStadiumType);
        m_oSliderBall.onValueChanged.RemoveListener(setBallType);

        saveSettings();
        Singleton<EventManager>.Instance.TriggerEvent("Next");
    }

    /// <summary>
    /// Writes the four values to the current tournament and saves through the tournament manager,
    /// or to the quick-match save data followed by SaveGame.
    /// </summary>
    private void saveSettings()
    {
        m_oTournamentState = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();

        if (m_oTournamentState != null)
        {
            m_oTournamentState.m_iDifficulty    = GameplayManager.getSoccerMatchSettings(false).m_iDifficulty;
            m_oTournamentState.m_iMatchLength   = GameplayManager.getSoccerMatchSettings(false).m_iMatchLength;
            m_oTournamentState.m_iStadiumType   = GameplayManager.getSoccerMatchSettings(false).m_iStadiumType;
            m_oTournamentState.m_iBallType      = GameplayManager.getSoccerMatchSettings(false).m_iBallType;
            
            SceneSingleton<TournamentManager>.Instance.save(false);
        }
        else
        {
            SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_iDifficulty = GameplayManager.getSoccerMatchSettings(false).m_iDifficulty;
            SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_iMatchLength = GameplayManager.getSoccerMatchSettings(false).m_iMatchLength;
            SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_iStadiumType = GameplayManager.getSoccerMatchSettings(false).m_iStadiumType;
            SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_iBallType = GameplayManager.getSoccerMatchSettings(false).m_iBallType;

            SceneSingleton<DataManager>.Instance.SaveGame();
        }
    }

    private void back()
    {
        m_oSliderDifficulty.onValueChanged.RemoveListener(setDifficulty);
        m_oSliderMatchLength.onValueChanged.RemoveListener(setMatchLength);
        m_oSliderStadium.onValueChanged.RemoveListener(setStadiumType);
        m_oSliderBall.onValueChanged.RemoveListener(setBallType);

        saveSettings();
        // Unlike accept, leaves through the state's history instead of firing "Next".
        m_oState.BackToPreviousState();
    }

    public void setDifficulty(float value)
    {
        // The float is truncated to int before the enum cast, so a slider value of 2.0 selects
        // enum value 2. The key then ends in that value's enum name.
        SoccerMatchSettings.eDifficulty iDifficulty = (SoccerMatchSettings.eDifficulty)(int)value;

        m_oSliderDifficulty.minValue = 0.0f;
        // The range is fixed at 0 to 3 on every call, so the slider always allows four
        // difficulties.
        m_oSliderDifficulty.maxValue = 3.0f;

        m_oSliderDifficulty.value = value;
        GameplayManager.getSoccerMatchSettings(false).m_iDifficulty = iDifficulty;

        string sTranslation = "menus and UIs/difficulty" + iDifficulty.ToString();

        m_oTextDifficulty.text = I2.Loc.LocalizationManager.GetTranslation(sTranslation);
    }

    public void setMatchLength(float value)
    {
        int iMatchLength = (int)value;
        m_oSliderMatchLength.minValue = 0.0f;
        // The range follows the length table. With five entries the slider runs from 0 to 4, the
        // label shows the table entry and the stored value comes from getTimeInMinutes.
        m_oSliderMatchLength.maxValue = SoccerMatchSettings.m_aiMatchLengthInMinutes.Length - 1;

        m_oSliderMatchLength.value = value;
        GameplayManager.getSoccerMatchSettings(false).m_iMatchLength = SoccerMatchSettings.getTimeInMinutes(iMatchLength);

        m_oTextMatchLength.text = SoccerMatchSettings.m_aiMatchLengthInMinutes[iMatchLength].ToString();
    }

    public void setStadiumType(float value)
    {
        SoccerMatchSettings.eStadiumType iStadiumType = (SoccerMatchSettings.eStadiumType)(int)value;

        m_oSliderStadium.minValue = 0.0f;
        // The range 0 to 3 means m_aoStadiumPreviews must hold at least four sprites, since it is
        // indexed by the same value.
        m_oSliderStadium.maxValue = 3.0f;

        m_oSliderStadium.value = value;

        GameplayManager.getSoccerMatchSettings(false).m_iStadiumType = (int)iStadiumType;
        string sTranslation = "menus and UIs/stadium" + iStadiumType.ToString();

        m_oTextStadium.text = I2.Loc.LocalizationManager.GetTranslation(sTranslation);

        m_oStadiumPreview.sprite = m_aoStadiumPreviews[(int)iStadiumType];
    }

    public void setBallType(float value)
    {
        SoccerMatchSettings.eBallType iBallType = (SoccerMatchSettings.eBallType)(int)value;

        m_oSliderBall.minValue = 0.0f;
        // Same 0 to 3 range as the stadium. The ball preview entity is updated to match through
        // setAppearance.
        m_oSliderBall.maxValue = 3.0f;

        m_oSliderBall.value = value;

        GameplayManager.getSoccerMatchSettings(false).m_iBallType = (int)iBallType;
        string sTranslation = "menus and UIs/ball" + iBallType.ToString();

        m_oTextBall.text = I2.Loc.LocalizationManager.GetTranslation(sTranslation);

        m_oBall.setAppearance(iBallType);
    }
}
