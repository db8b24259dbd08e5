/*
 * xUnit tests drive the player editor the way a user would. Each test boots the test world and
 * reaches the editor through the menus or AvatarEditor.loadWithConfig. It then feeds Rewired
 * actions for player 0 and button clicks, advancing frames with TestWorld.step after each input so
 * the scene can react. The editor, avatar manager and dialog are read through static properties
 * that fetch the scene singletons on every use. Persistence is checked with TestWorld.restart,
 * after which only stored data can explain what the editor shows, while copyAvatar and show build
 * avatars outside the editor so their controls and resources can be set up before they wake.
 */
using System.IO;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Issue 7: the player (avatar) editor, driven through its screen: a new player, a team's kits, the dirty check.
public class AvatarTests
{
    /// <summary>
    /// Each of these looks the singleton up again on every use instead of caching it, so after
    /// TestWorld.restart they reach whatever instance is current then.
    /// </summary>
    static AvatarEditor editor { get { return SceneSingleton<AvatarEditor>.Instance; } }
    /// <summary>
    /// The editor's current avatar is not fixed: in team mode the tests expect UIRandom to move it
    /// from the player avatar to the away avatar and then to the goalkeeper avatar.
    /// </summary>
    static SuperAvatar avatar { get { return editor.m_oCurrentAvatar; } }
    static AvatarManager avatars { get { return SceneSingleton<AvatarManager>.Instance; } }
    static ConfirmationMessage message { get { return SceneSingleton<ConfirmationMessage>.Instance; } }

    /// <summary>
    /// Holds the action down for one step and releases it on the next, so each call is one complete
    /// press costing two frames; callers that need more settling add their own steps.
    /// </summary>
    static void press(string _sAction)
    {
        Player oPlayer = ReInput.players.GetPlayer(0);
        oPlayer.SetButton(_sAction, true);
        TestWorld.step();
        oPlayer.SetButton(_sAction, false);
        TestWorld.step();
    }

    static void click(Transform _oRoot, string _sPath)
    {
        // Invokes the listeners directly, so unlike a pointer click, which goes through
        // Button.Press, it does not check that the button is active or interactable; two steps
        // follow for the result to show.
        _oRoot.Find(_sPath).GetComponent<Button>().onClick.Invoke();
        TestWorld.step(2);
    }

    // From the main menu, with the pad: down to Players, then down to its New Player button (or the player selected on
    // entry, picked).
    static void newPlayer(bool _bNew = true)
    {
        TestWorld.step(2);
        // Six downs must land exactly on Players from the selection the main menu starts with, or
        // the assert below fails.
        for (int i = 0; i < 6; i++)
            press("UIDown");
        Assert.Equal("Players", EventSystem.current.currentSelectedGameObject.name);
        press("UISubmit");
        TestWorld.step(2);
        Assert.True(Scenes.s_oPlayers.m_bActive);
        // Stops as soon as NewPlayer is selected, after at most four moves; with _bNew false it
        // never runs, so whatever is selected on entry, expected to be Group, is submitted.
        for (int i = 0; i < 4 && _bNew && EventSystem.current.currentSelectedGameObject.name != "NewPlayer"; i++)
            press("UIDown");
        Assert.Equal(_bNew ? "NewPlayer" : "Group", EventSystem.current.currentSelectedGameObject.name);
        press("UISubmit");
        TestWorld.step(2);
        Assert.True(Scenes.s_oAvatarEditor.m_bActive);
    }

    static void open(SoccerTeam _oTeam, int _iMember, AvatarEditor.Section _eSection)
    {
        // The team, member index and section are handed over before the state change, so the
        // editor opens already set up; the tests pass a null team with Section.Avatar for a free
        // player.
        AvatarEditor.loadWithConfig(_oTeam, _iMember, _eSection);
        Scenes.s_oMainMenu.ChangeState(Scenes.s_oAvatarEditor);
        TestWorld.step(2);
    }

