/*
 * Drives the menus by setting Rewired button and key states and stepping TestWorld frames. Results
 * are read from the EventSystem's selected object, the screen states in Scenes, the prompt objects
 * under MenuNavigation, and the save data. The press helpers all hold an input for one frame and
 * release it on the next, so each costs two frames. Tests that check persistence go back through
 * TestWorld.restart and read the reloaded SaveData. Tests that change global screen, quality or
 * language settings put them back in a finally block.
 */
using System.Collections.Generic;
using I2.Loc;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Issue 5: menus driven through the Rewired stand-in, dialogs, the on-screen keyboard, options, language, remaps and
// the Super Blast modifiers.
public class MenuTests
{
    static SaveData save { get { return SceneSingleton<DataManager>.Instance.m_saveData; } }
    static RewiredManager input { get { return SceneSingleton<RewiredManager>.Instance; } }
    /// <summary>
    /// Holds the name of the selected UI object, or null when nothing is selected.
    /// </summary>
    static string selected { get { GameObject o = EventSystem.current.currentSelectedGameObject; return o != null ? o.name : null; } }

    // An action pressed by a Rewired player: down in the next frame, then released.
    static void press(string _sAction, int _iPlayer = 0)
    {
        Player oPlayer = ReInput.players.GetPlayer(_iPlayer);
        oPlayer.SetButton(_sAction, true);
        TestWorld.step();
        oPlayer.SetButton(_sAction, false);
        TestWorld.step();
    }

    /// <summary>
    /// Goes through Rewired's keyboard controller rather than a player's actions, so remapped key
    /// bindings are what gets tested.
    /// </summary>
    static void pressKey(KeyCode _eKey)
    {
        ReInput.controllers.Keyboard.SetKey(_eKey, true);
        TestWorld.step();
        ReInput.controllers.Keyboard.SetKey(_eKey, false);
        TestWorld.step();
    }

    /// <summary>
    /// Sets a raw element index on the given joystick, independent of which player it is assigned
    /// to.
    /// </summary>
    static void pressPad(Joystick _oPad, int _iElement)
    {
        _oPad.SetButton(_iElement, true);
        TestWorld.step();
        _oPad.SetButton(_iElement, false);
        TestWorld.step();
    }

    static bool prompt(string _sName)
    {
        // Transform.Find returns null for a missing child, so a misnamed prompt fails with a null
        // reference instead of returning false.
        return SceneSingleton<MenuNavigation>.Instance.transform.Find(_sName).gameObject.activeSelf;
    }

    static void enter(MenuScreenState _oScreen)
    {
        // Two frames let the new screen activate and select its first element.
        Scenes.s_oMainMenu.ChangeState(_oScreen);
        TestWorld.step(2);
    }

    [Fact]
    public void DirectionsMoveSubmitEntersCancelReturnsAndPromptsFollowTheScreen()
    {
        TestWorld.boot();
        // Two frames after boot the main menu has selected its first element, Options.
        TestWorld.step(2);
        Assert.Equal("Options", selected);
        Assert.True(prompt("Continue"));
        Assert.False(prompt("Back"));
        Assert.True(SceneSingleton<MenuNavigation>.Instance.transform.Find("Continue/ContinueKey").gameObject.activeSelf);

        press("UIDown");
        Assert.Equal("SuperBlast", selected);
        press("UISubmit");
        // An extra frame lets the Super Blast screen finish activating before its selection and
        // prompts are read.
        TestWorld.step();
        Assert.True(Scenes.s_oSuperBlast.m_bActive);
        Assert.False(Scenes.s_oMainMenu.m_screen.activeSelf);
        Assert.Equal("LivingNet", selected);
        Assert.True(prompt("Back") && prompt("Select") && prompt("Continue"));

        // Cancel returns to the main menu with the selection back on SuperBlast, the entry that
        // was left.
        press("UICancel");
        TestWorld.step();
        Assert.True(Scenes.s_oMainMenu.m_bActive);
        Assert.False(Scenes.s_oSuperBlast.m_screen.activeSelf);
        Assert.False(prompt("Back"));
        Assert.Equal("SuperBlast", selected);
    }

