/*
 * Drives the team model and its menus end to end: built-in teams and groups, picking two teams,
 * creating, duplicating, deleting and editing teams and squads, crests, quick-match settings and
 * sides, and the formation editor. The helpers press, dragDown and type set Rewired player buttons
 * or the virtual keyboard text and step frames so each action is seen, and enter switches the main
 * menu state machine straight to a screen. Tests boot, act on the screens, then often call
 * TestWorld.restart and check what was saved through singletons reread by the static properties.
 * Later checks rely on the focus and state earlier presses leave behind.
 */
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Issue 6: the team model, the team picker and editor screens, the match set-up screens and the formation editor,
// driven through the Rewired stand-in.
public class TeamTests
{
    /// <summary>
    /// Properties rather than fields, so each use after a restart reaches the current singletons
    /// and save data.
    /// </summary>
    static SoccerTeamManager teams { get { return SceneSingleton<SoccerTeamManager>.Instance; } }
    static SoccerMatchSettings saved { get { return SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings; } }
    static GameObject selected { get { return EventSystem.current.currentSelectedGameObject; } }

    /// <summary>
    /// Each repeat sets the button down and up with a frame after each, so the menu sees one
    /// separate press per repeat; _iPlayer chooses the Rewired player, so several controllers can
    /// act.
    /// </summary>
    static void press(string _sAction, int _iPlayer = 0, int _iTimes = 1)
    {
        for (int i = 0; i < _iTimes; i++)
        {
            ReInput.players.GetPlayer(_iPlayer).SetButton(_sAction, true);
            TestWorld.step();
            ReInput.players.GetPlayer(_iPlayer).SetButton(_sAction, false);
            TestWorld.step();
        }
    }

    // Submit held while the cursor moves down: the squad editor swaps the two rows.
    static void dragDown()
    {
        // Submit stays down across the press's two frames and one more after release, which the
        // squad editor reads as dragging the row under the cursor down one place.
        ReInput.players.GetPlayer(0).SetButton("UISubmit", true);
        press("UIDown");
        ReInput.players.GetPlayer(0).SetButton("UISubmit", false);
        TestWorld.step();
    }

    // The keyboard's text typed, then entered.
    static void type(string _sText)
    {
        // One frame first, then the text goes straight into the VirtualKeyboard singleton and
        // UIStart confirms it; two more frames let the screen take the new name.
        TestWorld.step();
        SceneSingleton<VirtualKeyboard>.Instance.SetInputText(_sText);
        press("UIStart");
        TestWorld.step(2);
    }

    static void enter(MenuScreenState _oScreen)
    {
        // Skips the menu navigation and gives the new screen two frames to set up and take focus.
        Scenes.s_oMainMenu.ChangeState(_oScreen);
        TestWorld.step(2);
    }

    /// <summary>
    /// Passing true also searches inactive children, so components on hidden parts of a screen are
    /// found.
    /// </summary>
    static T ui<T>(MenuScreenState _oScreen) where T : Component { return _oScreen.m_screen.GetComponentInChildren<T>(true); }
    /// <summary>
    /// Transform.Find returns null for a wrong path, so GetComponent then throws.
    /// </summary>
    static T ui<T>(MenuScreenState _oScreen, string _sPath) where T : Component { return _oScreen.m_screen.transform.Find(_sPath).GetComponent<T>(); }

    /// <summary>
    /// Shirt numbers in member order, so a swap or renumbering shows up as a changed array.
    /// </summary>
    static int[] numbers(SoccerTeam _oTeam) { return _oTeam.m_aoMembers.Select(m => m.m_iShirtNumber).ToArray(); }

