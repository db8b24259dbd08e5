/*
 * Runs the in-game avatar and team-outfit editor, which keeps three SuperAvatar models (player,
 * away colors, goalkeeper) and a set of category screens. A caller may first set static team,
 * member and section state through loadWithConfig; activate then shows the matching section and
 * loads the avatars from that team or from the per-gender editor avatars kept in GameCommon. Edits
 * raise a dirty event that marks the editor unsaved and makes update copy shared controls to the
 * other outfit avatars. update also handles cancel, section cycling, turning and zooming. Saving
 * goes through the virtual keyboard and AvatarManager for avatars, or into the SoccerTeam for
 * outfits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Scene singleton with no per-frame Unity callback of its own; its update runs only when called,
/// and it returns early while the component is disabled.
/// </summary>
public class AvatarEditor : SceneSingleton<AvatarEditor>
{
    /// <summary>
    /// Cast to int, a section indexes m_aaoSectionObjects, and the carousel math in update relies
    /// on Outfit, OutfitAwayColors and OutfitGoalkeeper following each other in this order.
    /// </summary>
    public enum Section { Avatar, Outfit, OutfitAwayColors, OutfitGoalkeeper };

    public Camera m_oCamera3d;
    [NonSerialized]
    public SuperAvatar m_oCurrentAvatar;

    public SuperAvatar m_oAvatarPlayer;
    public SuperAvatar m_oAvatarAwayColors;
    public SuperAvatar m_oAvatarGoalkeeper;

    public GameObject[] m_categoriesScreens;
    public GameObject m_mainScreen;
    public GameObject m_modifiers;
    public ModifierSlider[] m_modifierSliders;
    public TextMeshProUGUI m_avatarName;
    public Button m_loadButton;
    public GameObject m_oDirtyMarker;

    public TextMeshProUGUI m_oSavedText;

    private float m_fSavedTextAnimTime;
    private bool m_bInMainScreen = true;

    private bool m_bInitialized;
    private bool m_bDirty;

    private bool m_bUpdateTeam;

    GameObject m_oCurrentPanel;

    MenuCanvas[] m_aoMenuCanvas;

    string m_sCurrentName;

    Coroutine m_oTransitionDisabler;

    /// <summary>
    /// Stick dead zone; stick axes whose magnitude is at or below this are ignored in update.
    /// </summary>
    float m_fThreshold = 0.25f;

    List<Selectable> m_mainMenuSelectables = new List<Selectable>();

    public TextAsset m_oAvatarEditorKitAsset;
    [NonSerialized]
    public AvatarData m_oAvatarEditorKit;

    [Header("Sections: Avatar, Outfit, OutfitAwayColors, OutfitGoalkeeper")]
    public GameObjectList[] m_aaoSectionObjects;

    /// <summary>
    /// Parallel to m_aoAvatarMovers, m_aoAvatarPositions and m_aoAvatarRotations, which are filled
    /// from these on the first activation.
    /// </summary>
    public Transform[] m_aoAvatarTransforms; 

    /// <summary>
    /// Static, so the last section chosen stays in place between activations until loadWithConfig
    /// or enableSections changes it.
    /// </summary>
    private static Section m_eCurrentSection = Section.Outfit;

    private GoldenAxe[] m_aoAvatarMovers;
    private Vector3[] m_aoAvatarPositions;
    private Quaternion[] m_aoAvatarRotations;
    private bool m_bAvatarTransformsRead;

    public Vector3 m_vPositionNear;
    private float m_fAvatarZoom;

    /// <summary>
    /// Static hand-off slot: set by loadWithConfig before the editor opens, read by activate and
    /// saving, and cleared by getTeamData.
    /// </summary>
    private static SoccerTeam m_oSoccerTeam = null;
    private static int m_iSoccerTeamMemberIndex = 0;

    /// <summary>
    /// Meant to be called before activate; it only stores the values, and activate applies them.
    /// </summary>
    public static void loadWithConfig(SoccerTeam oTeam, int iMemberIndex, Section eSection)
    {
        m_oSoccerTeam = oTeam;
        m_iSoccerTeamMemberIndex = iMemberIndex;
        m_eCurrentSection = eSection;
    }

    /// <summary>
    /// One-shot read: returns the stored team and clears the slot, so a second call returns null
    /// until loadWithConfig runs again.
    /// </summary>
    public static SoccerTeam getTeamData()
    {
        SoccerTeam oReturnValue = m_oSoccerTeam;
        m_oSoccerTeam = null;
        return oReturnValue;
    }

    override public void Awake()
    {
        base.Awake();
        initialize();
    }

    /// <summary>
    /// Guarded by m_bInitialized so it runs once, whether first reached from Awake or from
    /// activate. It collects the main-menu selectables that EnableMainButtons toggles, initialises
    /// enabled asset and color panels and every slider, and loads the editor kit that SetTeamData
    /// applies.
    /// </summary>
    void initialize()
    {
        if (!m_bInitialized)
        {
            m_bInitialized = true;

            m_oCurrentAvatar = m_oAvatarPlayer;

            m_oAvatarPlayer.InitAvatar();
            m_oAvatarAwayColors.InitAvatar();
            m_oAvatarGoalkeeper.InitAvatar();

            m_aoMenuCanvas = m_mainScreen.GetComponentsInChildren<MenuCanvas>(true);

            for (int i = 0; i < m_aoMenuCanvas.Length; i++)
            {
                m_mainMenuSelectables.AddRange(m_aoMenuCanvas[i].transform.GetComponentsInChildren<Selectable>());
            }

            for (int i = 0; i < m_categoriesScreens.Length; i++)
            {
                var assetPanels = m_categoriesScreens[i].GetComponents<AssetPanel>();

                foreach (var assetPanel in assetPanels)
                {
                    if (assetPanel.enabled)
                        assetPanel.InitPanel();
                }

                var colorPanels = m_categoriesScreens[i].GetComponents<ColorsPanel>();

                foreach (var colorPanel in colorPanels)
                {
                    if (colorPanel.enabled)
                        colorPanel.InitColorsPanel();
                }

                var customizationSlider = m_categoriesScreens[i].transform.GetComponentsInChildren<CustomizationSlider>(true);
                foreach (var uiSlider in customizationSlider)
                {
                    uiSlider.InitSlider();
                }
            }

            foreach (var modifierSlider in m_modifierSliders)
            {
                modifierSlider.InitSlider();
            }

            m_oAvatarEditorKit = AvatarData.LoadFromBinary(m_oAvatarEditorKitAsset);
        }
    }

    /// <summary>
    /// Stops a pending disableScreenAfterTime from an earlier exit; otherwise the sections enabled
    /// here would be switched off up to 0.5 s later.
    /// </summary>
    public void activate()
    {
        initialize();

        if (m_oTransitionDisabler != null)
        {
            StopCoroutine(m_oTransitionDisabler);
        }

        m_bInMainScreen = true;
        m_mainScreen.SetActive(true);
        SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(false);
        SetModifiersVisible(false);

        foreach (GameObject screen in m_categoriesScreens)
        {
            screen.SetActive(false);
        }

        ShowPlayerCamera(true);

        // If editor avatars are still loading, the load button waits for EditorAvatarsLoaded,
        // which unregisters itself after enabling the button.
        if (SceneSingleton<AvatarManager>.Instance.IsLoadDone())
        {
            m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;
        }
        else
        {
            m_loadButton.interactable = false;
            Singleton<EventManager>.Instance.StartListening(AvatarManager.EVENT_EDITOR_AVATARS_LOADED, EditorAvatarsLoaded);
        }

        enableSections(m_eCurrentSection);

        if (m_eCurrentSection == Section.Avatar)
        {
            // Seeds both stored editor avatars once, while the GameCommon flag is unset: gender 1
            // first, then gender 0, each randomized, kitted, named and stored under its gender by
            // AutoSaveAvatar. The editor is left showing the gender-0 avatar.
            if (!GameCommon.Instance.m_editorRandomDone)
            {
                GameCommon.Instance.m_editorRandomDone = true;
                m_oCurrentAvatar.SetFloat("gender", 1.0f);
                SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(m_oCurrentAvatar, false, false);
                
                SetTeamData();
                m_sCurrentName = NameGenerator.Instance.GetName(false);
                AutoSaveAvatar();

                m_oCurrentAvatar.SetFloat("gender", 0.0f);
                SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(m_oCurrentAvatar, false, false);
                
                SetTeamData();
                SetCurrentName(NameGenerator.Instance.GetName(true));
                AutoSaveAvatar();

                UpdatePanels();
            }
            else
            {
                // AutoSaveAvatar and GenderChanged store m_editorLastAvatarFemale inverted, so
                // negating it here gives back the key of the avatar saved last.
                bool bFemale = !GameCommon.Instance.m_editorLastAvatarFemale;
                SetAvatarControls(GameCommon.Instance.GetEditorAvatar(bFemale));
                SetCurrentName(GameCommon.Instance.GetEditorAvatarName(bFemale));
            }

            // A player picked under Players opens with his own look and name.
            if (m_oSoccerTeam != null)
            {
                SoccerTeam.SoccerTeamMember oMember = m_oSoccerTeam.m_aoMembers[m_iSoccerTeamMemberIndex];
                SetAvatarControls(SceneSingleton<AvatarManager>.Instance.GetAvatar(oMember.m_avatarName, oMember.m_avatarType));
                SetCurrentName(oMember.m_avatarName);
            }
        }
        else if (m_oSoccerTeam != null)
        {
            m_oSoccerTeam.setAvatar(m_iSoccerTeamMemberIndex, m_oAvatarPlayer, false);
            m_oSoccerTeam.setAvatar(9, m_oAvatarAwayColors, true);
            m_oSoccerTeam.setAvatar(0, m_oAvatarGoalkeeper, false);
            SetCurrentName("");
        }

        // Rest poses are captured only on the first activation, before any carousel animation has
        // moved the transforms.
        if (!m_bAvatarTransformsRead)
        {
            m_bAvatarTransformsRead = true;

            m_aoAvatarPositions = new Vector3[m_aoAvatarTransforms.Length];
            m_aoAvatarRotations = new Quaternion[m_aoAvatarTransforms.Length];

            m_aoAvatarMovers = new GoldenAxe[m_aoAvatarTransforms.Length];

            for (int i = 0; i < m_aoAvatarTransforms.Length; i++)
            {
                m_aoAvatarMovers[i] = m_aoAvatarTransforms[i].GetComponent<GoldenAxe>();
                m_aoAvatarPositions[i] = m_aoAvatarTransforms[i].localPosition;
                m_aoAvatarRotations[i] = m_aoAvatarTransforms[i].localRotation;
            }
        }

        ResetRotation();

        // Restores those rest poses so a session that ended on the away or goalkeeper carousel
        // position reopens in the original layout.
        for (int i = 0; i < m_aoAvatarTransforms.Length; i++)
        {
            m_aoAvatarTransforms[i].localPosition = m_aoAvatarPositions[i];
            m_aoAvatarTransforms[i].localRotation = m_aoAvatarRotations[i];
        }

        m_fAvatarZoom = 0.0f;

        // The dirty flag is cleared after the loading above, and only then does the dirty listener
        // start, so the loading itself leaves the editor clean.
        ResetDirty();
        Singleton<EventManager>.Instance.StartListening(SuperAvatar.AVATAR_GETS_DIRTY, SetDirty);

        m_fSavedTextAnimTime = 0.0f;
        m_oSavedText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the dirty listener that activate registered; without this, SetDirty would keep firing
    /// while the editor is closed.
    /// </summary>
    public void deactivate()
    {
        Singleton<EventManager>.Instance.StopListening(SuperAvatar.AVATAR_GETS_DIRTY, SetDirty);
        ShowPlayerCamera(false);
    }

    /// <summary>
    /// Sets m_bUpdateTeam as well, so the next update copies shared controls from the edited avatar
    /// to the other two outfit avatars.
    /// </summary>
    private void SetDirty()
    {
        m_bDirty = true;
        m_avatarName.text = m_sCurrentName;
        m_oDirtyMarker.SetActive(true);

        m_bUpdateTeam = true;
    }

    private void ResetDirty()
    {
        m_bDirty = false;
        m_avatarName.text = m_sCurrentName;
        m_oDirtyMarker.SetActive(false);

        m_bUpdateTeam = false;
    }

    void disableSections()
    {
        for (int i = 0; i < m_aaoSectionObjects.Length; i++)
        {
            for (int j = 0; j < m_aaoSectionObjects[i].Count; j++)
            {
                m_aaoSectionObjects[i][j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Objects of other sections are switched off unless they are also listed for the new section,
    /// so shared objects stay active instead of being switched off and on again.
    /// </summary>
    void enableSections(Section _eSection)
    {
        m_eCurrentSection = _eSection;

        int iSection = (int)m_eCurrentSection;

        for (int i = 0; i < m_aaoSectionObjects.Length; i++)
        {
            if (i != iSection)
            {
                for (int j = 0; j < m_aaoSectionObjects[i].Count; j++)
                {
                    if (!m_aaoSectionObjects[iSection].m_aoList.Contains(m_aaoSectionObjects[i][j]))
                    {
                        m_aaoSectionObjects[i][j].SetActive(false);
                    }
                }
            }
        }

        for (int i = 0; i < m_aaoSectionObjects[iSection].Count; i++)
        {
            m_aaoSectionObjects[iSection][i].SetActive(true);
        }

        m_oCurrentAvatar = GetSectionAvatar(m_eCurrentSection);

        MiniCrestManager.Instance.SetAvatar(m_oCurrentAvatar);
    }

    /// <summary>
    /// The result follows m_eCurrentSection, which enableSections sets just before calling this;
    /// Avatar and Outfit both map to the player model.
    /// </summary>
    public SuperAvatar GetSectionAvatar(Section _eSection)
    {
        switch (m_eCurrentSection)
        {
            case Section.OutfitAwayColors: return m_oAvatarAwayColors;
            case Section.OutfitGoalkeeper: return m_oAvatarGoalkeeper;

            default: return m_oAvatarPlayer;
        }
    }

    /// <summary>
    /// Cycle from the current section: OutfitAwayColors goes to OutfitGoalkeeper, OutfitGoalkeeper
    /// to Outfit, and anything else to OutfitAwayColors.
    /// </summary>
    public Section GetNextSection(Section _eSection)
    {
        switch (m_eCurrentSection)
        {
            case Section.OutfitAwayColors: return Section.OutfitGoalkeeper;
            case Section.OutfitGoalkeeper: return Section.Outfit;

            default: return Section.OutfitAwayColors;
        }
    }

    /// <summary>
    /// Looks only at the first AssetPanel on each screen and returns the first whose control name
    /// matches, or null if none does.
    /// </summary>
    public AssetPanel GetAssetPanel(string controlName)
    {
        for(int i=0; i< m_categoriesScreens.Length; i++)
        {
            AssetPanel panel = m_categoriesScreens[i].GetComponent<AssetPanel>();
            if( panel != null && panel.avatarControlName == controlName){
                return panel;
            }
        }
        return null;
    }

    /// <summary>
    /// Every category screen needs a CustomizableCategory component; the matching screen becomes
    /// m_oCurrentPanel, which update hides again when cancel is pressed.
    /// </summary>
    public void SetCategory(CustomizableCategoriesEnum newCategory)
    {
        for (int i = 0; i < m_categoriesScreens.Length; ++i)
        {
            CustomizableCategoriesEnum screenCategory = m_categoriesScreens[i].GetComponent<CustomizableCategory>().category;

            m_categoriesScreens[i].SetActive(screenCategory == newCategory);

            if (screenCategory == newCategory)
            {
                m_oCurrentPanel = m_categoriesScreens[i];
            }
        }

        for (var i = 0; i < m_oCurrentPanel.GetComponents<AssetPanel>().Length; i++)
        {
            m_oCurrentPanel.GetComponents<AssetPanel>()[i].ActivatePanel();
        }

        SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(true);
        m_mainScreen.SetActive(false);
        m_bInMainScreen = false;
    }

    public void OnCategoryButtonPressed(CustomizableCategory category)
    {
        SetCategory(category.category);
    }

    public void SetModifiersVisible(bool bVisible)
    {
        m_modifiers.SetActive(bVisible);
    }

    /// <summary>
    /// A modifier slider stays visible only if some allowed control has its type; the first such
    /// control gives its name and refreshes the value. An empty array hides every slider.
    /// </summary>
    public void SetupModifiers(AssetPanel.ModifierControls[] allowedSliders)
    {
        foreach (ModifierSlider slider in m_modifierSliders)
        {
            bool usingSlider = false;

            for (int i = 0; i < allowedSliders.Length; i++)
            {
                AssetPanel.ModifierControls control = allowedSliders[i];
                if (slider.modifierSliderType == control.modifierType)
                {
                    slider.SetControlName(control.avatarControlName);
                    slider.UpdateSliderValue();
                    usingSlider = true;
                    break;
                }
            }

            slider.gameObject.SetActive(usingSlider);
        }
    }

    /// <summary>
    /// In the Avatar section, disabling the component makes update return early while the keyboard
    /// is open; OnNameCancel undoes this and the listeners in every keyboard path. In outfit
    /// sections the save is direct and starts the 2 s "saved" text.
    /// </summary>
    public void OnSavePressed()
    {
        if (m_eCurrentSection == Section.Avatar)
        {
            enabled = false;
            EnableMainButtons(false);

            Singleton<EventManager>.Instance.StartListening("NameEntered", OnNameEntered);
            Singleton<EventManager>.Instance.StartListening("NameCancel", OnNameCancel);

            SceneSingleton<VirtualKeyboard>.Instance.SetInputText(m_sCurrentName);
            SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
        }
        else
        {
            ResetDirty();
            m_fSavedTextAnimTime = 2.0f;

            if (m_oSoccerTeam != null)
            {
                // Copies the Team data of all three models into the team object; it is written to
                // storage only when this team is the one SoccerTeamManager has in edit mode.
                m_oSoccerTeam.m_oAvatarTeamData = m_oAvatarPlayer.GetAllAvatarData(SuperAvatar.DataType.Team);
                m_oSoccerTeam.m_oAwayColorsTeamData = m_oAvatarAwayColors.GetAllAvatarData(SuperAvatar.DataType.Team);
                m_oSoccerTeam.m_oGoalkeeperTeamData = m_oAvatarGoalkeeper.GetAllAvatarData(SuperAvatar.DataType.Team);

                if (m_oSoccerTeam == SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode())
                {
                    SceneSingleton<SoccerTeamManager>.Instance.saveTeams();
                }
            }
        }
    }

    /// <summary>
    /// An existing name is checked first, so overwriting is allowed even when the avatar limit has
    /// been reached; a new name at the limit gets an OK-only message and then leaves the keyboard
    /// flow.
    /// </summary>
    public void OnNameEntered()
    {
        string avatarName = SceneSingleton<VirtualKeyboard>.Instance.GetInputText();

        if (SceneSingleton<AvatarManager>.Instance.ExistsEditorAvatar(avatarName))
        {
            SceneSingleton<ConfirmationMessage>.Instance.AddMessage(UnityUtils.getTranslation("editor/overwriteAvatar"), ConfirmationClosedOverwrite);
            return;
        }
        else if (SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() >= PlatformManager.Current.MaxAvatars)
        {
            SceneSingleton<ConfirmationMessage>.Instance.AddMessage(UnityUtils.getTranslation("editor/maxAvatars"), ConfirmationClosedMaxAvatars, ConfirmationMessage.ConfirmationButtons.Ok);
            return;
        }

        SaveWithName(avatarName);

        StateMachineSingleton<AchievementsManager>.Instance.AvatarCreated();
        DataManager.Instance.SaveGame();
    }

    public void ConfirmationClosedMaxAvatars()
    {
        OnNameCancel();
    }

    /// <summary>
    /// Declining the overwrite reopens the keyboard, and the name listeners stay registered for the
    /// next entry.
    /// </summary>
    public void ConfirmationClosedOverwrite()
    {
        if (SceneSingleton<ConfirmationMessage>.Instance.GetResult())
        {
            SaveWithName(SceneSingleton<VirtualKeyboard>.Instance.GetInputText());
        }
        else
        {
            SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
        }
    }

    /// <summary>
    /// Stores the current avatar data under the name, writes the editor avatars, and ends the
    /// keyboard flow through OnNameCancel before updating the load button.
    /// </summary>
    public void SaveWithName(string name)
    {
        SetCurrentName(name);

        SceneSingleton<AvatarManager>.Instance.SetEditorAvatar(name, m_oCurrentAvatar.GetAvatarData());
        SceneSingleton<AvatarManager>.Instance.SaveEditorAvatars();
        OnNameCancel();

        m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;
    }

    public void OnNameCancel()
    {
        enabled = true;
        EnableMainButtons(true);

        Singleton<EventManager>.Instance.StopListening("NameEntered", OnNameEntered);
        Singleton<EventManager>.Instance.StopListening("NameCancel", OnNameCancel);
    }

    /// <summary>
    /// The component stays disabled and the main buttons locked until OnAvatarSelectionCancel runs,
    /// which happens after both a selection and a cancel.
    /// </summary>
    public void OnLoadPressed()
    {
        enabled = false;
        EnableMainButtons(false);

        Singleton<EventManager>.Instance.StartListening("AvatarSelectionDone", OnAvatarSelectionDone);
        Singleton<EventManager>.Instance.StartListening("AvatarSelectionCancel", OnAvatarSelectionCancel);

        SceneSingleton<RewiredManager>.Instance.LockInputs(0.1f);
        SceneSingleton<AvatarLoadPanel>.Instance.ShowLoadPanel(true);
    }

    public void OnAvatarSelectionDone()
    {
        AvatarData avatarWithControls = SceneSingleton<AvatarLoadPanel>.Instance.GetSelectedAvatar();

        SetAvatarControls( avatarWithControls );
        SetCurrentName(SceneSingleton<AvatarLoadPanel>.Instance.GetSelectedName());

        OnAvatarSelectionCancel();
    }

    public void OnAvatarSelectionCancel()
    {
        enabled = true;
        EnableMainButtons(true);

        Singleton<EventManager>.Instance.StopListening("AvatarSelectionDone", OnAvatarSelectionDone);
        Singleton<EventManager>.Instance.StopListening("AvatarSelectionCancel", OnAvatarSelectionCancel);

        m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;

        // Clears the UI selection when the load button can't be used, so focus is not left on it.
        if (!m_loadButton.interactable)
            EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Acts on the canvases and selectables gathered in initialize. m_bInMainScreen follows the
    /// value, so the cancel and cycle input in update is ignored while a dialog is open.
    /// </summary>
    private void EnableMainButtons(bool value)
    {
        for (int i = 0; i < m_aoMenuCanvas.Length; i++)
        {
            m_aoMenuCanvas[i].enabled = value;
        }

        for (int i = 0; i < m_mainMenuSelectables.Count; i++)
        {
            m_mainMenuSelectables[i].enabled = value;
        }

        m_bInMainScreen = value;

        if (!value)
            EventSystem.current.SetSelectedGameObject(null);
    }

    public void OnRandomPressed()
    {
        RamdomizeAvatar();
    }

    /// <summary>
    /// Takes the data of the other type before randomizing and puts it back afterwards: the Avatar
    /// section keeps its Team data and outfit sections keep the body. Only the Avatar section
    /// animates, and the new name follows the gender left by the randomizer.
    /// </summary>
    void RamdomizeAvatar(bool _bAnimate = true)
    {
        AvatarData avatarData;

        if (m_eCurrentSection == Section.Avatar)
        {
            avatarData = m_oCurrentAvatar.GetAllAvatarData(SuperAvatar.DataType.Team);
        }
        else
        {
            avatarData = m_oCurrentAvatar.GetAllAvatarData(SuperAvatar.DataType.Avatar);
            _bAnimate = false;
        }

        SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(m_oCurrentAvatar, _bAnimate);

        m_oCurrentAvatar.SetAvatarData(avatarData, false);

        SetCurrentName(NameGenerator.Instance.GetName(m_oCurrentAvatar.GetFloat("gender") == 0.0f));

        UpdatePanels();
    }

    void UpdatePanels()
    {
    }

    public void SetCurrentName(string avatarName)
    {
        m_sCurrentName = avatarName;
        m_avatarName.text = m_sCurrentName;
    }

    /// <summary>
    /// Cancel keeps the editor open; Save saves and leaves; the remaining choice leaves without
    /// saving.
    /// </summary>
    public void SaveChangesClosed()
    {
        if (!SceneSingleton<ConfirmationMessage>.Instance.GetCancel())
        {
            if (SceneSingleton<ConfirmationMessage>.Instance.GetSave())
            {
                OnSavePressed();
            }

            BackToMainMenu();
        }
    }

    /// <summary>
    /// In the Avatar section, the avatar is stored through AutoSaveAvatar on the way out; sections
    /// are switched off 0.5 s later by the coroutine kept in m_oTransitionDisabler.
    /// </summary>
    void BackToMainMenu()
    {
        if (m_eCurrentSection == Section.Avatar)
        {
            AutoSaveAvatar();
        }

        MiniCrestManager.Instance.SetAvatar(null);

        Singleton<EventManager>.Instance.TriggerEvent("AvatarEditorExit");

        m_oTransitionDisabler = StartCoroutine(disableScreenAfterTime(0.5f));

        m_oAvatarPlayer.SetFloat("gender", 0.0f);

        ResetDirty();
    }

    /// <summary>
    /// With a zero or negative time there is no yield, so the sections are switched off inside the
    /// StartCoroutine call.
    /// </summary>
    private IEnumerator disableScreenAfterTime(float fTime)
    {
        if (fTime > 0)
        {
            yield return new WaitForSeconds(fTime);
        }

        disableSections();
    }

    public void update()
    {
        if (!enabled)
        {
            return;
        }

        if (m_fSavedTextAnimTime > 0.0f)
        {
            m_fSavedTextAnimTime -= Time.deltaTime;
            m_oSavedText.gameObject.SetActive(m_fSavedTextAnimTime > 0);
            Color cTextColor = m_oSavedText.color;
            // Alpha is twice the remaining time, so from 2.0 it stays at or above 1 until 0.5 s
            // remain and then fades, e.g. 0.25 s left gives alpha 0.5.
            cTextColor.a = m_fSavedTextAnimTime * 2.0f;
            m_oSavedText.color = cTextColor;
        }

        // Runs at most once per dirty event: whichever outfit model is being edited passes its
        // shared Team controls to the other two, which render their textures again.
        if (m_bUpdateTeam && m_eCurrentSection != Section.Avatar)
        {
            AvatarData oData = m_oCurrentAvatar.GetAllAvatarData(SuperAvatar.DataType.Team);

            switch (m_eCurrentSection)
            {
                case Section.Outfit:
                    {
                        m_oAvatarAwayColors.GetCommonControlsFrom(oData);
                        m_oAvatarAwayColors.GetComponent<AvatarTextureController>().renderAgain();
                        m_oAvatarGoalkeeper.GetCommonControlsFrom(oData);
                        m_oAvatarGoalkeeper.GetComponent<AvatarTextureController>().renderAgain();
                        break;
                    }
                case Section.OutfitAwayColors:
                    {
                        m_oAvatarPlayer.GetCommonControlsFrom(oData);
                        m_oAvatarPlayer.GetComponent<AvatarTextureController>().renderAgain();
                        m_oAvatarGoalkeeper.GetCommonControlsFrom(oData);
                        m_oAvatarGoalkeeper.GetComponent<AvatarTextureController>().renderAgain();
                        break;
                    }
                case Section.OutfitGoalkeeper:
                    {
                        m_oAvatarAwayColors.GetCommonControlsFrom(oData);
                        m_oAvatarAwayColors.GetComponent<AvatarTextureController>().renderAgain();
                        m_oAvatarPlayer.GetCommonControlsFrom(oData);
                        m_oAvatarPlayer.GetComponent<AvatarTextureController>().renderAgain();
                        break;
                    }
            }

            m_bUpdateTeam = false;
        }

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            if (m_bInMainScreen)
            {
                if (m_eCurrentSection != Section.Avatar && m_bDirty)
                {
                    SceneSingleton<ConfirmationMessage>.Instance.AddMessage("Save changes?", SaveChangesClosed, ConfirmationMessage.ConfirmationButtons.SaveIgnoreCancel);
                }
                else
                {
                    BackToMainMenu();
                }
            }
            else
            {
                // While the color picker is open, cancel does not leave the category screen.
                if (!SceneSingleton<ColorPicker>.Instance.m_bIsOpen)
                {
                    m_oCurrentPanel.SetActive(false);
                    m_mainScreen.SetActive(true);
                    m_bInMainScreen = true;
                    SceneSingleton<TopButtons>.Instance.SetTopButtonsVisible(false);
                    SetModifiersVisible(false);
                    AudioHelper.PlayUIBack();
                }
            }
        }
        else if (m_bInMainScreen && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIRandom") && m_eCurrentSection != Section.Avatar && m_aoAvatarMovers[0].GetProgress() > 0.75f)
        {
            Section eSection = GetNextSection(m_eCurrentSection);
            enableSections(eSection);

            for (int i = 0; i < m_aoAvatarTransforms.Length; i++)
            {
                // Each transform moves to the rest pose of an index shifted by the section's
                // offset from Outfit. With three transforms and OutfitAwayColors (offset 1),
                // transform 0 moves to pose 2, 1 to 0 and 2 to 1; Outfit gives each its own pose
                // back.
                int iSrc = ((i - ((int)eSection - 1) + m_aoAvatarTransforms.Length) % m_aoAvatarTransforms.Length);
                m_aoAvatarMovers[i].Animate(m_aoAvatarPositions[iSrc], m_aoAvatarRotations[iSrc], 0.2f);
            }

            m_fAvatarZoom = 0.0f;
        }

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerAction("R3"))
        {
            m_oCurrentAvatar.transform.parent.localRotation = Quaternion.identity;
        }

        Vector2 input = SceneSingleton<RewiredManager>.Instance.GetRightStickV2();

        if (Mathf.Abs(input.x) > m_fThreshold)
        {
            // Removes the dead zone on either side and rescales: with threshold 0.25, an input of
            // 0.625 becomes 0.5 and -0.625 becomes -0.5; a full stick turns 120 degrees per second.
            input.x = (input.x - Mathf.Sign(input.x) * m_fThreshold) / (1 - m_fThreshold);

            m_oCurrentAvatar.transform.parent.Rotate(0.0f, -120.0f * input.x * Time.deltaTime, 0.0f);
        }

        if (Mathf.Abs(input.y) > m_fThreshold)
        {
            // The dead zone comes off either side, so pushing down zooms in as fast as up zooms out.
            input.y = (input.y - Mathf.Sign(input.y) * m_fThreshold) / (1 - m_fThreshold);

            // m_fAvatarZoom stays within 0 to 1; a full stick moves it across the whole range in a
            // third of a second, e.g. rescaled input -1 adds 3 per second.
            m_fAvatarZoom = Mathf.Clamp01(m_fAvatarZoom - input.y * Time.deltaTime * 3.0f);
            m_oCurrentAvatar.GetComponentInParent<GoldenAxe>().transform.localPosition = Vector3.Lerp(Vector3.zero, m_vPositionNear, m_fAvatarZoom);
        }
    }

    void ResetRotation()
    {
        m_oAvatarPlayer.transform.parent.localRotation = Quaternion.identity;
        m_oAvatarAwayColors.transform.parent.localRotation = Quaternion.identity;
        m_oAvatarGoalkeeper.transform.parent.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Reads the gender value already set on the avatar and loads the stored avatar and name for
    /// that gender, then records the inverted flag that activate reads back.
    /// </summary>
    public void GenderChanged()
    {
        bool bFemale = UnityUtils.approximately(m_oCurrentAvatar.GetFloat("gender"), 0.0f);

        SetAvatarControls(GameCommon.Instance.GetEditorAvatar(bFemale));
        SetCurrentName(GameCommon.Instance.GetEditorAvatarName(bFemale));

        GameCommon.Instance.m_editorLastAvatarFemale = !bFemale;
    }

    /// <summary>
    /// The stored avatar is keyed by whether gender is approximately 0, and
    /// m_editorLastAvatarFemale is saved as the opposite of that key.
    /// </summary>
    public void AutoSaveAvatar()
    {
        if (m_eCurrentSection == Section.Avatar)
        {
            bool bFemale = UnityUtils.approximately(m_oCurrentAvatar.GetFloat("gender"), 0.0f);

            // Last saved avatar character type
            GameCommon.Instance.m_editorLastAvatarFemale = !bFemale;

            // Last saved avatar name
            GameCommon.Instance.SetEditorAvatarName(bFemale, m_sCurrentName);

            // Last saved avatar controls
            GameCommon.Instance.SetEditorAvatar(bFemale, m_oCurrentAvatar.GetAvatarData());
        }
    }

    /// <summary>
    /// Clears the dirty state before applying data, then adds the editor kit again in the Avatar
    /// section, so a loaded avatar appears unchanged.
    /// </summary>
    public void SetAvatarControls(AvatarData controls)
    {
        ResetDirty();
        m_oCurrentAvatar.SetAvatarData(controls, false, false, true);
        SetTeamData();
    }

    public void EditorAvatarsLoaded()
    {
        m_loadButton.interactable = SceneSingleton<AvatarManager>.Instance.GetEditorAvatarsCount() > 0;
        Singleton<EventManager>.Instance.StopListening(AvatarManager.EVENT_EDITOR_AVATARS_LOADED, EditorAvatarsLoaded);
    }

    /// <summary>
    /// Only the Avatar section uses the editor kit loaded in initialize; outfit sections keep the
    /// Team data they already have.
    /// </summary>
    private void SetTeamData()
    {
        if (m_eCurrentSection == Section.Avatar)
        {
            m_oCurrentAvatar.SetTeamData(m_oAvatarEditorKit);
        }
    }

    /// <summary>
    /// The camera component is disabled before its object is deactivated and enabled only after the
    /// object is active again.
    /// </summary>
    public void ShowPlayerCamera(bool _bValue)
    {
        if (!_bValue)
        {
            m_oCamera3d.enabled = false;
        }
        m_oCamera3d.gameObject.SetActive(_bValue);
        if (_bValue)
        {
            m_oCamera3d.enabled = true;
        }
    }
}