    [Fact]
    public void PadTakesTheMenusOrJoinsOnlyAsAllowed()
    {
        TestWorld.boot();
        // AddJoystick creates a new pad that is not yet assigned to any player.
        Joystick oPad = ReInput.controllers.AddJoystick();
        Transform oContinue = SceneSingleton<MenuNavigation>.Instance.transform.Find("Continue");

        // In the menus a free pad takes the menu player's slot, and the prompts turn to pad buttons.
        pressPad(oPad, 13);
        // After the pad press, menu slot 0 reports id 1 and shows pad prompts; a UIStart on player
        // 0 switches back to id 0 and the key prompts.
        Assert.Equal(1, input.GetPlayer(0).id);
        Assert.True(oContinue.Find("ContinuePad").gameObject.activeSelf);
        Assert.False(oContinue.Find("ContinueKey").gameObject.activeSelf);
        press("UIStart");
        Assert.Equal(0, input.GetPlayer(0).id);
        Assert.True(oContinue.Find("ContinueKey").gameObject.activeSelf);

        // While joining is allowed it joins the next slot; the joining press is not an action.
        input.AllowPlayerJoining(true);
        // The button is held for one frame to check the join frame itself: player 1 joins, yet
        // UISubmit is not down for it.
        oPad.SetButton(6, true);
        TestWorld.step();
        Assert.True(input.IsPlayerJoined(1));
        Assert.False(input.GetActionDown(1, "UISubmit"));
        oPad.SetButton(6, false);
        TestWorld.step();
        // After release there are two players, and slot 7 is not joined.
        Assert.Equal(2, input.GetPlayerCount());
        Assert.False(input.IsPlayerJoined(7));

        // Once left, a match's required players keep the menus: the pad is ignored.
        input.PlayerLeaves(1);
        input.AllowPlayerJoining(false);
        input.RequirePlayingPlayers(true);
        pressPad(oPad, 6);
        Assert.Equal(1, input.GetPlayerCount());
        Assert.Equal(0, input.GetPlayer(0).id);

        // While inputs are locked for 1.0, a held UISubmit does not count as a menu player action.
        input.LockInputs(1.0f);
        ReInput.players.GetPlayer(0).SetButton("UISubmit", true);
        TestWorld.step();
        Assert.False(input.GetMenuPlayerAction("UISubmit"));
    }

    [Fact]
    public void ConfirmationYesRunsTheActionNoDoesNotAndQueuedMessagesFollow()
    {
        TestWorld.boot();
        ConfirmationMessage oMessage = SceneSingleton<ConfirmationMessage>.Instance;
        List<string> asDone = new List<string>();
        // Both messages are queued; each callback reads GetResult, so only a Yes answer adds to
        // the list.
        oMessage.AddMessage("First?", () => { if (oMessage.GetResult()) asDone.Add("first"); });
        oMessage.AddMessage("Second?", () => { if (oMessage.GetResult()) asDone.Add("second"); });
        TestWorld.step(2);
        Assert.Equal("First?", oMessage.m_message.text);
        // Yes is the selected button when a message opens.
        Assert.Equal("Yes", selected);

        // Submit answers the first message with Yes and brings up the queued second one.
        press("UISubmit");
        TestWorld.step(2);
        Assert.Equal(new[] { "first" }, asDone);
        Assert.Equal("Second?", oMessage.m_message.text);
        Assert.False(oMessage.IsFinished());

        // Cancel answers No, so the list is unchanged, and with the queue empty the dialog reports
        // finished.
        press("UICancel");
        TestWorld.step(2);
        Assert.Equal(new[] { "first" }, asDone);
        Assert.True(oMessage.IsFinished());

        // A message shown at once is also closed by the pad's cancel; one its action opens answers for itself.
        oMessage.AddMessage("Third?", () => { asDone.Add(oMessage.GetResult() ? "yes" : "no"); oMessage.AddMessage("Fourth?", () => asDone.Add(oMessage.GetResult() ? "yes" : "no")); });
        // One frame shows Third at once; its callback then queues Fourth from inside itself.
        TestWorld.step();
        press("UICancel");
        TestWorld.step(2);
        // Cancel answered Third with No, and Fourth is now showing; a second cancel answers it No
        // as well.
        Assert.Equal("no", asDone[1]);
        Assert.Equal("Fourth?", oMessage.m_message.text);
        press("UICancel");
        TestWorld.step(2);
        Assert.Equal(new[] { "first", "no", "no" }, asDone);
        Assert.True(oMessage.IsFinished());
    }