    [Fact]
    public void BuiltInTeamsCoverTheCompetitionsAndGroups()
    {
        TestWorld.boot();
        // The first line is a header; the last comma-separated column lists team names separated
        // by '|', and each must exist without random fallback.
        foreach (string sLine in File.ReadAllLines(Scenes.dataPath("Tournaments.csv")).Skip(1))
            foreach (string sTeam in sLine.Split(',').Last().Split('|'))
                Assert.NotNull(teams.getTeamNoRandom(sTeam));

        // Group order as shown by the pickers, with favourites and user avatars after the four
        // regions.
        Assert.Equal(new[] { "Europe", "Americas", "Africa", "Asia", SoccerTeamManager.FAVOURITES_GROUP, SoccerTeamManager.USER_AVATARS_GROUP }, teams.getGroupNames());
        Assert.Empty(teams.getTeamsFromGroup(SoccerTeamManager.USER_AVATARS_GROUP));
        foreach (SoccerTeam oTeam in teams.getTeams())
        {
            // Eleven distinct shirt numbers per built-in team, the rule the squad editor keeps
            // when renumbering.
            Assert.Equal(11, numbers(oTeam).Distinct().Count());
            Assert.True(SceneSingleton<AvatarManager>.Instance.ExistsGameAvatar(oTeam.m_aoMembers[0].m_avatarName));
        }
        // A group filter that does not contain the team gives null.
        Assert.Null(teams.getTeamNoRandom("Spain", "Asia"));
        // Unlike getTeamNoRandom, getTeam still returns a team for an unknown name and no group.
        Assert.NotNull(teams.getTeam("Nowhere", null));
        Assert.Equal("SPA", teams.getTeamNoRandom("Spain").getCutName());
    }

    [Fact]
    public void TwoTeamsAreChosenByGroupAndAFavouriteShowsInFavourites()
    {
        TestWorld.boot();
        enter(Scenes.s_oSelectTwoTeams);
        SelectTeamUI[] aoUI = Scenes.s_oSelectTwoTeams.GetComponent<SelectTwoTeamsBehavior>().m_aoTeamSelector;
        Assert.Same(aoUI[0].m_oGroupButton, selected);
        // The left selector starts on its group button; one right moves from Europe to Americas,
        // and the next right on the team button gives Argentina.
        press("UIRight");
        Assert.Equal("Americas", aoUI[0].m_oGroupButtonSelector.getSelectedOption());
        press("UISubmit");
        press("UIRight");
        press("UISubmit");

        Assert.Same(aoUI[1].m_oGroupButton, selected);
        press("UIDown");
        // UIRandom on the team button marks the shown Europe team as a favourite.
        press("UIRandom");
        string sFavourite = aoUI[1].m_oSelectedTeam.m_oName;
        Assert.True(aoUI[1].m_oFavoriteMark.activeSelf);
        press("UIUp");
        // Left from Europe lands on the favourites group, not on the user-avatars group that is
        // last in getGroupNames and empty.
        press("UILeft");
        Assert.Equal(SoccerTeamManager.FAVOURITES_GROUP, aoUI[1].m_oGroupButtonSelector.getSelectedOption());
        Assert.Equal(sFavourite, aoUI[1].m_oTeamButtonSelector.getSelectedOption());
        // Two submits confirm the favourite and move on to picking sides.
        press("UISubmit", 0, 2);

        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings();
        Assert.Equal("Argentina", oSettings.m_oSoccerTeam0.m_oName);
        Assert.Equal(sFavourite, oSettings.m_oSoccerTeam1.m_oName);
        Assert.Equal("Americas/Argentina", saved.m_sVsTeamName0);
        // Names are saved as group/team, and a favourite keeps its real group, Europe, not
        // favourites.
        Assert.Equal("Europe/" + sFavourite, saved.m_sVsTeamName1);
        Assert.True(Scenes.s_oPickTeam.m_bActive);
    }