    static Transform category(CustomizableCategoriesEnum _eCategory)
    {
        // Array.Find returns null when no screen has the category, and reading transform then
        // throws, failing the test at this point.
        return System.Array.Find(editor.m_categoriesScreens, o => o.GetComponent<CustomizableCategory>().category == _eCategory).transform;
    }

    // The category's asset button showing the asset.
    static Button assetButton(CustomizableCategoriesEnum _eCategory, string _sAsset)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so only buttons
        // on active objects are searched; null is returned when none shows the asset, and the
        // caller's onClick then throws.
        foreach (AssetButton oButton in category(_eCategory).Find("Assets").GetComponentsInChildren<AssetButton>())
            if (oButton.getAssetName() == _sAsset)
                return oButton.GetComponent<Button>();
        return null;
    }

    // Opens the colour picker from a colours button and picks a palette colour.
    static void pickColor(CustomizableCategoriesEnum _eCategory, string _sPath, int _iColor)
    {
        click(category(_eCategory), _sPath);
        ColorPicker oPicker = SceneSingleton<ColorPicker>.Instance;
        Assert.True(oPicker.m_bIsOpen);
        // The grid's rows of four: down moves four colours on.
        Transform oGrid = oPicker.m_oCanvas.transform.Find("Grid");
        int iSelected = EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex();
        press("UIDown");
        // Sibling 0 of the grid is the template, so the colours sit at siblings 1 to 16 and down
        // from sibling s goes to ((s + 3) % 16) + 1. From sibling 1 that gives 5, four colours on;
        // from sibling 14 it wraps to 2, the same column in the top row. The 16 assumes the full
        // palette.
        Assert.Equal((iSelected + 3) % 16 + 1, EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex());
        // Child _iColor + 1 skips the template, so the button picked shows palette(_iColor).
        oGrid.GetChild(_iColor + 1).GetComponent<Button>().onClick.Invoke();
        TestWorld.step(2);
    }

    /// <summary>
    /// Index i here is the colour the picker shows at grid child i + 1.
    /// </summary>
    static Color palette(int _iColor) { return SceneSingleton<AvatarResources>.Instance.m_aoPickerColors[_iColor]; }

    [Fact]
    public void NewPlayerIsEditedSavedListedAfterRestartAndDeleted()
    {
        TestWorld.boot();
        newPlayer();
        Transform oMain = editor.m_mainScreen.transform;
        Assert.True(avatar.IsMale());
        // Expected off at boot, on after the save below, and off again once the saved player is
        // deleted.
        Assert.False(editor.m_loadButton.interactable);

        click(oMain, "Random");
        TestWorld.step(15);
        string sName = editor.m_avatarName.text;
        // The generated name must be a first name and a surname separated by one space. Only the
        // first two words are checked, against the male list because a new player starts male.
        Assert.Contains(sName.Split(' ')[0], File.ReadAllLines(Scenes.dataPath("Names/MaleNames.txt")));
        Assert.Contains(sName.Split(' ')[1], File.ReadAllLines(Scenes.dataPath("Names/Surnames.txt")));
        Assert.True(editor.m_oDirtyMarker.activeSelf);

        // An asset, then its size slider on the modifiers tab, then its colour.
        click(oMain, "AvatarButtons/Hair");
        // Whichever of the two hair assets is not already worn is chosen, so the change always
        // shows in the assert that follows.
        string sHair = avatar.GetAsset("hair") == "hair_curly" ? "hair_short" : "hair_curly";
        assetButton(CustomizableCategoriesEnum.Hair, sHair).onClick.Invoke();
        Assert.Equal(sHair, avatar.GetAsset("hair"));
        SceneSingleton<TopButtons>.Instance.OnModifiersButtonPressed();
        Slider oSize = editor.m_modifiers.transform.Find("SizeSlider").GetComponent<Slider>();
        Assert.True(oSize.gameObject.activeInHierarchy);
        // Setting value through the property fires onValueChanged only if 0.75 differs from the
        // slider's current value.
        oSize.value = 0.75f;
        Assert.Equal(0.75f, avatar.GetFloat("hairSize"), 3);
        SceneSingleton<TopButtons>.Instance.OnColorsButtonPressed();
        pickColor(CustomizableCategoriesEnum.Hair, "Colors/hairColor", 2);
        Assert.Equal(palette(2), avatar.GetColor("hairColor"));

        // The hair colour copied, and pasted on the skin.
        EventSystem.current.SetSelectedGameObject(category(CustomizableCategoriesEnum.Hair).Find("Colors/hairColor").gameObject);
        press("UIRandom");
        press("UICancel");
        click(oMain, "AvatarButtons/Body");
        SceneSingleton<TopButtons>.Instance.OnColorsButtonPressed();
        EventSystem.current.SetSelectedGameObject(category(CustomizableCategoriesEnum.Body).Find("Colors/skinColor").gameObject);
        press("UIDelete");
        Assert.Equal(palette(2), avatar.GetColor("skinColor"));
        press("UICancel");
        click(oMain, "AvatarButtons/Accessories");
        assetButton(CustomizableCategoriesEnum.Accessories, "glasses").onClick.Invoke();
        press("UICancel");

        // Saved under the generated name, through the keyboard.
        click(oMain, "Save");
        // The virtual keyboard is expected to come up holding the generated name, so pressing its
        // Enter saves under that name.
        Assert.Equal(sName, SceneSingleton<VirtualKeyboard>.Instance.GetInputText());
        SceneSingleton<VirtualKeyboard>.Instance.m_oEnter.onClick.Invoke();
        TestWorld.step(2);
        Assert.True(avatars.ExistsEditorAvatar(sName));
        Assert.True(editor.m_loadButton.interactable);

        // Picked under Players, the saved player opens with her look and name, then a team's player with his look.
        TestWorld.restart();
        newPlayer(false);
        // Name, hair and accessory are compared as one array, so a failure shows all three; the
        // accessory is read under the control name headAccesory.
        Assert.Equal(new[] { sName, sHair, "glasses" }, new[] { editor.m_avatarName.text, avatar.GetAsset("hair"), avatar.GetAsset("headAccesory") });
        press("UICancel");
        TestWorld.step(2);
        press("UILeft");
        press("UILeft");
        SelectPlayerUI oPlayers = Scenes.s_oPlayers.m_screen.GetComponentInChildren<SelectPlayerUI>();
        // The expected member is the first one in the team and group the selectors currently show,
        // so the check does not depend on which team the two left moves reach.
        SoccerTeam.SoccerTeamMember oMember = SceneSingleton<SoccerTeamManager>.Instance.getTeam(oPlayers.m_oTeamSelector.getSelectedOption(), oPlayers.m_oGroupSelector.getSelectedOption()).m_aoMembers[0];
        press("UISubmit");
        TestWorld.step(2);
        Assert.Equal(avatars.GetGameAvatar(oMember.m_avatarName).getControlValue("hair").m_string, avatar.GetAsset("hair"));
        Assert.Equal(oMember.m_avatarName, editor.m_avatarName.text);
        // oMain is fetched again because the transform taken at the start belongs to the editor
        // from before the restart.
        click(oMain = editor.m_mainScreen.transform, "AvatarButtons/Load");
        TestWorld.step(6);
        AvatarLoadPanel oLoad = SceneSingleton<AvatarLoadPanel>.Instance;
        // Button0-0 is expected to be the first slot of the load panel and to show the saved
        // player, with the chosen hair and the pasted skin colour.
        Transform oFirst = oLoad.m_oPanel.transform.Find("Button0-0");
        Assert.Equal(sName, oFirst.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(sHair, oFirst.GetComponentInChildren<SuperAvatar>().GetAsset("hair"));
        Assert.Equal(palette(2), oFirst.GetComponentInChildren<SuperAvatar>().GetColor("skinColor"));
        Assert.False(oFirst.Find("Head/Body").gameObject.activeSelf);
        oFirst.GetComponent<Button>().onClick.Invoke();  // loaded into the editor
        TestWorld.step(6);
        Assert.Equal("glasses", avatar.GetAsset("headAccesory"));
        Assert.Equal(sHair, avatar.GetAsset("hair"));

        click(oMain, "AvatarButtons/Load");
        TestWorld.step(6);
        // Deleting from the load panel first asks for confirmation, and the message must name the
        // player; the player is gone only after Accept.
        press("UIDelete");
        Assert.Contains(sName, message.m_message.text);
        message.Accept();
        TestWorld.step(4);
        Assert.False(avatars.ExistsEditorAvatar(sName));
        Assert.False(editor.m_loadButton.interactable);
        // The restart proves the delete reached storage, not just the editor's list.
        TestWorld.restart();
        Assert.Equal(0, avatars.GetEditorAvatarsCount());
    }

    [Fact]
    public void TeamKitsAreEditedInTeamModeAndSavedToTheTeam()
    {
        TestWorld.boot();
        SoccerTeamManager oTeams = SceneSingleton<SoccerTeamManager>.Instance;
        // A duplicate is edited so the stock team keeps its data, and it is put in edit mode
        // before the editor opens.
        SoccerTeam oTeam = oTeams.DuplicateTeam(oTeams.getTeams()[0]);
        oTeams.setTeamInEditMode(oTeam);
        open(oTeam, 10, AvatarEditor.Section.Outfit);
        Transform oMain = editor.m_mainScreen.transform;
        Assert.Same(editor.m_oAvatarPlayer, avatar);
        // In team mode the player avatar's number asset is expected to be member 10's shirt number
        // as text.
        Assert.Equal(oTeam.m_aoMembers[10].m_iShirtNumber.ToString(), avatar.GetAsset("playerNumber"));
        Assert.False(oMain.Find("AvatarButtons").gameObject.activeSelf);

        click(oMain, "KitButtons/Shirt");
        pickColor(CustomizableCategoriesEnum.Shirt, "Colors/" + SuperAvatar.kTeamShirtColorPrimary, 3);
        // The shirt colour change is expected to switch on the avatar's texture camera.
        Assert.True(avatar.GetComponent<AvatarTextureController>().m_oCamera.isActiveAndEnabled);
        press("UICancel");
        // After leaving the category, UIRandom is expected to move to the next kit: away colours
        // here, and goalkeeper after the shorts.
        press("UIRandom");
        Assert.Same(editor.m_oAvatarAwayColors, avatar);
        click(oMain, "KitButtons/Shorts");
        pickColor(CustomizableCategoriesEnum.Shorts, "Colors/shortsColor", 4);
        press("UICancel");
        press("UIRandom");
        Assert.Same(editor.m_oAvatarGoalkeeper, avatar);
        click(oMain, "KitButtons/Crest");
        assetButton(CustomizableCategoriesEnum.Crest, "crest05").onClick.Invoke();
        TestWorld.step(2);
        // The crest is picked while the goalkeeper is shown, yet it is read from the player
        // avatar; after the restart it is checked in both the goalkeeper data and the player data.
        Assert.Equal("crest05", editor.m_oAvatarPlayer.GetAsset(SuperAvatar.kTeamCrest));
        press("UICancel");
        click(oMain, "Save");
        // The stored colour is kept as separate components, so a Color is rebuilt from the first
        // three with alpha 1 for the comparison, straight after Save.
        Assert.Equal(palette(3), new Color(oTeam.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamShirtColorPrimary).m_color[0],
            oTeam.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamShirtColorPrimary).m_color[1],
            oTeam.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamShirtColorPrimary).m_color[2], 1f));

        TestWorld.restart();
        // The team is found by name because the restart replaces the team objects; oTeam is used
        // here only for its name.
        SoccerTeam oSaved = SceneSingleton<SoccerTeamManager>.Instance.getTeams().Find(o => o.m_oName == oTeam.m_oName);
        Assert.Equal(palette(4).r, oSaved.m_oAwayColorsTeamData.getControlValue("shortsColor").m_color[0]);
        Assert.Equal("crest05", oSaved.m_oGoalkeeperTeamData.getControlValue(SuperAvatar.kTeamCrest).m_string);
        Assert.Equal("crest05", oSaved.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamCrest).m_string);
    }

    [Fact]
    public void LeavingWithUnsavedKitChangesAsks()
    {
        TestWorld.boot();
        // Counts how often the editor announces that it is leaving, to tell a real exit from one
        // the dialog stopped.
        int iExits = 0;
        UnityEngine.Events.UnityAction oExit = () => iExits++;
        Singleton<EventManager>.Instance.StartListening("AvatarEditorExit", oExit);
        SoccerTeam oTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeams()[1];
        open(oTeam, 10, AvatarEditor.Section.Outfit);
        // With nothing changed, the first cancel is expected to leave at once: no dialog is open
        // and one exit is counted.
        press("UICancel");
        Assert.True(message.IsFinished());
        Assert.Equal(1, iExits);
        // Forty steps pass before the player avatar is expected to be hidden.
        TestWorld.step(40);
        Assert.False(editor.m_oAvatarPlayer.gameObject.activeInHierarchy);

        open(oTeam, 10, AvatarEditor.Section.Outfit);
        click(editor.m_mainScreen.transform, "KitButtons/Shorts");
        pickColor(CustomizableCategoriesEnum.Shorts, "Colors/shortsColor", 7);
        // The first cancel leaves the shorts category; the second tries to leave the editor, which
        // now has an unsaved colour and so must ask.
        press("UICancel");
        press("UICancel");
        Assert.False(message.IsFinished());
        // The pad stays on the dialog's row: Cancel at its right end, Ignore next to it.
        for (int i = 0; i < 3; i++)
            press("UIRight");
        // Pressing right more often than needed shows that the row does not wrap.
        Assert.Equal("Cancel", EventSystem.current.currentSelectedGameObject.name);
        press("UISubmit");
        // Cancel closes the dialog and keeps the editor open, so the exit count stays at 1.
        TestWorld.step(4);
        Assert.Equal(1, iExits);
        press("UICancel");
        for (int i = 0; i < 3; i++)
            press("UIRight");
        press("UILeft");
        Assert.Equal("Ignore", EventSystem.current.currentSelectedGameObject.name);
        // Ignore leaves without saving: a second exit is counted, and the red component of the
        // team's stored shorts colour is not palette(7)'s.
        press("UISubmit");
        TestWorld.step(4);
        Assert.Equal(2, iExits);
        Assert.NotEqual(palette(7).r, oTeam.m_oAvatarTeamData.getControlValue("shortsColor").m_color[0]);
        // The listener added at the start is removed, so its closure over iExits stays out of
        // later triggers.
        Singleton<EventManager>.Instance.StopListening("AvatarEditorExit", oExit);
    }

    [Fact]
    public void GenderSwitchKeepsAnAvatarAndNameForEachGender()
    {
        TestWorld.boot();
        open(null, 0, AvatarEditor.Section.Avatar);
        string sMale = editor.m_avatarName.text;
        click(editor.m_mainScreen.transform, "AvatarButtons/Accessories");
        assetButton(CustomizableCategoriesEnum.Accessories, "cap").onClick.Invoke();
        press("UICancel");
        Slider oGender = editor.m_mainScreen.transform.Find("AvatarButtons/genderSlider").GetComponent<Slider>();
        // Setting value fires onValueChanged only when the value changes, so setting 1 and then 0
        // makes two real gender switches.
        oGender.value = 1f;
        Assert.False(avatar.IsMale());
        Assert.Contains(editor.m_avatarName.text.Split(' ')[0], File.ReadAllLines(Scenes.dataPath("Names/FemaleNames.txt")));
        oGender.value = 0f;
        Assert.True(avatar.IsMale());
        // Back on male, the earlier name and the cap return rather than a new random look, so each
        // gender keeps its own avatar.
        Assert.Equal(sMale, editor.m_avatarName.text);
        Assert.Equal("cap", avatar.GetAsset("headAccesory"));
    }

    [Fact]
    public void AnAssetOnALaterPageIsMarkedWhenThePanelReopens()
    {
        TestWorld.boot();
        open(SceneSingleton<SoccerTeamManager>.Instance.getTeams()[0], 10, AvatarEditor.Section.Outfit);
        click(editor.m_mainScreen.transform, "KitButtons/Crest");
        // crest26 is expected on the second page, reached with UIPageDown before its button can be
        // found.
        press("UIPageDown");
        assetButton(CustomizableCategoriesEnum.Crest, "crest26").onClick.Invoke();
        press("UICancel");
        click(editor.m_mainScreen.transform, "KitButtons/Crest");
        // On reopening, the panel is expected to open at page 2 of 2 with crest26 selected, not at
        // the first page.
        Assert.Equal("2/2", category(CustomizableCategoriesEnum.Crest).GetComponentInChildren<PageMarker>().pageText.text);
        Assert.Equal("crest26", EventSystem.current.currentSelectedGameObject.GetComponent<AssetButton>().getAssetName());
    }

    [Fact]
    public void TeamMembersWearTheirBuiltInAvatarsAndAPlayerInATeamIsNotDeleted()
    {
        TestWorld.boot();
        SoccerTeamManager oTeams = SceneSingleton<SoccerTeamManager>.Instance;
        // Every member of every team must have a built-in game avatar, and the member's name is
        // passed as the failure message.
        foreach (SoccerTeam oTeam in oTeams.getTeams())
            foreach (SoccerTeam.SoccerTeamMember oMember in oTeam.m_aoMembers)
                Assert.True(avatars.ExistsGameAvatar(oMember.m_avatarName), oMember.m_avatarName);
        SoccerTeam oSpain = oTeams.getTeams()[0];
        AvatarData oKeeper = avatars.GetAvatar(oSpain.m_aoMembers[0].m_avatarName, SuperAvatar.eAvatarType.GAME);
        // The flag index of member 0's avatar is expected to lie between 0 and 3 inclusive.
        Assert.InRange(oKeeper.GetFlagIndex(), 0, 3);
        open(oSpain, 10, AvatarEditor.Section.Outfit);
        // The editor's goalkeeper avatar is expected to wear member 0's hair even though member 10
        // is the one opened.
        Assert.Equal(oKeeper.getControlValue("hair").m_string, editor.m_oAvatarGoalkeeper.GetAsset("hair"));

        // An editor avatar is stored from member 0's data and given to member 3 of a duplicated
        // team, so deleting it must be refused.
        avatars.SetEditorAvatar("Ana Ruiz", oKeeper);
        SoccerTeam oMine = oTeams.DuplicateTeam(oSpain);
        oMine.m_aoMembers[3].m_avatarName = "Ana Ruiz";
        oMine.m_aoMembers[3].m_avatarType = SuperAvatar.eAvatarType.EDITOR;
        open(null, 0, AvatarEditor.Section.Avatar);
        click(editor.m_mainScreen.transform, "AvatarButtons/Load");
        TestWorld.step(6);
        press("UIDelete");
        // The confirmation is expected to name the team that uses the player, and accepting it
        // leaves the stored avatar in place.
        Assert.Contains(oMine.m_oName, message.m_message.text);
        message.Accept();
        TestWorld.step(4);
        Assert.True(avatars.ExistsEditorAvatar("Ana Ruiz"));
    }

    [Fact]
    public void TheRightStickTurnsAndZoomsAsFarEachWay()
    {
        TestWorld.boot();
        open(null, 0, AvatarEditor.Section.Avatar);
        TestWorld.step(20);
        Player oPlayer = ReInput.players.GetPlayer(0);
        // Each value is held for one step, and the four sum to zero (-0.5 + 0.5 - 1 + 1), so if
        // turning and zooming follow the stick in proportion, both end where they started.
        foreach (float f in new[] { -0.5f, 0.5f, -1f, 1f })
        {
            oPlayer.SetAxis("right horizontal", f);
            oPlayer.SetAxis("right vertical", f);
            TestWorld.step();
        }
        oPlayer.SetAxis("right horizontal", 0f);
        oPlayer.SetAxis("right vertical", 0f);
        // localRotation.y is the quaternion's y component, not an angle, so 0 means no turn about
        // the vertical axis.
        Assert.Equal(0f, avatar.transform.parent.localRotation.y, 4);
        Assert.Equal(0f, avatar.GetComponentInParent<GoldenAxe>().transform.localPosition.z, 4);
    }

    [Fact]
    public void ACrestNotInTheListIsNotMarked()
    {
        TestWorld.boot();
        open(SceneSingleton<SoccerTeamManager>.Instance.getTeams()[0], 10, AvatarEditor.Section.Outfit);
        click(editor.m_mainScreen.transform, "KitButtons/Crest");
        AssetPanel oPanel = category(CustomizableCategoriesEnum.Crest).GetComponent<AssetPanel>();
        // The stock team's crest is in the list, so the panel's selected marker is shown.
        Assert.True(oPanel.selected.gameObject.activeSelf);
        press("UICancel");
        press("UICancel");
        TestWorld.step(40);
        open(SceneSingleton<SoccerTeamManager>.Instance.createRandomTeam(), 10, AvatarEditor.Section.Outfit);
        click(editor.m_mainScreen.transform, "KitButtons/Crest");
        // A random team is expected to have no crest, so nothing in the list is marked and the
        // marker must be hidden.
        Assert.Equal("", avatar.GetAsset(SuperAvatar.kTeamCrest));
        Assert.False(oPanel.selected.gameObject.activeSelf);
    }

    [Fact]
    public void AColourPaletteWithAShortLastRowWrapsWithinIt()
    {
        TestWorld.boot();
        // Every entry equal to palette(14) or palette(15) is dropped; with sixteen distinct
        // colours this leaves fourteen.
        AvatarResources oResources = SceneSingleton<AvatarResources>.Instance;
        // Fourteen colours in rows of four: the last row holds the 13th and 14th (siblings 13 and 14 after the template).
        oResources.m_aoPickerColors = System.Array.FindAll(oResources.m_aoPickerColors, c => c != palette(15) && c != palette(14));
        open(null, 0, AvatarEditor.Section.Avatar);
        click(editor.m_mainScreen.transform, "AvatarButtons/Hair");
        SceneSingleton<TopButtons>.Instance.OnColorsButtonPressed();
        click(category(CustomizableCategoriesEnum.Hair), "Colors/hairColor");
        Transform oGrid = SceneSingleton<ColorPicker>.Instance.m_oCanvas.transform.Find("Grid");
        EventSystem.current.SetSelectedGameObject(oGrid.GetChild(14).gameObject);
        press("UIRight");
        // From sibling 14, the last colour, right wraps to sibling 13 at the start of the short
        // row rather than to the top of the grid, and left from 13 wraps back to 14.
        Assert.Equal(13, EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex());
        press("UILeft");
        Assert.Equal(14, EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex());
    }

    // A copy of the editor's player under a hidden root, so its controls can be changed before it wakes (show).
    static SuperAvatar copyAvatar()
    {
        GameObject oRoot = new GameObject("Root");
        oRoot.SetActive(false);
        return Object.Instantiate(editor.m_oAvatarPlayer, oRoot.transform);
    }

    static SuperAvatar show(SuperAvatar _oAvatar)
    {
        // Activates the root rather than the avatar itself, and returns the avatar so that a copy
        // can be made and woken in one expression.
        _oAvatar.transform.parent.gameObject.SetActive(true);
        return _oAvatar;
    }

    static void near(Color _oExpected, Color _oActual)
    {
        Assert.Equal(new[] { _oExpected.r, _oExpected.g, _oExpected.b }, new[] { _oActual.r, _oActual.g, _oActual.b }, (a, b) => Mathf.Abs(a - b) < 1e-4f);
    }

    [Fact]
    public void APartlyStoredPlayerKeepsItsRandomLookAndAMorphFinishesEveryTarget()
    {
        TestWorld.boot();
        SuperAvatar oRandom = show(copyAvatar()), oStored = show(copyAvatar());
        // A name whose random look has hair; the stored data has none.
        string sName;
        int i = 0;
        // Tries numbered names until the randomizer gives a look with hair, so the hair check
        // below cannot pass because both are empty.
        do SceneSingleton<AvatarRandomizer>.Instance.RandomAvatarByName(sName = "Ana " + i++, oRandom);
        while (oRandom.GetAsset("hair") == "");
        avatars.SetEditorAvatar(sName, new AvatarData { values = new[] { new SuperAvatar.ControlValue("skinColor", palette(13)) } });
        // The stored data holds only a skin colour, so the rest, hair included, is expected to
        // come from the random look for the same name, which must therefore be repeatable.
        SoccerTeam.setAvatar(oStored, sName);
        Assert.Equal(oRandom.GetAsset("hair"), oStored.GetAsset("hair"));
        near(palette(13), oStored.GetColor("skinColor"));

        // A second SetAvatarData one step after the first must not abandon it: after twenty steps
        // both the hair colour and the skin colour have reached their targets.
        oStored.SetAvatarData(new AvatarData { values = new[] { new SuperAvatar.ControlValue("hairColor", palette(8)) } });
        TestWorld.step();
        oStored.SetAvatarData(new AvatarData { values = new[] { new SuperAvatar.ControlValue("skinColor", palette(12)) } });
        TestWorld.step(20);
        near(palette(8), oStored.GetColor("hairColor"));
        near(palette(12), oStored.GetColor("skinColor"));
    }

    [Fact]
    public void EachMovedObjectKeepsItsOwnRestAndAChildPastAShorterListIsCleared()
    {
        TestWorld.boot();
        SuperAvatar oAvatar = copyAvatar();
        int iMove = oAvatar.m_controlList.FindIndex(o => o.m_name == "hairHeight");
        SuperAvatar.CustomizationControl oMove = oAvatar.m_controlList[iMove];
        Transform tAccessory = oAvatar.transform.Find("Head/HeadAccessory");
        tAccessory.localPosition = new Vector3(0f, 0.2f, 0f);
        // The control now moves the hair and the head accessory together.
        oMove.m_controlObjects = new[] { oMove.m_controlObjects[0], tAccessory };
        oAvatar.m_controlList[iMove] = oMove;
        show(oAvatar).SetFloat("hairHeight", 1f);
        // Hair ends at 0.05 and the accessory, placed at 0.2 beforehand, ends at 0.25: the same
        // 0.05 is added to each object's own rest height, not to one shared rest.
        Assert.Equal(0.05f, oAvatar.transform.Find("Head/Hair").localPosition.y, 4);
        Assert.Equal(0.25f, tAccessory.localPosition.y, 4);

        // A child control whose list depends on a parent's asset: the third under "a", and "b" has one.
        GameObject oKits = new GameObject("Kits");
        // The resources object stays inactive while it is filled, and Initialize is then called by
        // hand.
        oKits.SetActive(false);
        AvatarResources oResources = oKits.AddComponent<AvatarResources>();
        var oNone = new AvatarResources.Thumbnail[0];
        oResources.m_aAssetResources = new[]
        {
            new AvatarResources.AvatarResource { m_avatarControlName = "kit", m_parentControl = "", m_resources = new Object[] { new Mesh { name = "a" }, new Mesh { name = "b" } },
                m_dependantResources = new AvatarResources.DependantResource[0], m_resourcesThumbnails = oNone },
            new AvatarResources.AvatarResource { m_avatarControlName = "playerNumber", m_parentControl = "kit", m_resourcesThumbnails = oNone, m_dependantResources = new[] {
                new AvatarResources.DependantResource { m_keyValue = "a", m_resources = new Object[] { new Mesh { name = "1" }, new Mesh { name = "2" }, new Mesh { name = "3" } } },
                new AvatarResources.DependantResource { m_keyValue = "b", m_resources = new Object[] { new Mesh { name = "9" } } } } },
        };
        oResources.Initialize();
        // Worked case: "3" exists among a's three numbers, but b has only "9", so once the parent
        // kit becomes b the number no longer fits and is expected to be cleared to an empty
        // string.
        oAvatar.SetAsset("playerNumber", "3");
        oResources.UpdateParentAsset("playerNumber", "b", oAvatar);
        Assert.Equal("", oAvatar.GetAsset("playerNumber"));
    }
}