    [Fact]
    public void KeyboardTypesTheNameAndSendsEnteredOrCancel()
    {
        TestWorld.boot();
        VirtualKeyboard oKeyboard = SceneSingleton<VirtualKeyboard>.Instance;
        List<string> asEvents = new List<string>();
        // The listeners record the order and number of NameEntered and NameCancel events.
        Singleton<EventManager>.Instance.StartListening("NameEntered", () => asEvents.Add("entered"));
        Singleton<EventManager>.Instance.StartListening("NameCancel", () => asEvents.Add("cancel"));

        // The text starts empty, so all of it comes from the presses below.
        oKeyboard.SetInputText("");
        oKeyboard.ShowKeyboard(true);
        TestWorld.step();
        foreach (KeyCode eKey in new[] { KeyCode.B, KeyCode.O })
        {
            Input.SetKey(eKey, true);
            TestWorld.step();
            Input.SetKey(eKey, false);
        }
        // The two keys plus the on-screen B, a space and J give "Bob J". UIDelete removes the J
        // and UIStart raises NameEntered, leaving "Bob ".
        oKeyboard.m_aoLetters[oKeyboard.m_asLetters.IndexOf('B')].onClick.Invoke();
        oKeyboard.OnSpacePressed();
        oKeyboard.m_aoLetters[oKeyboard.m_asLetters.IndexOf('J')].onClick.Invoke();
        Assert.Equal("Bob J", oKeyboard.GetInputText());
        press("UIDelete");
        press("UIStart");
        Assert.Equal(new[] { "entered" }, asEvents);
        Assert.Equal("Bob ", oKeyboard.GetInputText());

        // Twenty characters at most; cancel keeps what was there before.
        oKeyboard.ShowKeyboard(true);
        TestWorld.step();
        // Twenty letters are typed and the text must hold exactly 20 characters.
        for (int i = 0; i < 20; i++)
            oKeyboard.OnLetterPressed("x");
        Assert.Equal(20, oKeyboard.GetInputText().Length);
        // OnCancelPressed raises NameCancel and restores the text held before this session, "Bob
        // ".
        oKeyboard.OnCancelPressed();
        Assert.Equal("Bob ", oKeyboard.GetInputText());
        TestWorld.step();
        // A third session types X and then leaves with the UICancel action; that also raises
        // NameCancel and keeps "Bob ".
        oKeyboard.ShowKeyboard(true);
        TestWorld.step();
        Input.SetKey(KeyCode.X, true);
        TestWorld.step();
        Input.SetKey(KeyCode.X, false);
        press("UICancel");
        Assert.Equal(new[] { "entered", "cancel", "cancel" }, asEvents);
        Assert.Equal("Bob ", oKeyboard.GetInputText());
    }

    [Fact]
    public void OptionsChangeTheSettingsAndAreSavedOnBack()
    {
        // The finally block puts back resolution and quality, which are global and outlive the
        // test.
        try
        {
            TestWorld.boot();
            enter(Scenes.s_oOptions);
            OptionsBehavior oOptions = Scenes.s_oOptions.GetComponent<OptionsBehavior>();
            // Music is selected first. One UIRight takes music to 0.8, and on the next row one
            // UILeft takes sound to 0.9.
            Assert.Equal("Music", selected);
            press("UIRight");
            Assert.Equal(0.8f, save.m_musicVolume, 3);
            press("UIDown");
            press("UILeft");
            Assert.Equal(0.9f, save.m_soundVolume, 3);
            // The rumble and quality controls take effect as soon as their values change, with no
            // confirmation step.
            oOptions.m_rumbleSlider.value = 0;
            Assert.False(save.m_rumble);
            oOptions.m_qualityLevel.value = 1;
            Assert.Equal(1, QualitySettings.GetQualityLevel());

            // Screen settings wait for Apply, which the prompts offer meanwhile.
            oOptions.m_resolutions.value = 0;
            // Resolution and fullscreen changes are only pending: after a frame the Apply prompt
            // shows and the width is still 1920 until submit applies 1280 windowed.
            oOptions.m_fullscreen.value = 0;
            TestWorld.step();
            Assert.True(prompt("Apply"));
            Assert.Equal(1920, Screen.width);
            press("UISubmit");
            Assert.Equal(1280, Screen.width);
            Assert.False(Screen.fullScreen);
            Assert.False(prompt("Apply"));

            // Cancel goes back to the main menu, which is where the options are saved.
            press("UICancel");
            Assert.True(Scenes.s_oMainMenu.m_bActive);

            // Back again, the resolution slider stops at the last resolution listed.
            enter(Scenes.s_oOptions);
            // On return the resolution slider shows index 0, the resolution applied above.
            Assert.Equal(0, oOptions.m_resolutions.value);
            // A value of 99 is clamped to the last listed resolution, whose label reads 1920x1080.
            oOptions.m_resolutions.value = 99;
            Assert.Equal("1920x1080", oOptions.m_resolutions.GetComponentInChildren<TextMeshProUGUI>().text);
            press("UICancel");

            // restart reloads the save, so every value changed above must have persisted.
            TestWorld.restart();
            Assert.Equal(0.8f, save.m_musicVolume, 3);
            Assert.Equal(0.9f, save.m_soundVolume, 3);
            Assert.False(save.m_rumble);
            Assert.Equal(1, save.m_qualityLevel);
            Assert.Equal(1280, save.m_resolutionWidth);
            Assert.False(save.m_fullscreen);
        }
        finally
        {
            Screen.SetResolution(1920, 1080, true);
            QualitySettings.SetQualityLevel(2);
        }
    }