    [Fact]
    public void TeamsCreatedDuplicatedRenamedRegroupedAndDeletedSurviveRestart()
    {
        TestWorld.boot();
        enter(Scenes.s_oSelectTeam);
        SelectTeamUI oPicker = ui<SelectTeamUI>(Scenes.s_oSelectTeam);
        TeamEditorBehavior oEditor = Scenes.s_oTeamEditor.GetComponent<TeamEditorBehavior>();
        // Two downs from the group button reach the create-new button.
        press("UIDown", 0, 2);
        Assert.Same(oPicker.m_oCreateNewTeam, selected);
        press("UISubmit");
        Assert.True(Scenes.s_oTeamName.m_bActive);     // a new team is named first
        type("Rayo");
        Assert.Equal("Rayo", oEditor.m_oTeamName.text);
        press("UIDown");
        press("UISubmit");
        Assert.True(Scenes.s_oTeamGroup.m_bActive);
        // A new team's group is typed by name, creating the group Mine.
        type("Mine");
        Assert.Equal("Mine", oEditor.m_oGroupName.text);
        press("UIDelete");                              // renamed again: saved with its group
        type("Rayo FC");
        press("UICancel");

        Assert.True(Scenes.s_oSelectTeam.m_bActive);
        // Focus is set directly on the team button, where Spain is shown first.
        EventSystem.current.SetSelectedGameObject(oPicker.m_oTeamButton);
        Assert.Equal("Spain", oPicker.m_oSelectedTeam.m_oName);
        press("UIDelete");
        Assert.Equal("Spain 2", oEditor.m_oTeamName.text);
        // The copy records 1 as the id of the team it was copied from.
        Assert.Equal(1, teams.getTeamInEditMode().m_iCopyOfId);

        TestWorld.restart();
        Assert.NotNull(teams.getTeamNoRandom("Rayo FC", "Mine"));
        // The duplicate stays in its source's group, Europe, and counts as a user team.
        Assert.True(teams.getTeamNoRandom("Spain 2", "Europe").isUserTeam());
        enter(Scenes.s_oSelectTeam);
        oPicker = ui<SelectTeamUI>(Scenes.s_oSelectTeam);
        // Two lefts from Europe reach the group Mine.
        press("UILeft", 0, 2);
        Assert.Equal("Mine", oPicker.m_oGroupButtonSelector.getSelectedOption());
        // For a user team, three downs reach the delete button.
        press("UIDown", 0, 3);
        Assert.Same(oPicker.m_oDeleteUserTeam, selected);
        press("UISubmit");
        TestWorld.step(2);
        // Cancelling the confirmation keeps the team and the picker.
        press("UICancel");                              // No, and the picker stays
        TestWorld.step(4);
        Assert.True(Scenes.s_oSelectTeam.m_bActive);
        Assert.NotNull(teams.getTeamNoRandom("Rayo FC"));
        press("UISubmit");
        TestWorld.step(2);
        // Submit again opens the confirmation, and submit there deletes.
        press("UISubmit");                              // Yes

        TestWorld.restart();
        Assert.Null(teams.getTeamNoRandom("Rayo FC"));
        // Deleting the created team leaves the other user team untouched.
        Assert.NotNull(teams.getTeamNoRandom("Spain 2"));
    }

