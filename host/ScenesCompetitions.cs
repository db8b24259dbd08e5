/*
 * Builds the competition menu screens at run time and links them into the menu state machine.
 * buildCompetitionScreens first hands the built-in competitions to the TournamentManager, one
 * serialized Tournament per CSV row. It then builds each screen's canvas and components from the
 * small comp* helpers, and only after that calls wireCompetitionScreens, which looks the screens
 * up by name and adds the event transitions, back behaviours and click handlers between them. Each
 * builder fills the public fields of its screen's component with the nodes it creates, and row
 * templates are left hidden for the screens to clone. Because screens are found by name, a screen
 * must be built before anything looks it up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
//====================================================================================================================
// The competition screens (lists, settings, teams, ongoing, standings, fixtures, knockout, groups, winner pop-up)
// and the built-in competitions' assets.
public static partial class Scenes
{
    //====================================================================================================================
    public static void buildCompetitionScreens()
    {
        // The built-in competitions are set before any screen is built, so they are already in
        // place when the lists are filled. The first TournamentManager found under the managers
        // object receives them.
        s_oManagers.GetComponentInChildren<TournamentManager>().m_aoGameTournamentFiles = buildGameTournamentFiles();

        // The same builder makes both carousels; the flag picks the built-in list (true) or the
        // user list (false).
        buildCompetitionListUI(addScreen("GameCompetitions"), true);
        buildCompetitionListUI(addScreen("UserCompetitions"), false);
        // This call also creates the "CompetitionKind" screen, which has no line of its own here
        // but which the wiring below looks up.
        buildCompetitionSettingsUI(addScreen("CompetitionSettings"));
        buildEditCompetitionTeamsUI(addScreen("EditCompetitionTeams"));
        buildCompetitionSelectTeam(addScreen("CompetitionSelectTeam"));
        // Must come after the user list and the edit-teams screen are built, because it finds both
        // as siblings by name.
        buildCreateNewUserTournament(addScreen("NameCompetition"));
        buildCompetitionTeamsUI(addScreen("CompetitionTeams"));
        buildOngoingCompetitionUI(addScreen("OngoingCompetition"));
        buildLeagueStandingsUI(addScreen("LeagueStandings"));
        buildLeagueFixtureUI(addScreen("LeagueFixture"));
        buildKnockoutUI(addScreen("Knockout"));
        buildLeaguePlusKnockoutUI(addScreen("LeaguePlusKnockout"));
        // The pop-up goes on the shared canvas rather than on a screen of its own, so no state
        // transition leads to it.
        buildWinTournamentPopUp(s_oCanvas);
        // Runs last: every screen() lookup inside finds a screen by name, and a screen not built
        // yet would make GetComponent run on null and throw.
        wireCompetitionScreens();
    }
    //====================================================================================================================
    // The flows between the screens, on the events their code triggers: main menu → a list → (a new competition)
    // its teams, where the humans are picked, or (a started one) its progress → the state screen of its kind →
    // "Accept" → the sides of the match (PickTeam) → the match; "TournamentEnd" → the main menu. The state screens
    // save the menu checkpoint that the main menu replays when the game comes back from the match.
    // The user list's "NewTournament" → kind → settings → teams ("AddTeam": a team picker) → name → the user list.
    static void wireCompetitionScreens()
    {
        // Finds a screen among the menu machine's children by its name.
        Func<string, MenuScreenState> screen = s => s_oMenuMachine.transform.Find(s).GetComponent<MenuScreenState>();
        MenuScreenState oKind = screen("CompetitionKind"), oSettings = screen("CompetitionSettings"), oEdit = screen("EditCompetitionTeams"),
            oTeams = screen("CompetitionTeams"), oOngoing = screen("OngoingCompetition");
        // asShow and aoStates are read by the same index in the loop at the end, so their orders
        // must match: 0 league, 1 knockout, 2 groups plus knockout.
        string[] asShow = { "ShowLeagueState", "ShowKnockoutState", "ShowGroupsPlusKnockoutState" };
        MenuScreenState[] aoStates = { screen("LeagueStandings"), screen("Knockout"), screen("LeaguePlusKnockout") };

        // Restore on the main menu pairs with Save on the three state screens set in the loop
        // below.
        s_oMainMenu.m_iCheckpointAction = MenuScreenState.CheckpointAction.Restore;
        // i = 0 builds the built-in list's entry and i = 1 the user list's; the main-menu button's
        // position value is -400 for the first and -500 for the second.
        for (int i = 0; i < 2; i++)
        {
            MenuScreenState oList = screen(i == 0 ? "GameCompetitions" : "UserCompetitions");
            // The event is named after the screen, so the button's event and the transition on the
            // next lines share one string.
            string sEvent = oList.name;
            // sEvent is declared inside the loop, so each lambda captures its own copy: the first
            // button triggers "GameCompetitions" and the second "UserCompetitions".
            buildButton(s_oMainMenu.m_screen.transform, sEvent, -400.0f - i * 100.0f, () => Singleton<EventManager>.Instance.TriggerEvent(sEvent));
            addEventTransition(s_oMainMenu, oList.name, oList);
            // A started competition goes to its progress screen, while the three show events of a
            // new one go to the teams screen first.
            addEventTransition(oList, "ContinueTournament", oOngoing);
            foreach (string sShow in asShow)
                addEventTransition(oList, sShow, oTeams);
            // Back from either list, with no event name and the pad's cancel left on.
            compBack(oList, "");
        }
        addEventTransition(screen("UserCompetitions"), "NewTournament", oKind);

        // The true argument includes inactive buttons as well. Each kind button already calls a
        // setNew* method on the settings (added when the settings were built); this listener comes
        // after it, so the competition is set up before "Continue" moves on.
        foreach (Button oKindButton in oKind.m_screen.GetComponentsInChildren<Button>(true))
            oKindButton.onClick.AddListener(() => Singleton<EventManager>.Instance.TriggerEvent("Continue"));
        // "Continue" is used again on the edit-teams screen; each transition is added on its own
        // source screen, so the two do not mix.
        addEventTransition(oKind, "Continue", oSettings);
        addEventTransition(oSettings, "SelectTeams", oEdit);
        addEventTransition(oEdit, "AddTeam", screen("CompetitionSelectTeam"));
        // The Continue button was stored only as a GameObject when the screen was built, so its
        // click handler is added here.
        oEdit.m_screen.GetComponent<EditCompetitionTeamsUI>().m_oContinueButton.GetComponent<Button>().onClick.AddListener(() => Singleton<EventManager>.Instance.TriggerEvent("Continue"));
        addEventTransition(oEdit, "Continue", screen("NameCompetition"));
        foreach (MenuScreenState o in new[] { oKind, oSettings, oEdit, oTeams, screen("LeagueFixture") })
            compBack(o, "");
        // The table's "see all fixtures" prompt, clicked, shows every fixture; Back returns to the table.
        Button oSeeAll = UnityEngine.Object.FindObjectOfType<MenuNavigation>().transform.Find("SeeAllFixtures").gameObject.AddComponent<Button>();
        // Navigation is off, so the pad's selection never moves onto the prompt; it responds only
        // to a click.
        oSeeAll.navigation = new Navigation { mode = Navigation.Mode.None };
        oSeeAll.onClick.AddListener(() => Singleton<EventManager>.Instance.TriggerEvent("SeeAllFixtures"));
        // Only the league table (index 0) has this transition.
        addEventTransition(aoStates[0], "SeeAllFixtures", screen("LeagueFixture"));

        // The teams' Continue goes on as the progress screen's does: to the state screen of the competition's kind.
        oTeams.m_screen.GetComponent<CompetitionTeamsUI>().m_oContinueButton.GetComponent<Button>().onClick.AddListener(oOngoing.m_screen.GetComponent<OngoingCompetitionUI>().onContinue);
        compBack(oOngoing, "Back");
        // For each kind i, the show event asShow[i] from the teams or progress screen opens
        // aoStates[i].
        for (int i = 0; i < 3; i++)
        {
            addEventTransition(oTeams, asShow[i], aoStates[i]);
            addEventTransition(oOngoing, asShow[i], aoStates[i]);
            aoStates[i].m_iCheckpointAction = MenuScreenState.CheckpointAction.Save;
            // "Accept" on any state screen goes to the match sides screen shared with the rest of
            // the menu.
            addEventTransition(aoStates[i], "Accept", s_oPickTeam);
            addEventTransition(aoStates[i], "TournamentEnd", s_oMainMenu);
            // Pad cancel is off here, so these screens go back only on the "Back" event.
            compBack(aoStates[i], "Back", false);
        }
    }
    //====================================================================================================================
    // The built-in competitions as the game ships them, one serialized Tournament each, from Data/Tournaments.csv:
    // Id,Name,Type,Victory,Difficulty,MatchLength,StadiumType,BallType,Teams (split by '|').
    public static TextAsset[] buildGameTournamentFiles()
    {
        // Throws if the file is missing; the whole file is read before any row is parsed.
        string[] asLines = File.ReadAllLines(dataPath("Tournaments.csv"));
        var aoFiles = new List<TextAsset>();
        // Starts at 1 to skip the header row.
        for (int i = 1; i < asLines.Length; i++)
        {
            // A plain split on commas, so no cell can hold a comma.
            string[] asCells = asLines[i].Split(',');
            // Rows with fewer than nine cells, such as a blank line (one empty cell), are skipped
            // silently, and no file is made for them.
            if (asCells.Length < 9)
                continue;

            // Enum.Parse and int.Parse throw on a cell they cannot read, which stops the whole
            // build rather than skipping that row.
            var oTournament = new Tournament
            {
                m_iId = Enum.Parse<Tournament.Id>(asCells[0]), m_oName = asCells[1],
                m_iType = Enum.Parse<Tournament.Type>(asCells[2]), m_iVictory = Enum.Parse<Tournament.Victory>(asCells[3]),
                m_iDifficulty = Enum.Parse<SoccerMatchSettings.eDifficulty>(asCells[4]), m_iMatchLength = int.Parse(asCells[5]),
                m_iStadiumType = int.Parse(asCells[6]), m_iBallType = int.Parse(asCells[7]), m_aoTeams = asCells[8].Split('|'),
            };
            using (var oStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(oStream, oTournament);
                // Each asset is named after the Id text of its row; the assets come out in the
                // file's row order.
                aoFiles.Add(new TextAsset(oStream.ToArray()) { name = asCells[0] });
            }
        }
        return aoFiles.ToArray();
    }
    //====================================================================================================================
    // The carousel of built-in (_bGame) or user competitions; the user one ends with the "new competition" item.
    public static CompetitionListUI buildCompetitionListUI(MenuScreenState _oScreen, bool _bGame)
    {
        GameObject oCanvas = compCanvas(_oScreen);
        var oList = uiNode(oCanvas.transform, "List", typeof(CompetitionListUI)).GetComponent<CompetitionListUI>();
        oList.m_bGameOrUserTournaments = _bGame;
        // A scroll between items takes 0.2 seconds at an even speed, since the linear curve maps 0
        // to 0 and 1 to 1.
        oList.m_fScrollTime = 0.2f;
        oList.m_oScrollCurve = AnimationCurve.Linear(0, 0, 1, 1);
        oList.m_oItemsAnchor = uiNode(oList.transform, "Items");
        // The template and the new-competition item are made hidden, like all list items.
        oList.m_oTemplateItem = compListItem(oList.transform, "Template");
        oList.m_oNewCompetitionItem = compListItem(oList.transform, "NewCompetition");
        oList.m_oSpecialCompetitionItems = new CompetitionListUITemplateItem[6];
        // One item per Tournament.Id value from 0 to 5, named after the enum member; a value with
        // no member would be named by its digits.
        for (int i = 0; i < 6; i++)
            oList.m_oSpecialCompetitionItems[i] = compListItem(oList.transform, ((Tournament.Id)i).ToString());
        return oList;
    }
    //====================================================================================================================
    // The new competition's settings, with the kind buttons (league, knockout, groups plus knockout) that set it up.
    public static CompetitionSettingsUI buildCompetitionSettingsUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(CompetitionSettingsUI));
        var oSettings = oCanvas.GetComponent<CompetitionSettingsUI>();
        // Every selector made by compSelector calls onAnyButtonChange when its option changes, and
        // it does not wrap past its first or last option.
        oSettings.m_oTeamsCount = compSelector(oSettings, "TeamsCount");
        oSettings.m_oHumanTeamsCount = compSelector(oSettings, "HumanTeamsCount");
        oSettings.m_oGoldenGoalOrDraw = compSelector(oSettings, "GoldenGoalOrDraw");
        // Option 0 is "Draw" and option 1 is "GoldenGoal"; the list's order decides which index
        // means which.
        oSettings.m_oGoldenGoalOrDraw.m_aoOptions = new List<string> { "Draw", "GoldenGoal" };
        oSettings.m_oGoldenGoalOrDrawText = compText(oCanvas.transform, "GoldenGoalOrDrawText");
        oSettings.m_oDebugText = compText(oCanvas.transform, "Debug");

        // The kind screen is made here so that its three buttons can call this settings component
        // directly.
        GameObject oKinds = compCanvas(addScreen("CompetitionKind"));
        compButton(oKinds.transform, "League").onClick.AddListener(oSettings.setNewLeague);
        compButton(oKinds.transform, "Knockout").onClick.AddListener(oSettings.setNewKnockout);
        compButton(oKinds.transform, "GroupsPlusKnockout").onClick.AddListener(oSettings.setNewGroupsPlusKnockout);
        return oSettings;
    }
    //====================================================================================================================
    // Picking the new competition's teams.
    public static EditCompetitionTeamsUI buildEditCompetitionTeamsUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(EditCompetitionTeamsUI));
        var oEdit = oCanvas.GetComponent<EditCompetitionTeamsUI>();
        oEdit.m_oTeamButtonsBG = uiNode(oCanvas.transform, "TeamButtonsBG").GetComponent<RectTransform>();
        oEdit.m_oItemsAnchor = uiNode(oCanvas.transform, "Items");
        // The hidden item the screen clones for each team.
        oEdit.m_oTemplateItem = compTeamItem(oCanvas.transform);
        Button oAdd = compButton(oCanvas.transform, "AddTeam");
        // The add button keeps its GameObject too, so the screen can show or hide it later.
        oAdd.onClick.AddListener(oEdit.onAddTeam);
        oEdit.m_oAddTeamButton = oAdd.gameObject;
        // Only the GameObject is kept; the wiring adds the click handler.
        oEdit.m_oContinueButton = compButton(oCanvas.transform, "Continue").gameObject;
        return oEdit;
    }
    //====================================================================================================================
    // The team picker the teams screen opens to add or change a team: picking one goes back with it.
    public static SelectTeamBehavior buildCompetitionSelectTeam(MenuScreenState _oScreen)
    {
        SelectTeamUI oUI = buildSelectTeamUI(compCanvas(_oScreen).transform, "SelectTeamUI");
        // Pad focus starts on the picker's group button when the screen opens.
        _oScreen.m_screen.GetComponent<MenuCanvas>().firstItem = oUI.m_oGroupButton.GetComponent<Button>();
        // Back from the picker with no event name and the pad's cancel on.
        compBack(_oScreen, "");
        // The behaviour goes on the state object rather than on its canvas, and the new component
        // is returned.
        return _oScreen.gameObject.AddComponent<SelectTeamBehavior>();
    }
    //====================================================================================================================
    // Naming the new competition on the keyboard: back to the teams on cancel, on to the user competitions when named.
    public static CreateNewUserTournament buildCreateNewUserTournament(MenuScreenState _oScreen)
    {
        var oCreate = _oScreen.gameObject.AddComponent<CreateNewUserTournament>();
        // Both targets are siblings under the same parent, found by name, so they must be built
        // before this screen.
        oCreate.m_oPreviousState = compSibling(_oScreen, "EditCompetitionTeams");
        oCreate.m_oNextState = compSibling(_oScreen, "UserCompetitions");
        return oCreate;
    }
    //====================================================================================================================
    // The current competition's teams, where the human-controlled ones are chosen.
    public static CompetitionTeamsUI buildCompetitionTeamsUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(CompetitionTeamsUI));
        var oTeams = oCanvas.GetComponent<CompetitionTeamsUI>();
        oTeams.m_oTeamButtonsBG = uiNode(oCanvas.transform, "TeamButtonsBG").GetComponent<RectTransform>();
        oTeams.m_oItemsAnchor = uiNode(oCanvas.transform, "Items");
        oTeams.m_oTemplateItem = compTeamItem(oCanvas.transform);
        // Its click handler comes from the wiring, which hands it to the progress screen's
        // onContinue.
        oTeams.m_oContinueButton = compButton(oCanvas.transform, "Continue").gameObject;
        // The prompt is kept as a GameObject, which fits showing and hiding it.
        oTeams.m_oSelectHumanTeamsText = compText(oCanvas.transform, "SelectHumanTeams").gameObject;
        return oTeams;
    }
    //====================================================================================================================
    // A started competition: its name, kind and progress, with continue and restart.
    public static OngoingCompetitionUI buildOngoingCompetitionUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(OngoingCompetitionUI));
        var oOngoing = oCanvas.GetComponent<OngoingCompetitionUI>();
        oOngoing.m_oCompetitionName = compText(oCanvas.transform, "Name");
        oOngoing.m_oCompetitionType = compText(oCanvas.transform, "Type");
        oOngoing.m_oCompetitionProgress = compText(oCanvas.transform, "Progress");
        // The same onContinue is added to the teams screen's Continue in the wiring.
        compButton(oCanvas.transform, "Continue").onClick.AddListener(oOngoing.onContinue);
        compButton(oCanvas.transform, "Restart").onClick.AddListener(oOngoing.onRestart);
        return oOngoing;
    }
    //====================================================================================================================
    // The league table with the next fixture or the winner.
    public static LeagueStandingsUI buildLeagueStandingsUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(LeagueStandingsUI));
        var oStandings = oCanvas.GetComponent<LeagueStandingsUI>();
        oStandings.m_oLeagueName = compText(oCanvas.transform, "LeagueName");
        // compScroll's out parameter writes the content node straight into m_oItemsAnchor.
        oStandings.m_oScrollRect = compScroll(oCanvas.transform, out oStandings.m_oItemsAnchor);
        oStandings.m_oTemplateItem = compStandingItem(oCanvas.transform, "Template");
        // The fixture pair keeps both crests and names, for the two teams.
        oStandings.m_oFixtureBG = compPair(oCanvas.transform, "Fixture", out oStandings.m_oCrestTeam0, out oStandings.m_oNameTeam0, out oStandings.m_oCrestTeam1, out oStandings.m_oNameTeam1);
        // The winner and tie-break blocks use only the first crest and name; the second pair is
        // still made under them but is not kept.
        oStandings.m_oWinnerBG = compPair(oCanvas.transform, "Winner", out oStandings.m_oWinnerCrest, out oStandings.m_oWinnerName, out _, out _);
        oStandings.m_oTieBreakBG = compPair(oCanvas.transform, "TieBreak", out oStandings.m_oTieBreakCrest, out oStandings.m_oTieBreakName, out _, out _);
        return oStandings;
    }
    //====================================================================================================================
    // Every league fixture.
    public static LeagueFixtureUI buildLeagueFixtureUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(LeagueFixtureUI));
        var oFixture = oCanvas.GetComponent<LeagueFixtureUI>();
        oFixture.m_oLeagueName = compText(oCanvas.transform, "LeagueName");
        oFixture.m_oScrollRect = compScroll(oCanvas.transform, out oFixture.m_oItemsAnchor);
        // The viewport field is the scroll rect's own 1200 by 700 RectTransform, not a separate
        // child.
        oFixture.m_oViewport = oFixture.m_oScrollRect.GetComponent<RectTransform>();
        oFixture.m_oTemplateItem = compFixtureItem(oCanvas.transform, "Template");
        return oFixture;
    }
    //====================================================================================================================
    // The knockout bracket.
    public static KnockoutUI buildKnockoutUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(KnockoutUI));
        var oKnockout = oCanvas.GetComponent<KnockoutUI>();
        oKnockout.m_oLeagueName = compText(oCanvas.transform, "LeagueName");
        oKnockout.m_oScrollRect = compScroll(oCanvas.transform, out oKnockout.m_oItemsAnchor);
        oKnockout.m_oTemplateItem = compKnockoutItem(oCanvas.transform);
        // The knockout screen has two templates: one for a match and one for the winner at the end
        // of the bracket.
        oKnockout.m_oTemplateItemWinner = compKnockoutWinner(oCanvas.transform);
        return oKnockout;
    }
    //====================================================================================================================
    // The groups (mini fixtures and tables) and the knockout bracket after them.
    public static LeaguePlusKnockoutUI buildLeaguePlusKnockoutUI(MenuScreenState _oScreen)
    {
        GameObject oCanvas = compCanvas(_oScreen, typeof(LeaguePlusKnockoutUI));
        var oGroups = oCanvas.GetComponent<LeaguePlusKnockoutUI>();
        oGroups.m_oLeagueName = compText(oCanvas.transform, "LeagueName");
        oGroups.m_oScrollRect = compScroll(oCanvas.transform, out oGroups.m_oItemsAnchor);
        // The three anchors sit under the scroll content, so the groups and the bracket scroll
        // together.
        oGroups.m_oMiniFixturesAnchor = uiNode(oGroups.m_oItemsAnchor, "MiniFixtures").GetComponent<RectTransform>();
        oGroups.m_oMiniStandingsAnchor = uiNode(oGroups.m_oItemsAnchor, "MiniStandings").GetComponent<RectTransform>();
        oGroups.m_oKnockoutAnchor = uiNode(oGroups.m_oItemsAnchor, "Knockout").GetComponent<RectTransform>();
        // Both fields refer to the same node.
        oGroups.m_oKnockout = oGroups.m_oKnockoutAnchor;
        // The templates are made under the canvas rather than the content, hidden, with the same
        // pieces as the league and knockout screens.
        oGroups.m_oMiniStanding = compGroup(oCanvas.transform, "MiniStanding");
        oGroups.m_oMiniStangingItem = compStandingItem(oCanvas.transform, "MiniStandingItem");
        oGroups.m_oMiniFixtures = compGroup(oCanvas.transform, "MiniFixtures");
        oGroups.m_oMiniFixtureItem = compFixtureItem(oCanvas.transform, "MiniFixtureItem");
        oGroups.m_oKnockoutItem = compKnockoutItem(oCanvas.transform);
        oGroups.m_oKnockoutWinnerItem = compKnockoutWinner(oCanvas.transform);
        return oGroups;
    }
    //====================================================================================================================
    // The pop-up naming a finished competition's winner; its screen shows while it is up.
    public static WinTounamentPopUpUI buildWinTournamentPopUp(Transform _oParent)
    {
        var oPopUp = uiNode(_oParent, "WinTournamentPopUp", typeof(WinTounamentPopUpUI)).GetComponent<WinTounamentPopUpUI>();
        // The pop-up's visible part is its "Screen" child, hidden at first; the pop-up object
        // itself stays active.
        oPopUp.m_oScreen = uiNode(oPopUp.transform, "Screen");
        oPopUp.m_oScreen.SetActive(false);
        oPopUp.m_oCongratulationsText = compText(oPopUp.m_oScreen.transform, "Congratulations").gameObject;
        oPopUp.m_oCrest = buildAvatar(oPopUp.m_oScreen.transform, "Crest", true);
        return oPopUp;
    }

    //====================================================================================================================
    // Pieces. Templates are made hidden: the screens clone them.

    static GameObject compCanvas(MenuScreenState _oScreen, params Type[] _aoTypes)
    {
        GameObject oCanvas = _oScreen.m_screen;
        // Every competition screen is laid out on a 1920 by 1080 rect.
        oCanvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        oCanvas.AddComponent<MenuCanvas>();
        // With no types passed, only the RectTransform and MenuCanvas are added; each type passed
        // is added and then given unityDefaults.
        foreach (Type t in _aoTypes)
            unityDefaults(oCanvas.AddComponent(t));
        return oCanvas;
    }

    // Back to the previous screen on the named event and/or the pad's cancel.
    static void compBack(State _oState, string _sEvent, bool _bPadCancel = true)
    {
        // Added to the state object, not to its canvas; the event name and the pad-cancel flag
        // decide what makes it go back.
        MenuBackBehavior oBack = _oState.gameObject.AddComponent<MenuBackBehavior>();
        oBack.m_listenToEvent = _sEvent;
        oBack.m_bReadPadCancel = _bPadCancel;
    }

    static MenuScreenState compSibling(MenuScreenState _oScreen, string _sName)
    {
        // Finds a screen next to this one under the same parent; it throws if no child has that
        // name.
        return _oScreen.transform.parent.Find(_sName).GetComponent<MenuScreenState>();
    }

    static GameObject compNode(Transform _oParent, string _sName, float _fWidth, float _fHeight, params Type[] _aoTypes)
    {
        GameObject o = uiNode(_oParent, _sName, _aoTypes);
        // Sets only the size; uiNode decides the rest of the layout.
        o.GetComponent<RectTransform>().sizeDelta = new Vector2(_fWidth, _fHeight);
        return o;
    }

    static TextMeshProUGUI compText(Transform _oParent, string _sName)
    {
        return uiNode(_oParent, _sName, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    static Button compButton(Transform _oParent, string _sName)
    {
        // Every button also gets a "Text" label child, whose text is left empty here.
        Button oButton = uiNode(_oParent, _sName, typeof(Button)).GetComponent<Button>();
        compText(oButton.transform, "Text");
        return oButton;
    }

    static ButtonSelector compSelector(CompetitionSettingsUI _oSettings, string _sName)
    {
        ButtonSelector oSelector = buildButtonSelector(_oSettings.transform, _sName);
        // Non-cycling selectors stop at the first and last option instead of wrapping around.
        oSelector.m_bCycleOptions = false;
        oSelector.m_oOptionChangeEvent.AddListener(_oSettings.onAnyButtonChange);
        return oSelector;
    }

    // A scroll view, its scrollbar and its content.
    static ScrollRect compScroll(Transform _oParent, out RectTransform _oContent)
    {
        // The view and its content are both 1200 by 700.
        ScrollRect oScroll = compNode(_oParent, "Scroll", 1200, 700, typeof(ScrollRect)).GetComponent<ScrollRect>();
        // Only a vertical scrollbar is attached.
        oScroll.verticalScrollbar = uiNode(oScroll.transform, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
        _oContent = compNode(oScroll.transform, "Content", 1200, 700).GetComponent<RectTransform>();
        return oScroll;
    }

    // Two crests and names (a fixture), or one (a winner).
    static GameObject compPair(Transform _oParent, string _sName, out SuperAvatar _oCrest0, out TextMeshProUGUI _oName0, out SuperAvatar _oCrest1, out TextMeshProUGUI _oName1)
    {
        // One block, 800 by 100, holds both pairs; a single-team caller discards the second pair.
        GameObject o = compNode(_oParent, _sName, 800, 100);
        _oCrest0 = buildAvatar(o.transform, "Crest0", true);
        _oName0 = compText(o.transform, "Name0");
        _oCrest1 = buildAvatar(o.transform, "Crest1", true);
        _oName1 = compText(o.transform, "Name1");
        return o;
    }

    // A group block (mini table or mini fixtures), with the "itemsAnchor" child its rows go under.
    static Transform compGroup(Transform _oParent, string _sName)
    {
        GameObject o = compNode(_oParent, _sName, 500, 300);
        uiNode(o.transform, "itemsAnchor");
        // Hidden, as the screens clone it for each group.
        o.SetActive(false);
        return o.transform;
    }

    static CompetitionListUITemplateItem compListItem(Transform _oParent, string _sName)
    {
        // A 400 by 300 clickable card; the Button is on the item itself, so the whole card is the
        // click target.
        GameObject o = compNode(_oParent, _sName, 400, 300, typeof(Button), typeof(CompetitionListUITemplateItem));
        var oItem = o.GetComponent<CompetitionListUITemplateItem>();
        oItem.m_oButton = o.GetComponent<Button>();
        oItem.m_oName = compText(o.transform, "Name");
        // m_aoStarts gets a single "Star" image.
        oItem.m_aoStarts = new[] { uiNode(o.transform, "Star", typeof(Image)).GetComponent<Image>() };
        oItem.m_oContinueMark = uiNode(o.transform, "ContinueMark");
        o.SetActive(false);
        return oItem;
    }

    static CompetitionTeamsUITemplateItem compTeamItem(Transform _oParent)
    {
        // Always named "Template", on both team screens that use it.
        GameObject o = compNode(_oParent, "Template", 200, 150, typeof(Button), typeof(CompetitionTeamsUITemplateItem));
        var oItem = o.GetComponent<CompetitionTeamsUITemplateItem>();
        oItem.m_oButton = o.GetComponent<Button>();
        oItem.m_oName = compText(o.transform, "Name");
        oItem.m_oCrest = buildAvatar(o.transform, "Crest", true);
        oItem.m_oHumanControlled = uiNode(o.transform, "Human");
        o.SetActive(false);
        return oItem;
    }

    static LeagueStandingsUITeamplateItem compStandingItem(Transform _oParent, string _sName)
    {
        // Each 1000 by 50 row has points, won, drawn, lost and goal-difference cells; the name is
        // passed in so the same builder makes the mini-table row.
        GameObject o = compNode(_oParent, _sName, 1000, 50, typeof(LeagueStandingsUITeamplateItem));
        var oItem = o.GetComponent<LeagueStandingsUITeamplateItem>();
        oItem.m_oCrest = buildAvatar(o.transform, "Crest", true);
        oItem.m_oTeamName = compText(o.transform, "Name");
        oItem.m_oScore = compText(o.transform, "Points");
        oItem.m_oWinCount = compText(o.transform, "Won");
        oItem.m_oDrawCount = compText(o.transform, "Drawn");
        oItem.m_oLoseCount = compText(o.transform, "Lost");
        oItem.m_oGoalAverge = compText(o.transform, "GoalDifference");
        oItem.m_oHumanControlled = uiNode(o.transform, "Human");
        o.SetActive(false);
        return oItem;
    }

    static LeagueFixtureUITemplateItem compFixtureItem(Transform _oParent, string _sName)
    {
        // The fixture row holds a crest, a human mark, a name and a score for each of the two
        // teams; the name is passed in so the same builder serves the mini fixtures.
        GameObject o = compNode(_oParent, _sName, 1000, 50, typeof(LeagueFixtureUITemplateItem));
        var oItem = o.GetComponent<LeagueFixtureUITemplateItem>();
        oItem.m_oTeamCrest0 = buildAvatar(o.transform, "Crest0", true);
        oItem.m_oTeamHuman0 = uiNode(o.transform, "Human0");
        oItem.m_oTeamName0 = compText(o.transform, "Name0");
        oItem.m_oTeamScore0 = compText(o.transform, "Score0");
        oItem.m_oTeamCrest1 = buildAvatar(o.transform, "Crest1", true);
        oItem.m_oTeamHuman1 = uiNode(o.transform, "Human1");
        oItem.m_oTeamName1 = compText(o.transform, "Name1");
        oItem.m_oTeamScore1 = compText(o.transform, "Score1");
        o.SetActive(false);
        return oItem;
    }

    static KnockoutUITemplateItem compKnockoutItem(Transform _oParent)
    {
        GameObject o = compNode(_oParent, "KnockoutItem", 240, 120, typeof(KnockoutUITemplateItem));
        var oItem = o.GetComponent<KnockoutUITemplateItem>();
        oItem.m_oCrestTeam0 = buildAvatar(o.transform, "Crest0", true);
        oItem.m_oCrestTeam1 = buildAvatar(o.transform, "Crest1", true);
        oItem.m_oTeamName0 = compText(o.transform, "Name0");
        oItem.m_oTeamName1 = compText(o.transform, "Name1");
        oItem.m_oTeamHuman0 = uiNode(o.transform, "Human0");
        oItem.m_oTeamHuman1 = uiNode(o.transform, "Human1");
        // Three 4 by 30 vertical connectors and one horizontal line as wide as the 240-wide item,
        // for the lines drawn between bracket rounds.
        oItem.m_oLineVL = compNode(o.transform, "LineVL", 4, 30).GetComponent<RectTransform>();
        oItem.m_oLineVC = compNode(o.transform, "LineVC", 4, 30).GetComponent<RectTransform>();
        oItem.m_oLineVR = compNode(o.transform, "LineVR", 4, 30).GetComponent<RectTransform>();
        oItem.m_oLineH = compNode(o.transform, "LineH", 240, 4).GetComponent<RectTransform>();
        o.SetActive(false);
        return oItem;
    }

    static KnockoutUITemplateItemWinner compKnockoutWinner(Transform _oParent)
    {
        // The same 240 by 120 size as a match item, with a single crest, name and human mark for
        // the winner.
        GameObject o = compNode(_oParent, "KnockoutWinner", 240, 120, typeof(KnockoutUITemplateItemWinner));
        var oItem = o.GetComponent<KnockoutUITemplateItemWinner>();
        oItem.m_oCrestTeam = buildAvatar(o.transform, "Crest", true);
        oItem.m_oTeamName = compText(o.transform, "Name");
        oItem.m_oTeamHuman = uiNode(o.transform, "Human");
        o.SetActive(false);
        return oItem;
    }
}