    [Fact]
    public void LanguageChangesTheTextsAndIsSaved()
    {
        TestWorld.boot();
        try
        {
            enter(Scenes.s_oOptions);
            TextMeshProUGUI oTitle = Scenes.s_oOptions.m_screen.transform.Find("Title").GetComponent<TextMeshProUGUI>();
            LanguageSlider oLanguage = Scenes.s_oOptions.m_screen.GetComponentInChildren<LanguageSlider>();
            Assert.Equal("Options", oTitle.text);
            Assert.Equal("English", oLanguage.text.text);

            // Slider index 1 switches the current language to Spanish and retranslates the title
            // straight away.
            oLanguage.slider.value = 1;
            Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
            Assert.Equal("Opciones", oTitle.text);
            press("UICancel");

            // After the restart the saved language is Spanish, and the options screen opens in
            // Spanish with the slider on 1.
            TestWorld.restart();
            Assert.Equal("Spanish", save.m_language);
            enter(Scenes.s_oOptions);
            Assert.Equal("Opciones", Scenes.s_oOptions.m_screen.transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(1, Scenes.s_oOptions.m_screen.GetComponentInChildren<LanguageSlider>().slider.value);
        }
        finally
        {
            // The language is global, so it is reset even when an assertion fails.
            LocalizationManager.CurrentLanguage = "English";
        }
    }

    [Fact]
    public void KeyboardRemapBindsEachActionRefusesDuplicatesAndIsSaved()
    {
        TestWorld.boot();
        enter(Scenes.s_oOptions);
        // RemapPressed opens the keyboard remap screen; submit starts the sequence, which prompts
        // for UP first.
        Scenes.s_oOptions.GetComponent<OptionsBehavior>().RemapPressed();
        TestWorld.step(2);
        Assert.True(Scenes.s_oRemapKeyboard.m_bActive);

        press("UISubmit");
        TextMeshProUGUI oPrompt = Scenes.s_oRemapKeyboard.m_screen.transform.Find("Remapping/Text").GetComponent<TextMeshProUGUI>();
        Assert.Equal("Press a key for UP", oPrompt.text);
        KeyCode[] aeKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.N };
        for (int i = 0; i < aeKeys.Length; i++)
        {
            // Before the sixth action, SHOOT, Z is pressed again. Z is already bound to the fifth
            // action, so it is refused and the prompt stays on SHOOT.
            if (i == 5)
            {
                pressKey(KeyCode.Z);
                Assert.Equal("Press a key for SHOOT", oPrompt.text);
            }
            pressKey(aeKeys[i]);
        }
        // After ten accepted keys the prompt is hidden, and the pass label shows Z, the fifth key
        // bound.
        Assert.False(oPrompt.gameObject.activeInHierarchy);
        Assert.Equal("Z", Scenes.s_oRemapKeyboard.m_screen.transform.Find("padPass").GetComponent<TextMeshProUGUI>().text);

        // The new bindings work: Z fires action1, the unbound J does not, and UpArrow drives the
        // left vertical axis above 0.5.
        ReInput.controllers.Keyboard.SetKey(KeyCode.Z, true);
        TestWorld.step();
        Assert.True(input.GetActionDown(0, "action1"));
        ReInput.controllers.Keyboard.SetKey(KeyCode.Z, false);
        ReInput.controllers.Keyboard.SetKey(KeyCode.J, true);
        TestWorld.step();
        Assert.False(input.GetAction(0, "action1"));
        ReInput.controllers.Keyboard.SetKey(KeyCode.J, false);
        ReInput.controllers.Keyboard.SetKey(KeyCode.UpArrow, true);
        TestWorld.step();
        Assert.True(ReInput.players.GetPlayer(0).GetAxis("left vertical") > 0.5f);
        ReInput.controllers.Keyboard.SetKey(KeyCode.UpArrow, false);

        // Two cancels leave the remap screen and then the options; after restart the saved keys
        // must equal the array in binding order.
        press("UICancel");
        Assert.True(Scenes.s_oOptions.m_bActive);
        press("UICancel");
        TestWorld.restart();
        Assert.Equal(aeKeys, save.m_keyboardInputs);
    }