    [Fact]
    public void SquadEditorSwapsRenumbersPicksRevertsAndSaves()
    {
        TestWorld.boot();
        enter(Scenes.s_oSelectTeam);
        press("UIDown");
        press("UISubmit");                              // Spain to the editor
        press("UISubmit");                              // its squad
        SquadEditorUI oSquad = ui<SquadEditorUI>(Scenes.s_oSquadEditor);
        SoccerTeam oSpain = teams.getTeamInEditMode();
        string[] asNames = oSpain.getPlayerNames().ToArray();
        int[] aiNumbers = numbers(oSpain);
        // Ten ups keep pressing past the top, so the cursor is on row 0 whatever its start.
        press("UIUp", 0, 10);

        dragDown();
        Assert.Equal(new[] { asNames[1], asNames[0] }, oSpain.getPlayerNames().Take(2));
        Assert.Equal(asNames[1], oSquad.m_aoPlayers[0].m_oName.text);
        // After the drag the cursor is on row 1; shirt numbers stay unique by swapping rather than
        // stacking.
        press("UIRight");                               // 1 → 2, which the 10th member gives up
        Assert.Equal(new[] { 12, 2, 6, 14, 3, 4, 5, 13, 11, 1, 10 }, numbers(oSpain));
        press("UIDown");
        // Same rule downward: row 2 and member 6 swap numbers 6 and 5.
        press("UILeft");                                // 6 → 5, which the 7th member gives up
        Assert.Equal(5, oSpain.m_aoMembers[2].m_iShirtNumber);
        Assert.Equal(6, oSpain.m_aoMembers[6].m_iShirtNumber);
        Assert.Equal(11, numbers(oSpain).Distinct().Count());

        press("UIDelete");
        Assert.True(Scenes.s_oSelectPlayer.m_bActive);
        SelectPlayerUI oPlayers = ui<SelectPlayerUI>(Scenes.s_oSelectPlayer);
        TestWorld.step(2);
        press("UIDown", 0, 2);
        Assert.Same(oPlayers.m_oPlayerSelector.gameObject, selected);
        press("UIRight");
        // Picking a player already in the squad swaps the two members instead of repeating one.
        press("UISubmit");                              // the 4th member takes the 3rd one's place
        TestWorld.step();
        Assert.True(Scenes.s_oSquadEditor.m_bActive);
        Assert.Equal(asNames[3], oSpain.m_aoMembers[2].m_avatarName);
        Assert.Equal(asNames[2], oSpain.m_aoMembers[3].m_avatarName);

        press("UICancel");
        TestWorld.step(2);
        press("UIRight");
        // Leaving with unsaved changes asks first; Ignore discards them, so names and numbers
        // match the copies taken before editing.
        press("UISubmit");                              // Ignore
        TestWorld.step(2);
        Assert.True(Scenes.s_oTeamEditor.m_bActive);
        Assert.Equal(asNames, oSpain.getPlayerNames());
        Assert.Equal(aiNumbers, numbers(oSpain));

        press("UISubmit");
        TestWorld.step(2);
        dragDown();
        // The reopened editor keeps its cursor, so this drag swaps rows 2 and 3, as the check
        // after restart shows.
        press("UICancel");
        TestWorld.step(2);
        // The numbers shown after the drag are what Save must write.
        string[] asShown = oSquad.m_aoPlayers.Select(o => o.m_oNumber.text).ToArray();
        // The dialog opens on the last answer chosen, so one left moves from Ignore to Save.
        press("UILeft");                                // from Ignore, the last answer, to Save
        press("UISubmit");
        TestWorld.step(2);
        Assert.True(Scenes.s_oTeamEditor.m_bActive);
        TestWorld.restart();
        Assert.Equal(asNames[2], teams.getTeamNoRandom("Spain").m_aoMembers[3].m_avatarName);
        // The saved numbers must match the displayed texts, not the pre-edit ones.
        Assert.Equal(asShown, numbers(teams.getTeamNoRandom("Spain")).Select(i => i.ToString()));
    }

