/*
 * Builds the menu scene's input objects and menu screens in code and wires them together.
 * buildInputMenus first adds the two managers under s_oManagers and the Rewired input module on
 * the scene's EventSystem. It then builds the shared prompts bar, confirmation pop-up and
 * on-screen keyboard under the canvas, and finally each screen state. Screens are built leaves
 * first: the remap state is handed to the options screen, and the options and Super Blast states
 * are stored in static fields that buildMainMenuScreen reads for its event transitions. Small
 * helpers place UI children at local offsets, make labelled buttons and whole-number sliders, and
 * give pop-up rows explicit left/right navigation.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired.Integration.UnityUI;
//====================================================================================================================
// The menu scene's input and menu objects: the input and session managers (persistent), the UI input module, the
// button prompts bar, the confirmation pop-up, the on-screen keyboard, and the main menu, options, keyboard remap and
// Super Blast screens.
public static partial class Scenes
{
    /// <summary>
    /// Screen states kept in fields so that the main menu builder, which runs after them, can use
    /// them as targets of its event transitions.
    /// </summary>
    public static MenuScreenState s_oOptions;
    public static MenuScreenState s_oRemapKeyboard;
    public static MenuScreenState s_oSuperBlast;

    //====================================================================================================================
    public static void buildInputMenus()
    {
        sceneNode(s_oManagers.transform, "RewiredManager", typeof(RewiredManager));
        sceneNode(s_oManagers.transform, "GameCommon", typeof(GameCommon));
        // The scene must already hold an EventSystem, because the input module is added to that
        // object; with none found, FindObjectOfType returns null and this chain throws.
        UnityEngine.Object.FindObjectOfType<EventSystem>().gameObject.AddComponent<RewiredStandaloneInputModule>();
        sceneNode(s_oCanvas, "SliderNavigation", typeof(SliderNavigation));

        buildMenuNavigation(s_oCanvas);
        buildConfirmationMessage(s_oCanvas);
        buildVirtualKeyboard(s_oCanvas);

        // Order matters here. The remap state must exist before the options screen that links to
        // it. The options and Super Blast states must also be stored before buildMainMenuScreen
        // reads s_oOptions and s_oSuperBlast; built later, its transitions would target null.
        s_oRemapKeyboard = buildRemapKeyboardScreen();
        s_oOptions = buildOptionsScreen(s_oRemapKeyboard);
        s_oSuperBlast = buildSuperBlastScreen();
        buildMainMenuScreen(s_oMainMenu);
    }
    //====================================================================================================================
    static T uiChild<T>(Transform _oParent, string _sName, float _fY = 0.0f, float _fX = 0.0f) where T : Component
    {
        GameObject o = uiNode(_oParent, _sName, typeof(T));
        o.transform.localPosition = new Vector3(_fX, _fY, 0.0f);
        return o.GetComponent<T>();
    }
    //====================================================================================================================
    // A button with its label; _oClick is the listener the scene wires to it.
    public static Button buildButton(Transform _oParent, string _sName, float _fY, Action _oClick = null, float _fX = 0.0f)
    {
        Button oButton = uiChild<Button>(_oParent, _sName, _fY, _fX);
        // The label is a child named Text whose text is the button's own name, so the shown word
        // and the object name always match.
        uiChild<TextMeshProUGUI>(oButton.transform, "Text").text = _sName;
        // Wrapped in a lambda because onClick takes a UnityAction rather than a System.Action;
        // with no action given, the button is left unwired here, as the Super Blast buttons are
        // until their own listener is added.
        if (_oClick != null)
            oButton.onClick.AddListener(() => _oClick());
        return oButton;
    }
    //====================================================================================================================
    // A slider moved only by SliderNavigation (left/right) and navigated up/down.
    static CustomSlider buildSlider(Transform _oParent, string _sName, float _fY, float _fMax)
    {
        CustomSlider oSlider = uiChild<CustomSlider>(_oParent, _sName, _fY);
        // Whole numbers turn the slider into discrete steps up to _fMax; a top value of 1 leaves
        // two positions, which makes a toggle.
        oSlider.wholeNumbers = true;
        oSlider.maxValue = _fMax;
        return oSlider;
    }
    //====================================================================================================================
    static MenuCanvas addCanvas(GameObject _oScreen, MenuNavigation.Button _iButtons, bool _bPopUp = false)
    {
        // The buttons value is a flags combination of MenuNavigation.Button, the prompts the bar
        // shows for this screen; the pop-up flag marks a screen that sits over another.
        MenuCanvas oCanvas = _oScreen.AddComponent<MenuCanvas>();
        oCanvas.m_iNavigationButtons = _iButtons;
        oCanvas.m_isPopUp = _bPopUp;
        return oCanvas;
    }
    //====================================================================================================================
    // The prompts bar: a child named after each MenuNavigation.Button, with its pad and its keyboard prompt.
    public static MenuNavigation buildMenuNavigation(Transform _oParent)
    {
        MenuNavigation oNavigation = uiChild<MenuNavigation>(_oParent, "MenuNavigation");
        // One prompt per enum name, so a new MenuNavigation.Button member gets its prompt child
        // here; each prompt holds a pad child and a key child, and only the key child gets a text.
        foreach (string sName in Enum.GetNames(typeof(MenuNavigation.Button)))
        {
            GameObject oPrompt = uiNode(oNavigation.transform, sName);
            uiNode(oPrompt.transform, sName + "Pad", typeof(MenuNavigationButton));
            MenuNavigationKey oKey = uiChild<MenuNavigationKey>(oPrompt.transform, sName + "Key");
            oKey.m_oText = uiChild<TextMeshProUGUI>(oKey.transform, "Text");
        }
        return oNavigation;
    }
    //====================================================================================================================
    public static ConfirmationMessage buildConfirmationMessage(Transform _oParent)
    {
        ConfirmationMessage oMessage = uiChild<ConfirmationMessage>(_oParent, "ConfirmationMessage");
        // Everything shown lives under this Screen child, and it is this child that is activated
        // and deactivated, not the ConfirmationMessage object.
        oMessage.m_screen = uiNode(oMessage.transform, "Screen");
        MenuCanvas oCanvas = addCanvas(oMessage.m_screen, MenuNavigation.Button.Continue | MenuNavigation.Button.Back, true);
        // The message sits 100 units above the button rows, which all lie at y 0 under Screen.
        oMessage.m_message = uiChild<TextMeshProUGUI>(oMessage.m_screen.transform, "Message", 100.0f);

        // Three button rows share the same height under Screen: Yes/No, a single Ok, and
        // Save/Ignore/Cancel. Yes is the canvas's first item.
        oMessage.m_buttonsYesNo = uiNode(oMessage.m_screen.transform, "YesNo");
        oCanvas.firstItem = buildButton(oMessage.m_buttonsYesNo.transform, "Yes", 0.0f, oMessage.Accept, -100.0f);
        // Each row's buttons lead only to each other (the screen's buttons lie under the pop-up).
        linkRow(oCanvas.firstItem, buildButton(oMessage.m_buttonsYesNo.transform, "No", 0.0f, oMessage.Cancel, 100.0f));
        oMessage.m_buttonsOk = uiNode(oMessage.m_screen.transform, "Ok");
        // A one-button row gets no neighbour on either side, so left and right input keeps
        // OkButton selected.
        linkRow(buildButton(oMessage.m_buttonsOk.transform, "OkButton", 0.0f, oMessage.Accept));
        oMessage.m_buttonsSaveIgnoreCancel = uiNode(oMessage.m_screen.transform, "SaveIgnoreCancel");
        // Traced through linkRow: Save links only right to Ignore, Ignore links both ways, and
        // Cancel links only left to Ignore. The x offsets -200, 0 and 200 spread the three evenly.
        linkRow(buildButton(oMessage.m_buttonsSaveIgnoreCancel.transform, "Save", 0.0f, oMessage.Save, -200.0f),
            buildButton(oMessage.m_buttonsSaveIgnoreCancel.transform, "Ignore", 0.0f, oMessage.Ignore),
            buildButton(oMessage.m_buttonsSaveIgnoreCancel.transform, "Cancel", 0.0f, oMessage.Cancel, 200.0f));

        // Built hidden, so the pop-up shows nothing until its Screen child is activated.
        oMessage.m_screen.SetActive(false);
        return oMessage;
    }
    //====================================================================================================================
    // Explicit navigation along a row: left and right to the neighbours, nothing beyond.
    static void linkRow(params Selectable[] _aoRow)
    {
        // Up and down are never set, so in Explicit mode vertical input cannot leave the row, such
        // as into the screen lying under the pop-up.
        for (int i = 0; i < _aoRow.Length; i++)
            _aoRow[i].navigation = new Navigation { mode = Navigation.Mode.Explicit,
                selectOnLeft = i > 0 ? _aoRow[i - 1] : null, selectOnRight = i + 1 < _aoRow.Length ? _aoRow[i + 1] : null };
    }
    //====================================================================================================================
    public static VirtualKeyboard buildVirtualKeyboard(Transform _oParent)
    {
        // Kept active off screen, where its animator's idle state leaves it.
        VirtualKeyboard oKeyboard = uiChild<VirtualKeyboard>(_oParent, "VirtualKeyboard", -5000.0f);
        // The number of letter keys comes from this string's length, 31 characters, and
        // m_aoLetters is sized from it below.
        oKeyboard.m_asLetters = "QWERTYUIOPASDFGHJKLÑZXCVBNM.,_/";
        oKeyboard.m_oKeyboard = uiNode(oKeyboard.transform, "Keyboard", typeof(Animator));
        // The Animator kept is the one on the Keyboard child, under which the input text and every
        // key are placed.
        oKeyboard.m_aKeyboard = oKeyboard.m_oKeyboard.GetComponent<Animator>();
        Transform oKeys = oKeyboard.m_oKeyboard.transform;
        oKeyboard.m_oInputText = uiChild<TextMeshProUGUI>(oKeys, "InputText", 100.0f);

        oKeyboard.m_aoLetters = new Button[oKeyboard.m_asLetters.Length];
        // Keys run ten to a row at 50-unit steps. Key 23 lands in row 2, column 3, at (150, -100).
        // With 31 keys the last row holds only key 30, at (0, -150), just above the control row at
        // -200.
        for (int i = 0; i < oKeyboard.m_aoLetters.Length; i++)
            oKeyboard.m_aoLetters[i] = buildButton(oKeys, "Key" + i, -(i / 10) * 50.0f, null, (i % 10) * 50.0f);
        // The control row at y -200 runs Shift 0, Space 100, Backspace 200, Enter 300 and Cancel
        // 400; Cancel is the only one not kept in a field.
        oKeyboard.m_oSpacebar = buildButton(oKeys, "Space", -200.0f, oKeyboard.OnSpacePressed, 100.0f);
        oKeyboard.m_oBackspace = buildButton(oKeys, "Backspace", -200.0f, oKeyboard.OnBackspacePressed, 200.0f);
        oKeyboard.m_oShift = buildButton(oKeys, "Shift", -200.0f, oKeyboard.OnShiftPressed, 0.0f);
        oKeyboard.m_oEnter = buildButton(oKeys, "Enter", -200.0f, oKeyboard.OnEnterPressed, 300.0f);
        buildButton(oKeys, "Cancel", -200.0f, oKeyboard.OnCancelPressed, 400.0f);
        // Three images under the Shift button, each named after the eShiftState value 0 to 2; the
        // count 3 is written here rather than read from the enum.
        oKeyboard.m_aoShiftImages = new GameObject[3];
        for (int i = 0; i < 3; i++)
            oKeyboard.m_aoShiftImages[i] = uiNode(oKeyboard.m_oShift.transform, ((VirtualKeyboard.eShiftState)i).ToString(), typeof(Image));
        return oKeyboard;
    }
    //====================================================================================================================
    // The main menu's buttons call MenuHelper: each triggers the event that its screen's transition listens to.
    public static void buildMainMenuScreen(MenuScreenState _oMainMenu)
    {
        GameObject oScreen = _oMainMenu.m_screen;
        MenuHelper oHelper = sceneNode(oScreen.transform, "MenuHelper", typeof(MenuHelper)).GetComponent<MenuHelper>();
        // Only the Continue prompt is shown; the main menu has no Back.
        MenuCanvas oCanvas = addCanvas(oScreen, MenuNavigation.Button.Continue);
        oCanvas.firstItem = buildButton(oScreen.transform, "Options", 0.0f, () => oHelper.TriggerEvent("Options"));
        buildButton(oScreen.transform, "SuperBlast", -100.0f, () =>
        {
            // The game mode is set before the event is triggered, so the quick-match mode is
            // already in place when the SuperBlast transition fires.
            oHelper.SetGameModeQuickMatch();
            oHelper.TriggerEvent("SuperBlast");
        });
        // The screens of other areas listen to these events where they are built.
        buildButton(oScreen.transform, "Players", -600.0f, () => oHelper.TriggerEvent("Players"));
        buildButton(oScreen.transform, "Achievements", -700.0f, () => oHelper.TriggerEvent("Achievements"));
        buildButton(oScreen.transform, "Training", -800.0f, () => oHelper.TriggerEvent("Training"));
        buildButton(oScreen.transform, "Formations", -900.0f, () => oHelper.TriggerEvent("Formations"));
        // These targets are read from the static fields, which buildInputMenus fills before
        // calling this method.
        addEventTransition(_oMainMenu, "Options", s_oOptions);
        addEventTransition(_oMainMenu, "SuperBlast", s_oSuperBlast);
        // Training: a state that plays the training launch, which loads the prototype scene.
        State oTraining = add<State>("Training", s_oMenuMachine.transform);
        // The Training state is added under s_oMenuMachine rather than under a screen, and carries
        // only the launch component.
        oTraining.gameObject.AddComponent<LaunchTrainingEvent>();
        addEventTransition(_oMainMenu, "Training", oTraining);
    }
    //====================================================================================================================
    static void addEventTransition(State _oState, string _sEvent, State _oTarget)
    {
        // One EventTransition component per event, on the source state's own object, so a state
        // can hold several of them side by side.
        EventTransition oTransition = _oState.gameObject.AddComponent<EventTransition>();
        oTransition.m_sEvent = _sEvent;
        oTransition.m_oTargetState = _oTarget;
    }
    //====================================================================================================================
    public static MenuScreenState buildOptionsScreen(State _oRemapState)
    {
        MenuScreenState oState = addScreen("Options");
        OptionsBehavior oOptions = oState.gameObject.AddComponent<OptionsBehavior>();
        oOptions.m_oRemapState = _oRemapState;
        Transform oScreen = oState.m_screen.transform;
        // The prompts are the behaviour's: Apply shows while the screen settings wait for it.
        MenuCanvas oCanvas = addCanvas(oState.m_screen, 0);

        // BasicLocalize and the TextMeshProUGUI it localizes share one object, with the category
        // and term set just below.
        BasicLocalize oTitle = uiChild<BasicLocalize>(oScreen, "Title", 300.0f);
        oTitle.gameObject.AddComponent<TextMeshProUGUI>();
        oTitle.m_sCategory = "menus and UIs";
        oTitle.m_sTerm = "options";

        // Rows step down 50 units from 300: music 200, sound 150, rumble 100, fullscreen 50,
        // quality 0, resolution -50, language -100, then Apply at -150 and Remap at -200. The top
        // values are 10 for music and sound, 1 for rumble and fullscreen, and 5 for quality.
        oOptions.m_musicSlider = buildSlider(oScreen, "Music", 200.0f, 10.0f);
        oCanvas.firstItem = oOptions.m_musicSlider;
        oOptions.m_soundSlider = buildSlider(oScreen, "Sound", 150.0f, 10.0f);
        oOptions.m_rumbleSlider = buildSlider(oScreen, "Rumble", 100.0f, 1.0f);
        oOptions.m_fullscreen = buildSlider(oScreen, "Fullscreen", 50.0f, 1.0f);
        oOptions.m_qualityLevel = buildSlider(oScreen, "Quality", 0.0f, 5.0f);

        // Built with a top value of 0. The attached ResolutionsSlider is given the slider and a
        // Label child for its text.
        oOptions.m_resolutions = buildSlider(oScreen, "Resolution", -50.0f, 0.0f);
        ResolutionsSlider oResolutions = oOptions.m_resolutions.gameObject.AddComponent<ResolutionsSlider>();
        oResolutions.m_slider = oOptions.m_resolutions;
        oResolutions.m_text = uiChild<TextMeshProUGUI>(oResolutions.transform, "Label");

        // Built the same way as the resolution row, with a top value of 0 and a LanguageSlider
        // given the slider and a Label child.
        CustomSlider oLanguage = buildSlider(oScreen, "Language", -100.0f, 0.0f);
        LanguageSlider oLanguageSlider = oLanguage.gameObject.AddComponent<LanguageSlider>();
        oLanguageSlider.slider = oLanguage;
        oLanguageSlider.text = uiChild<TextMeshProUGUI>(oLanguage.transform, "Label");

        // Remap goes through the behaviour, which holds the remap state passed into this method.
        buildButton(oScreen, "Apply", -150.0f, oOptions.ApplyGraphicsOptions);
        buildButton(oScreen, "Remap", -200.0f, oOptions.RemapPressed);
        return oState;
    }
    //====================================================================================================================
    public static MenuScreenState buildRemapKeyboardScreen()
    {
        MenuScreenState oState = addScreen("RemapKeyboard");
        RemapKeyboardBehavior oRemap = oState.gameObject.AddComponent<RemapKeyboardBehavior>();
        Transform oScreen = oState.m_screen.transform;
        // The canvas is not kept, since this screen sets no first item.
        addCanvas(oState.m_screen, MenuNavigation.Button.Back | MenuNavigation.Button.Change);

        // One text per remappable input, stacked 50 units apart and named from m_inputNames at the
        // same index, so m_inputNames needs at least as many entries as m_inputs.
        TextMeshProUGUI[] aoTexts = new TextMeshProUGUI[RemapKeyboardBehavior.m_inputs.Length];
        for (int i = 0; i < aoTexts.Length; i++)
            aoTexts[i] = uiChild<TextMeshProUGUI>(oScreen, RemapKeyboardBehavior.m_inputNames[i], -i * 50.0f);
        // The behaviour's references are set through setSerialized by field name instead of being
        // assigned directly, so renaming those fields means changing these strings.
        setSerialized(oRemap, "m_inputTexts", aoTexts);
        GameObject oRemapping = uiNode(oScreen, "Remapping");
        setSerialized(oRemap, "m_remappingScreen", oRemapping);
        setSerialized(oRemap, "m_remappingText", uiChild<TextMeshProUGUI>(oRemapping.transform, "Text"));
        // The Remapping overlay starts hidden.
        oRemapping.SetActive(false);
        return oState;
    }
    //====================================================================================================================
    // The pad remap overlay of the versus screen, for its ControlRemapper: the screen, its prompt, the custom-pad icon.
    public static GameObject buildPadRemapOverlay(Transform _oParent, out TextMeshProUGUI _oText, out GameObject _oCustomIcon)
    {
        // The custom-pad icon is a child of _oParent rather than of the overlay, so hiding the
        // overlay leaves the icon as it is; both start hidden.
        GameObject oScreen = uiNode(_oParent, "PadRemap");
        _oText = uiChild<TextMeshProUGUI>(oScreen.transform, "Text");
        _oCustomIcon = uiNode(_oParent, "CustomController", typeof(Image));
        oScreen.SetActive(false);
        _oCustomIcon.SetActive(false);
        return oScreen;
    }
    //====================================================================================================================
    // The modifiers: a button each, in eSuperBlastElement order, with its "on" mark, showing its details when selected;
    // then Continue, to the legacy flow (buildLegacyMatchScreens).
    public static MenuScreenState buildSuperBlastScreen()
    {
        MenuScreenState oState = addScreen("SuperBlast");
        // A quick match from the main menu: out of any competition left current (not on the main menu itself, which
        // the game comes back to from a competition's match).
        oState.gameObject.AddComponent<ClearCurrentTournament>();
        BlastMenuBehavior oBlast = oState.gameObject.AddComponent<BlastMenuBehavior>();
        Transform oScreen = oState.m_screen.transform;
        MenuCanvas oCanvas = addCanvas(oState.m_screen, MenuNavigation.Button.Back | MenuNavigation.Button.Select | MenuNavigation.Button.Continue);

        // The loop starts at LivingNet and fills aoOn by enum value, so buttons and their On marks
        // follow the enum order, and the fixed indices 0 to 8 below must match that order.
        Image[] aoOn = new Image[(int)eSuperBlastElement.Count];
        for (eSuperBlastElement e = eSuperBlastElement.LivingNet; e < eSuperBlastElement.Count; e++)
        {
            // Rows are stacked 50 units apart by enum value; the element with value 3 sits at y
            // -150.
            Button oButton = buildButton(oScreen, e.ToString(), -(int)e * 50.0f);
            BlastCategory oCategory = oButton.gameObject.AddComponent<BlastCategory>();
            oCategory.m_SuperBlastElement = e;
            // oCategory is declared inside the loop, so each listener captures its own category
            // rather than the last one built.
            oButton.onClick.AddListener(() => oBlast.ButtonPressed(oCategory));
            // A Select entry on an EventTrigger runs ButtonSelected each time the button becomes
            // the selected object.
            EventTrigger.Entry oSelect = new EventTrigger.Entry { eventID = EventTriggerType.Select };
            oSelect.callback.AddListener(_ => oBlast.ButtonSelected(oCategory));
            oButton.gameObject.AddComponent<EventTrigger>().triggers.Add(oSelect);
            aoOn[(int)e] = uiChild<Image>(oButton.transform, "On");
            if (e == eSuperBlastElement.LivingNet)
                oCanvas.firstItem = oButton;
        }
        oBlast.m_LivingNetOn = aoOn[0];
        oBlast.m_crazyCourtOn = aoOn[1];
        oBlast.m_FunkyDucksOn = aoOn[2];
        oBlast.m_PadelWallsOn = aoOn[3];
        oBlast.m_BiggerCourtOn = aoOn[4];
        oBlast.m_SuperTieBreakBlastOn = aoOn[5];
        oBlast.m_ExhaustionOn = aoOn[6];
        oBlast.m_FastBallOn = aoOn[7];
        oBlast.m_MultiballOn = aoOn[8];
        oBlast.m_details = uiChild<TextMeshProUGUI>(oScreen, "Details", 100.0f);
        // Continue sits at -500, below the element rows. Its label is fetched with inactive
        // children included, since GetComponentInChildren(true) searches those too.
        oBlast.m_continueButton = buildButton(oScreen, "Continue", -500.0f, oBlast.NextPressed);
        oBlast.m_continueText = oBlast.m_continueButton.GetComponentInChildren<TextMeshProUGUI>(true);
        return oState;
    }
}