    [Fact]
    public void PadRemapRebindsTheFaceButtonsIsSavedAndResets()
    {
        TestWorld.boot();
        Joystick oPad = ReInput.controllers.AddJoystick();
        // Joining is opened only for the pad's press, so the pad becomes player 1, then closed
        // again.
        input.AllowPlayerJoining(true);
        pressPad(oPad, 13);
        input.AllowPlayerJoining(false);

        TextMeshProUGUI oText;
        GameObject oIcon;
        GameObject oOverlay = Scenes.buildPadRemapOverlay(Scenes.s_oCanvas, out oText, out oIcon);
        ControlRemapper oRemapper = new ControlRemapper();
        // Setup for player 1 in QuickMatch must succeed; Start opens on the Pass prompt.
        Assert.True(oRemapper.Setup(1, eGameMode.QuickMatch, oOverlay, oText, oIcon));
        oRemapper.Start();
        Assert.Equal("Pass", oText.text);
        // Y, X, (X again: refused), B, A for action1..4.
        foreach (int iElement in new[] { 9, 8, 8, 7, 6 })
        {
            // Update is called after each press so the remapper sees every press before the next
            // one; the repeated 8 is refused.
            pressPad(oPad, iElement);
            oRemapper.Update();
        }
        // After four accepted presses the remap is done and the remapped icon shows.
        Assert.False(oRemapper.IsRemapping());
        Assert.True(oIcon.activeSelf);

        // Element 9 now fires action1 and not action4. The save marks player 1 as remapped with
        // right 9, bottom 8, left 7 and top 6.
        oPad.SetButton(9, true);
        TestWorld.step();
        Assert.True(input.GetActionDown(1, "action1"));
        Assert.False(input.GetAction(1, "action4"));
        oPad.SetButton(9, false);
        TestWorld.step();
        Assert.True(save.m_controllerRemap[1].m_controllerRemapped);
        Assert.Equal(new[] { 9, 8, 7, 6 }, new[] { save.m_controllerRemap[1].m_remapRight, save.m_controllerRemap[1].m_remapBottom, save.m_controllerRemap[1].m_remapLeft, save.m_controllerRemap[1].m_remapTop });

        // ResetRemap hides the icon, and afterwards element 7 fires action1.
        oRemapper.ResetRemap();
        Assert.False(oIcon.activeSelf);
        oPad.SetButton(7, true);
        TestWorld.step();
        Assert.True(input.GetActionDown(1, "action1"));
        oPad.SetButton(7, false);
    }