    [Fact]
    public void DuplicateIsRestoredToItsOriginalAndGetsItsPaintedCrest()
    {
        TestWorld.boot();
        enter(Scenes.s_oSelectTeam);
        press("UIRight");
        press("UIDown");
        // UIDelete on the picker duplicates the shown team and opens the copy in the team editor.
        press("UIDelete");                              // Brazil duplicated, to the editor
        SoccerTeam oCopy = teams.getTeamInEditMode();
        SoccerTeam oBrazil = teams.getTeamNoRandom("Brazil");
        press("UISubmit");
        press("UIUp", 0, 10);
        dragDown();
        press("UICancel");
        TestWorld.step(2);
        press("UISubmit");                              // saved
        TestWorld.step(2);
        // The save changed only the copy; the source keeps its order.
        Assert.NotEqual(oBrazil.getPlayerNames(), oCopy.getPlayerNames());

        press("UIRandom");
        TestWorld.step(2);
        // UIRandom in the editor asks whether to restore the copy from its source; No leaves the
        // edited squad.
        press("UICancel");                              // restore: no, the editor stays
        TestWorld.step(4);
        Assert.True(Scenes.s_oTeamEditor.m_bActive);
        Assert.NotEqual(oBrazil.getPlayerNames(), oCopy.getPlayerNames());
        press("UIRandom");
        TestWorld.step(2);
        press("UISubmit");                              // restore: yes
        Assert.Equal(oBrazil.getPlayerNames(), oCopy.getPlayerNames());
        // Restoring copies the source's players but keeps the copy's own name.
        Assert.Equal("Brazil 2", oCopy.m_oName);

        press("UIDown", 0, 3);
        press("UISubmit");                              // the crest editor
        TestWorld.step(2);
        Assert.True(Scenes.s_oCrestEditor.m_bActive);
        CrestEditor oCrest = TestWorld.find<CrestEditor>();
        // A stamp marks the crest dirty, so leaving asks to save and Ignore drops it.
        press("UIDelete");                              // a stamp, left unsaved
        press("UICancel");
        TestWorld.step(2);
        press("UIRight");
        press("UISubmit");                              // Ignore
        TestWorld.step(2);
        press("UICancel");
        press("UIDelete");                              // another copy, its crest opens clean
        press("UIDown", 0, 3);
        press("UISubmit");
        TestWorld.step(2);
        SoccerTeam oOther = teams.getTeamInEditMode();
        Assert.NotSame(oCopy, oOther);
        // Opening the crest of another copy must not carry over the dirty flag left by the
        // discarded edit.
        Assert.False(oCrest.m_bIsDirty);
        Texture oCanvas = oCrest.m_oCanvas.material.GetTexture("_MainTex");
        // With no strokes, undo keeps the very same canvas texture object.
        press("UIRandom");                              // nothing to undo
        Assert.Same(oCanvas, oCrest.m_oCanvas.material.GetTexture("_MainTex"));
        ui<UnityEngine.UI.Button>(Scenes.s_oCrestEditor, "CrestShape").onClick.Invoke();
        TestWorld.step(2);
        press("UISubmit");                              // a shape
        Assert.True(oCrest.m_oShape.activeSelf);
        press("UIDelete");                              // a stamp
        press("UICancel");
        TestWorld.step(2);
        press("UILeft");
        press("UISubmit");                              // Save
        // Saving writes the team's own name as the crest value, pointing at the painted crest
        // rather than a built-in one.
        Assert.Equal(oOther.m_oName, oOther.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamCrest).m_string);
        Assert.False(oCrest.m_bIsDirty);
        press("UIUp", 0, 4);
        press("UISubmit");                              // the squad: a player wears the painted crest
        TestWorld.step(2);
        // The squad preview projects the crest that SoccerCrestManager holds under the team's
        // name.
        Assert.Same(SceneSingleton<SoccerCrestManager>.Instance.getCrest(oOther.m_oName),
            ui<SuperAvatar>(Scenes.s_oSquadEditor).transform.Find("Body/Crest").GetComponent<Projector>().material.GetTexture("_diffuse"));