    [Fact]
    public void SuperBlastModifiersAreChosenAndCleared()
    {
        TestWorld.boot();
        // Entering the Super Blast screen switches the game into blast mode; with nothing chosen,
        // Continue cannot be pressed.
        enter(Scenes.s_oSuperBlast);
        GameCommon oCommon = SceneSingleton<GameCommon>.Instance;
        BlastMenuBehavior oBlast = Scenes.s_oSuperBlast.GetComponent<BlastMenuBehavior>();
        Assert.True(oCommon.IsBlastMode());
        Assert.False(oBlast.m_continueButton.interactable);

        // The selected modifier shows its details; a press toggles it (and names Continue).
        Assert.Equal("The nets come alive and move along the goal line.", oBlast.m_details.text);
        // Submit toggles the selected LivingNet on and names the button Continue.
        press("UISubmit");
        Assert.Equal("Continue", oBlast.m_continueText.text);
        press("UIDown");
        Assert.Equal("The pitch tilts and bumps the ball around.", oBlast.m_details.text);
        press("UISubmit");
        // The list keeps modifiers in the order they were chosen, and each chosen modifier's
        // indicator is enabled.
        Assert.Equal(new[] { eSuperBlastElement.LivingNet, eSuperBlastElement.CrazyCourt }, oCommon.m_blastElements);
        Assert.True(oBlast.m_LivingNetOn.enabled && oBlast.m_crazyCourtOn.enabled);
        Assert.True(oBlast.m_continueButton.interactable);

        // Toggling both off again empties the list and disables Continue.
        press("UIUp");
        press("UISubmit");
        Assert.Equal(new[] { eSuperBlastElement.CrazyCourt }, oCommon.m_blastElements);
        Assert.False(oBlast.m_LivingNetOn.enabled);
        press("UIDown");
        press("UISubmit");
        Assert.Empty(oCommon.m_blastElements);
        Assert.False(oBlast.m_continueButton.interactable);

        // A mode chosen from the main menu starts without Super Blast.
        oCommon.SetGameModeTournament();
        // Choosing tournament mode also clears blast mode.
        Assert.False(oCommon.IsBlastMode());
        Assert.True(oCommon.IsTournament());
    }

    [Fact]
    public void SuperBlastContinueGoesThroughStageRulesTeamsAndVersusToItsMatch()
    {
        TestWorld.boot();
        // The quick match's settings, teams and sides chosen before stay remembered.
        SoccerMatchSettings oChosen = save.m_matchSettings;
        // These settings are written into the save before the Super Blast run, so the check after
        // restart can show the blast match left them alone.
        oChosen.m_iDifficulty = SoccerMatchSettings.eDifficulty.Hard;
        oChosen.m_iMatchLength = 5;
        oChosen.m_iStadiumType = 1;
        oChosen.m_iBallType = 2;
        oChosen.m_sVsTeamName0 = "Americas/Brazil";
        oChosen.m_sVsTeamName1 = "Americas/Argentina";
        oChosen.m_aiControlMode = new[] { 0, 1 };
        // Down and submit open Super Blast, and a second submit chooses LivingNet so Continue is
        // enabled.
        press("UIDown");
        press("UISubmit");
        TestWorld.step();
        press("UISubmit");
        // Continue is clicked through a pointer event rather than a submit.
        ExecuteEvents.Execute(Scenes.s_oSuperBlast.GetComponent<BlastMenuBehavior>().m_continueButton.gameObject,
            new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        // Each screen must be active after two frames; a submit moves on to the next.
        foreach (MenuScreenState oScreen in new[] { Scenes.s_oStageSelection, Scenes.s_oMatchRules, Scenes.s_oTeamSelection, Scenes.s_oVSScreen })
        {
            TestWorld.step(2);
            Assert.True(oScreen.m_bActive, oScreen.name);
            press("UISubmit");
        }
        // The manager and its match state are created after the scene load, so the test waits up
        // to 200 frames for both.
        for (int i = 0; i < 200 && (StateMachineSingleton<GameplayManager>.Instance == null || StateMachineSingleton<GameplayManager>.Instance.m_oMatchState == null); i++)
            TestWorld.step();
        Assert.Equal(Scenes.SUPER_BLAST, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(StateMachineSingleton<GameplayManager>.Instance.m_oMatchState);
        Assert.Equal(new[] { eSuperBlastElement.LivingNet }, SceneSingleton<GameCommon>.Instance.m_blastElements);

        // After restart, two downs and a submit open the quick match settings.
        TestWorld.restart();
        press("UIDown");
        press("UIDown");
        press("UISubmit");
        TestWorld.step(2);
        MatchSettingsBehavior oSettings = Scenes.s_oMatchSettings.GetComponent<MatchSettingsBehavior>();
        // The remembered difficulty, stadium 1 and ball 2 appear as Hard, the Arena preview and
        // the Star mesh, and the length slider sits on the index for 5 minutes.
        Assert.Equal(new[] { "Hard", "Arena", "Star" }, new[] { oSettings.m_oTextDifficulty.text, oSettings.m_oStadiumPreview.sprite.name, oSettings.m_oBallMeshFilter.sharedMesh.name });
        Assert.Equal(SoccerMatchSettings.getIndexOfTime(5), (int)oSettings.m_oSliderMatchLength.value);
        press("UISubmit");
        TestWorld.step(2);
        SelectTeamUI[] aoTeams = Scenes.s_oSelectTwoTeams.GetComponent<SelectTwoTeamsBehavior>().m_aoTeamSelector;
        // The remembered teams are offered again and the control modes are unchanged.
        Assert.Equal(new[] { "Brazil", "Argentina" }, new[] { aoTeams[0].m_oSelectedTeam.m_oName, aoTeams[1].m_oSelectedTeam.m_oName });
        Assert.Equal(new[] { 0, 1 }, save.m_matchSettings.m_aiControlMode);
    }

    [Fact]
    public void OptionSelectorStepsWithinItsRangeWithoutCycling()
    {
        TestWorld.boot();
        // The selector is built under the main menu screen, with vertical navigation so left and
        // right do not move the selection elsewhere.
        ButtonSelector oSelector = Scenes.buildButtonSelector(Scenes.s_oMainMenu.m_screen.transform, "Selector");
        oSelector.GetComponent<Button>().navigation = new Navigation { mode = Navigation.Mode.Vertical };
        oSelector.m_bCycleOptions = false;
        oSelector.m_oArrowRight = new GameObject("Right");
        oSelector.setOptions(new List<string> { "a", "b", "c" });
        // Clamped to 0..2 without cycling, with the last option, "c", selected.
        oSelector.setClamp(new Vector2Int(0, 2));
        Assert.True(oSelector.setSelectedOption(2));
        EventSystem.current.SetSelectedGameObject(oSelector.gameObject);

        // UIRight at the top stays on "c" and hides the right arrow; UILeft moves to "b" and shows
        // it again.
        press("UIRight");
        Assert.Equal("c", oSelector.getSelectedOption());
        Assert.False(oSelector.m_oArrowRight.activeSelf);
        press("UILeft");
        Assert.Equal("b", oSelector.getSelectedOption());
        Assert.True(oSelector.m_oArrowRight.activeSelf);
    }

    // A CPU match started in a stadium from the host's builder, played on to its kick-off; its gameplay camera.
    static GameplayCamera kickOff()
    {
        // Teams 0 and 1 from the team manager are put into the settings before
        // StartMatchWithSettings starts the match.
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings(true);
        oSettings.m_oSoccerTeam0 = SceneSingleton<SoccerTeamManager>.Instance.getTeams()[0];
        oSettings.m_oSoccerTeam1 = SceneSingleton<SoccerTeamManager>.Instance.getTeams()[1];
        new GameObject("Start").AddComponent<StartMatchWithSettings>().play();
        // The null-conditional chain treats a manager or KickOff state that does not exist yet as
        // not ready; the wait lasts up to 900 frames.
        for (int i = 0; i < 900 && !(StateMachineSingleton<GameplayManager>.Instance?.m_oKickOff?.m_bActive ?? false); i++)
            TestWorld.step();
        return StateMachineSingleton<GameplayManager>.Instance.m_oGameplayCamera;
    }

    [Fact]
    public void CameraFOVLevelSetOnThePauseScreenMovesTheCameraAndIsSaved()
    {
        TestWorld.boot(30);
        GameplayCamera oCamera = kickOff();
        press("pause");
        Assert.True(Scenes.s_oPauseScreen.activeSelf);
        // On the pause screen one UIRight raises the camera's FOV level by one. The camera takes
        // that level's field of view, and the save records the level.
        int iLevel = oCamera.getFOVLevel() + 1;
        press("UIRight");
        Assert.Equal(iLevel, oCamera.getFOVLevel());
        Assert.Equal(oCamera.m_afFovLevels[iLevel], oCamera.getCamera().fieldOfView);
        Assert.Equal(iLevel, save.m_iCameraFOVLevel);

        // On disk with the game's next save; the next start's match camera takes it up.
        SceneSingleton<DataManager>.Instance.SaveGame();
        TestWorld.restart(30);
        Assert.Equal(oCamera.m_afFovLevels[iLevel], kickOff().getCamera().fieldOfView);
    }
}