        TestWorld.restart();
        Assert.Equal(oOther.m_oName, teams.getTeamNoRandom(oOther.m_oName).getCrest().texture.name);
        Assert.Equal(oOther.m_oName, teams.getTeamNoRandom(oOther.m_oName).m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamCrest).m_string);
        // The source team keeps its built-in crest.
        Assert.Equal("crest11", teams.getTeamNoRandom("Brazil").getCrest().texture.name);
    }

    [Fact]
    public void QuickMatchSettingsSidesPerControllerAndVersus()
    {
        TestWorld.boot();
        // Two downs on the main menu reach quick match.
        press("UIDown", 0, 2);
        press("UISubmit");                              // Quick match
        TestWorld.step(2);
        MatchSettingsBehavior oSettingsUI = Scenes.s_oMatchSettings.GetComponent<MatchSettingsBehavior>();
        Assert.Equal("Medium", oSettingsUI.m_oTextDifficulty.text);
        Assert.Equal("Classic", oSettingsUI.m_oBallMeshFilter.sharedMesh.name);
        press("UIRight");
        press("UIDown");
        press("UIRight");
        press("UIDown");
        press("UIRight");
        press("UIDown");
        // Each right changes the setting on its row and each down moves to the next row, leaving
        // Hard, length 5, stadium 1 and ball 2.
        press("UIRight", 0, 2);
        Assert.Equal("Hard", oSettingsUI.m_oTextDifficulty.text);
        Assert.Equal("Arena", oSettingsUI.m_oStadiumPreview.sprite.name);
        Assert.Equal("Star", oSettingsUI.m_oBallMeshFilter.sharedMesh.name);
        press("UISubmit");
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings();
        Assert.Equal(SoccerMatchSettings.eDifficulty.Hard, oSettings.m_iDifficulty);
        Assert.Equal(new[] { 5, 1, 2 }, new[] { oSettings.m_iMatchLength, oSettings.m_iStadiumType, oSettings.m_iBallType });
        Assert.True(oSettings.m_bAllowDrawMatch);

        // Four submits pass the remaining set-up screens with their default choices and reach the
        // side picker.
        press("UISubmit", 0, 4);                        // the two teams offered
        Assert.True(Scenes.s_oPickTeam.m_bActive);
        PickTeamUI oPick = ui<PickTeamUI>(Scenes.s_oPickTeam);
        Assert.Equal(oSettings.m_oSoccerTeam0.m_oName, oPick.m_oLeftGroupName.text);
        press("UIRight");
        // UIStart from another Rewired player adds that controller to the picker.
        press("UIStart", 1);                            // a second controller joins
        press("UILeft", 1);
        press("UICancel");                              // back to the teams, with no sides kept
        Assert.True(Scenes.s_oSelectTwoTeams.m_bActive);
        // Going back clears the chosen sides instead of keeping them for the next visit.
        Assert.Null(oSettings.m_aoPlayerInputsForTeam0);
        press("UISubmit", 0, 4);
        press("UIRight");
        press("UILeft", 1);
        // UIRandom by a controller on the picker changes its control mode, here to Evolution.
        press("UIRandom", 1);
        press("UIStart", 2);                            // a third joins the left side and leaves
        press("UILeft", 2);
        // A controller that joins and cancels leaves without taking a side.
        press("UICancel", 2);
        press("UISubmit");
        // Controller 1 moved left, so it controls team 0; controller 0 moved right to team 1.
        Assert.Equal(1, oSettings.m_aoPlayerInputsForTeam0.Single().m_iInputId);
        Assert.Equal(SoccerMatchSettings.eControlMode.Evolution, oSettings.m_aoPlayerInputsForTeam0[0].m_iControlMode);
        Assert.Equal(0, oSettings.m_aoPlayerInputsForTeam1.Single().m_iInputId);

        Assert.True(Scenes.s_oVersus.m_bActive);
        VersusInfoBehavior oVersus = Scenes.s_oVersus.GetComponent<VersusInfoBehavior>();
        Assert.Equal(new[] { oSettings.m_oSoccerTeam0.m_oName, oSettings.m_oSoccerTeam1.m_oName }, oVersus.m_aoTeamNames.Select(t => t.text));
        // The versus screen shows team 1's crest from its saved crest value.
        Assert.Equal(oSettings.m_oSoccerTeam1.m_oAvatarTeamData.getControlValue(SuperAvatar.kTeamCrest).m_string, oVersus.m_aoTeamCrests[1].GetAsset(SuperAvatar.kTeamCrest));
        press("UIRandom");
        // UIRandom on the versus screen switches team 1 to its away colours.
        Assert.True(oSettings.m_bUseAwayColorsTeam1);

        TestWorld.restart();
        // Match settings and controller 1's control mode are saved and read back after restart.
        Assert.Equal(new[] { (int)SoccerMatchSettings.eDifficulty.Hard, 5, 1, 2, 1 },
            new[] { (int)saved.m_iDifficulty, saved.m_iMatchLength, saved.m_iStadiumType, saved.m_iBallType, saved.m_aiControlMode[1] });
    }

    // The mouse at a point of the formation editor's pitch, as the main camera sees it.
    static void mouseAt(FormationEditor _oEditor, Vector3 _vLocal)
    {
        // The local point is turned into world space by the editor's transform and then into
        // screen space by the main camera, and one frame lets the editor read the new position.
        Input.mousePosition = Camera.main.WorldToScreenPoint(_oEditor.transform.TransformPoint(_vLocal));
        TestWorld.step();
    }

    static void mouseButton(int _iButton, bool _bDown)
    {
        // One frame after the change lets the editor see the button edge.
        Input.SetMouseButton(_iButton, _bDown);
        TestWorld.step();
    }

    [Fact]
    public void FormationEditorMovesASpotInAZoneAndMirrorsItsZone()
    {
        TestWorld.boot();
        Scenes.s_oMainMenu.m_screen.transform.Find("Formations").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        TestWorld.step(2);
        Assert.True(Scenes.s_oFormationEditor.m_bActive);
        FormationEditor oEditor = ui<FormationEditor>(Scenes.s_oFormationEditor);
        Transform oMarker = oEditor.transform.Find("Player05");
        // A right click on the pitch picks the zone; the marker is dragged with the left button.
        mouseAt(oEditor, new Vector3(0.0f, 0.0f, -22.0f));
        mouseButton(1, true);
        mouseButton(1, false);
        mouseAt(oEditor, oMarker.localPosition);
        mouseButton(0, true);
        mouseAt(oEditor, new Vector3(10.0f, 0.0f, -20.0f));
        mouseButton(0, false);
        Vector3 vMoved = oMarker.localPosition;
        // The marker follows the drag to within three units of the release point.
        Assert.True((vMoved - new Vector3(10.0f, 0.0f, -20.0f)).magnitude < 3.0f);

        // Each zone holds its own spots, so another zone shows a different position.
        oEditor.selectZoneAtPosition(Vector3.zero);
        Assert.NotEqual(vMoved, oMarker.localPosition);
        oEditor.selectZoneAtPosition(new Vector3(0.0f, 0.0f, 22.0f));
        // The zone at +22 mirrors the edited zone at −22: same x, z negated.
        Assert.Equal(new Vector3(vMoved.x, 0.0f, -vMoved.z), oMarker.localPosition);
        oEditor.selectZoneAtPosition(new Vector3(0.0f, 0.0f, -22.0f));
        // Going back shows the moved spot unchanged.
        Assert.Equal(vMoved, oMarker.localPosition);
    }

    [Theory]
    [InlineData(3, 0)]
    [InlineData(8, 2)]
    [InlineData(10, 2)]             // the competitions' default, not in the table
    [InlineData(int.MaxValue, 2)]   // training
    [InlineData(1, 0)]
    public void MatchLengthIndexToleratesLengthsOutsideTheTable(int _iMinutes, int _iIndex)
    {
        // Lengths below the table give index 0 and lengths above its largest entry give the last
        // index, 2, so no value falls outside the table.
        Assert.Equal(_iIndex, SoccerMatchSettings.getIndexOfTime(_iMinutes));
    }
}
