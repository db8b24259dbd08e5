using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CompetitionTests
{
    List<string> m_asEvents = new List<string>();

    static TournamentManager manager => TestWorld.find<TournamentManager>();
    static Tournament.State current => manager.getCurrentTournament();

    //====================================================================================================================
    // The menu booted, and the competition screens' events recorded.
    void boot()
    {
        TestWorld.boot();
        foreach (string s in new[] { "NewTournament", "ContinueTournament", "ShowLeagueState", "ShowKnockoutState",
                                     "ShowGroupsPlusKnockoutState", "SelectTeams", "AddTeam", "Accept", "TournamentEnd", "Back" })
            EventManager.Instance.StartListening(s, () => m_asEvents.Add(s));
    }

    static string active => Scenes.s_oMenuMachine.getActiveChildState().name;

    // The shown screen's UI component.
    static T ui<T>() where T : Component
    {
        return ((MenuScreenState)Scenes.s_oMenuMachine.getActiveChildState()).m_screen.GetComponentInChildren<T>();
    }

    // A main menu button pressed.
    static void menu(string _sButton)
    {
        select(Scenes.s_oMainMenu.m_screen.transform.Find(_sButton).gameObject);
        press("UISubmit");
    }

    // The menu scene loaded again, as at the end of a match: the main menu replays the checkpoint to the state screen.
    static void menuAgain()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.MENU);
        TestWorld.step(5);
    }

    static void press(string _sAction)
    {
        ReInput.players.GetPlayer(0).SetButton(_sAction, true);
        TestWorld.step();
        ReInput.players.GetPlayer(0).SetButton(_sAction, false);
        TestWorld.step(2);
    }

    // The left stick held up (1) or down (-1) for some frames.
    static void stick(float _fY, int _iFrames = 1)
    {
        ReInput.players.GetPlayer(0).SetAxis("left vertical", _fY);
        TestWorld.step(_iFrames);
        ReInput.players.GetPlayer(0).SetAxis("left vertical", 0.0f);
        TestWorld.step();
    }

    // The stick held down to the list's bottom end, then up: the list leaves that end again.
    static void scrollsOffTheBottom(UnityEngine.UI.ScrollRect _oScroll)
    {
        stick(-1.0f, 150);
        float fBottom = _oScroll.verticalNormalizedPosition;
        Assert.True(fBottom <= 0.0f);
        stick(1.0f);
        Assert.True(_oScroll.verticalNormalizedPosition > fBottom);
    }

    static void select(GameObject _oObject)
    {
        EventSystem.current.SetSelectedGameObject(_oObject);
        TestWorld.step();
    }

    static void answerYes()
    {
        TestWorld.find<ConfirmationMessage>().Accept();
        TestWorld.step(3);
    }

    // A user competition of the kind with the first built-in teams, saved as the creation screens do.
    static Tournament create(Tournament.Type _eType, int _iTeams, string _sName = "Cup", Tournament.Victory _eVictory = Tournament.Victory.GoldenGoal)
    {
        var asTeams = SoccerTeamManager.Instance.getTeamNames().GetRange(0, _iTeams).ToArray();
        var oTournament = new Tournament { m_oName = _sName, m_iType = _eType, m_iVictory = _eVictory, m_bUserCreated = true, m_aoTeams = asTeams };
        manager.save(oTournament);
        return oTournament;
    }

    // Picks the competition on its list, makes the teams human on its teams screen and goes on to its state screen.
    void start(Tournament _oTournament, params int[] _aiHumanTeams)
    {
        menu(_oTournament.m_bUserCreated ? "UserCompetitions" : "GameCompetitions");
        for (int i = manager.getTournamentList(!_oTournament.m_bUserCreated).IndexOf(_oTournament); i > 0; i--)
        {
            press("UIRight");
            TestWorld.step(20);
        }
        press("UISubmit");
        Assert.Same(_oTournament, current.getTournament());

        Assert.Equal("CompetitionTeams", active);
        var oTeams = ui<CompetitionTeamsUI>();
        foreach (int i in _aiHumanTeams)
        {
            select(oTeams.m_oItemsAnchor.transform.GetChild(i).gameObject);
            press("UISubmit");
        }
        Assert.Equal(_aiHumanTeams.Length, current.getHumanPlayerCount());
        select(oTeams.m_oContinueButton);
        press("UISubmit");
    }

    // The state screen of the competition's kind shows; Continue on it sets up the next human match and goes to its
    // sides' screen; the match ends with the given score as the match manager reports it, and the game comes back
    // to the menu. False once the competition is over.
    bool playNext(Func<Tournament.MatchState, (int, int)> _oScore)
    {
        Assert.Equal(current.getTournament().m_iType == Tournament.Type.League ? "LeagueStandings"
            : current.getTournament().m_iType == Tournament.Type.Knockout ? "Knockout" : "LeaguePlusKnockout", active);
        if (current.isFinished())
            return false;

        Tournament.MatchState oMatch = current.getNextMatchState();
        Assert.True(oMatch.m_bIsHumanTeam0 || oMatch.m_bIsHumanTeam1);
        press("UISubmit");
        Assert.Equal("Accept", m_asEvents[m_asEvents.Count - 1]);
        Assert.Equal("PickTeam", active);
        Assert.Same(oMatch.m_oTeam0, GameplayManager.getSoccerMatchSettings().m_oSoccerTeam0);
        Assert.Equal(oMatch.m_bIsHumanTeam1, PickTeamUI.m_oConfig.m_bCanSelectTeamRight);
        (int iScore0, int iScore1) = _oScore(oMatch);
        manager.endMatch(iScore0, iScore1);
        menuAgain();
        return true;
    }

    // Plays it out; the winner pop-up names the winner the competition records.
    SoccerTeam playToWinner(Func<Tournament.MatchState, (int, int)> _oScore)
    {
        while (playNext(_oScore))
            ;
        var oPopUp = TestWorld.find<WinTounamentPopUpUI>();
        Assert.True(oPopUp.m_bIsVisible);
        SoccerTeam oWinner = current.getWinner(out _);
        Assert.Equal(oWinner.m_oName, Singleton<LocalizationGlobalParameters>.Instance.GetParameterValue("WINNER_TEAM"));
        press("UISubmit");
        Assert.False(oPopUp.m_bIsVisible);
        return oWinner;
    }

    static (int, int) homeWins(Tournament.MatchState _o) => (2, 1);

    //====================================================================================================================
    [Theory]
    [InlineData(Tournament.Type.League, 0, "6", Tournament.Victory.AllowDraw)]
    [InlineData(Tournament.Type.Knockout, 1, "8", Tournament.Victory.GoldenGoal)]
    [InlineData(Tournament.Type.GroupsPlusKnockout, 2, "16", Tournament.Victory.GoldenGoal)]
    public void CreatesACompetitionOfEachKind(Tournament.Type _eType, int _iKindButton, string _sTeams, Tournament.Victory _eVictory)
    {
        boot();
        menu("UserCompetitions");
        press("UISubmit");
        Assert.Equal("NewTournament", m_asEvents[m_asEvents.Count - 1]);
        select(ui<RectTransform>().GetChild(_iKindButton).gameObject);
        press("UISubmit");
        var oSettings = ui<CompetitionSettingsUI>();
        Assert.Equal(_eType != Tournament.Type.Knockout, oSettings.m_oGoldenGoalOrDraw.gameObject.activeSelf);
        Assert.True(oSettings.m_oTeamsCount.setSelectedOption(oSettings.m_oTeamsCount.m_aoOptions.IndexOf(_sTeams)));
        oSettings.m_oGoldenGoalOrDraw.setSelectedOption(_eVictory == Tournament.Victory.GoldenGoal ? 1 : 0);
        press("UISubmit");
        Assert.Contains("SelectTeams", m_asEvents);

        // Random teams fill the slots from the add button; one is removed, then picked again on the team picker.
        var oEdit = ui<EditCompetitionTeamsUI>();
        int iTeams = int.Parse(_sTeams);
        for (int i = 0; i < iTeams; i++)
        {
            select(oEdit.m_oAddTeamButton);
            press("UIRandom");
        }
        Assert.False(oEdit.m_oAddTeamButton.activeSelf);
        Assert.True(oEdit.m_oContinueButton.activeSelf);
        select(oEdit.m_oItemsAnchor.transform.GetChild(0).gameObject);
        press("UIDelete");
        Assert.True(oEdit.m_oAddTeamButton.activeSelf);
        Assert.Null(EditCompetitionTeamsUI.m_oConfig.m_aoTeamNames[iTeams - 1]);
        select(oEdit.m_oAddTeamButton);
        press("UISubmit");
        Assert.Equal("CompetitionSelectTeam", active);
        press("UISubmit");
        press("UISubmit");
        Assert.Equal("EditCompetitionTeams", active);
        Assert.Equal(iTeams, new HashSet<string>(EditCompetitionTeamsUI.m_oConfig.m_aoTeamNames).Count - 1);

        select(oEdit.m_oContinueButton);
        press("UISubmit");
        Assert.Equal("NameCompetition", active);
        VirtualKeyboard.Instance.SetInputText("My Cup");
        EventManager.Instance.TriggerEvent("NameEntered");
        TestWorld.step(2);
        Tournament oCreated = manager.getTournament("My Cup");
        Assert.Equal(_eType, oCreated.m_iType);
        Assert.Equal(_eVictory, oCreated.m_iVictory);
        Assert.Equal(iTeams, oCreated.m_aoTeams.Length);
        Assert.Equal("UserCompetitions", Scenes.s_oMenuMachine.getActiveChildState().name);

        // Saved: there after a new start, beside another of the same name.
        TestWorld.restart();
        Assert.Equal(iTeams, manager.getTournament("My Cup").m_aoTeams.Length);
        Assert.Equal("My Cup 2", create(_eType, iTeams, "My Cup").m_oName);
    }

    //====================================================================================================================
    [Fact]
    public void LeagueIsPlayedToItsWinner()
    {
        boot();
        Tournament oLeague = create(Tournament.Type.League, 4);
        start(oLeague, 0);
        Assert.Equal("ShowLeagueState", m_asEvents[m_asEvents.Count - 1]);
        Assert.Equal(12, current.m_aoMatches.Length);
        // The table opens at its top; the stick scrolls it from there to the bottom and back.
        Assert.Equal(1.0f, ui<LeagueStandingsUI>().m_oScrollRect.verticalNormalizedPosition);
        scrollsOffTheBottom(ui<LeagueStandingsUI>().m_oScrollRect);

        // The computer's matches before the first human one are played when the table opens.
        Assert.True(playNext(homeWins));
        for (int i = 0; i < current.m_iNextMatchIndex; i++)
            Assert.True(current.m_aoMatches[i].m_bFinished);
        // The table's "see all fixtures" prompt, clicked, shows every fixture; Back returns to the table.
        Transform oSeeAll = SceneSingleton<MenuNavigation>.Instance.transform.Find("SeeAllFixtures");
        Assert.True(oSeeAll.gameObject.activeSelf);
        oSeeAll.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        TestWorld.step(2);
        Assert.Equal("LeagueFixture", active);
        Assert.Equal(12, ui<LeagueFixtureUI>().m_oItemsAnchor.childCount);
        scrollsOffTheBottom(ui<LeagueFixtureUI>().m_oScrollRect);
        press("UICancel");
        Assert.Equal("LeagueStandings", active);

        SoccerTeam oWinner = playToWinner(homeWins);
        var aoTable = current.getTeamResume();
        Assert.Equal(oWinner, aoTable[0].getSoccerTeam());
        Assert.All(aoTable, o => Assert.Equal(6, o.m_iWinCount + o.m_iDrawCount + o.m_iLoseCount));
        var oStandings = ui<LeagueStandingsUI>();
        Assert.Equal(oWinner.m_oName, oStandings.m_oItemsAnchor.GetChild(0).GetComponent<LeagueStandingsUITeamplateItem>().m_oTeamName.text);

        // Continue on the finished table ends it: the state is dropped, the menu is back at its start.
        press("UISubmit");
        Assert.Equal("TournamentEnd", m_asEvents[m_asEvents.Count - 1]);
        Assert.Null(manager.getState(oLeague));
        Assert.Equal("MainMenu", active);
        menuAgain();
        Assert.Equal("MainMenu", active);
    }

    //====================================================================================================================
    [Theory]
    [InlineData(Tournament.Type.Knockout, 8)]
    [InlineData(Tournament.Type.Knockout, 2)]
    [InlineData(Tournament.Type.GroupsPlusKnockout, 8)]
    [InlineData(Tournament.Type.GroupsPlusKnockout, 16)]
    public void KnockoutBracketFollowsTheResults(Tournament.Type _eType, int _iTeams)
    {
        boot();
        start(create(_eType, _iTeams), 0, 1);
        // The bracket opens within its scroll range (a lone final too); the stick scrolls it off its bottom end.
        var oScroll = _eType == Tournament.Type.Knockout ? ui<KnockoutUI>().m_oScrollRect : ui<LeaguePlusKnockoutUI>().m_oScrollRect;
        Assert.InRange(oScroll.verticalNormalizedPosition, 0.0f, 1.0f);
        scrollsOffTheBottom(oScroll);
        // Team 0 (a human side) always wins; its matches give the bracket's next slots.
        Func<Tournament.MatchState, (int, int)> oTeam0Wins = o => o.m_oTeam0.m_oName == current.getTournament().m_aoTeams[0] ? (3, 0)
            : o.m_oTeam1.m_oName == current.getTournament().m_aoTeams[0] ? (0, 3) : (1, 0);
        SoccerTeam oWinner = playToWinner(oTeam0Wins);
        Assert.Equal(current.getTournament().m_aoTeams[0], oWinner.m_oName);

        int iStart = current.m_aoMatches.Length - current.getKnockoutMatchesCount();
        for (int i = iStart; i < current.m_aoMatches.Length; i++)
        {
            Tournament.Match oMatch = current.m_aoMatches[i];
            Assert.True(oMatch.m_bFinished);
            int iFirstRound = (current.m_aoMatches.Length - iStart + 1) / 2;
            if (i - iStart >= iFirstRound)
            {
                // A later round holds the winners of its two feeder matches.
                int iFeeder = iStart + 2 * (i - iStart - iFirstRound);
                Assert.Equal(current.m_aoMatches[iFeeder].getWinnerTeamIndex(), oMatch.m_iIndexTeam0);
                Assert.Equal(current.m_aoMatches[iFeeder + 1].getWinnerTeamIndex(), oMatch.m_iIndexTeam1);
            }
        }
        var oBracket = _eType == Tournament.Type.Knockout ? ui<KnockoutUI>().m_oItemsAnchor : ui<LeaguePlusKnockoutUI>().m_oKnockoutAnchor;
        Assert.Equal(oWinner.m_oName, oBracket.GetComponentInChildren<KnockoutUITemplateItemWinner>().m_oTeamName.text);

        // Continue on the finished bracket ends it: back at the main menu, the progress gone, the human win's
        // achievement given.
        press("UISubmit");
        Assert.Equal("TournamentEnd", m_asEvents[m_asEvents.Count - 1]);
        Assert.Equal("MainMenu", active);
        TestWorld.restart();
        Assert.Null(manager.getState(manager.getTournament("Cup")));
        Assert.Contains(StateMachineSingleton<AchievementsManager>.Instance.m_achievements, o => o.m_achievementType == AchievementType.TAILORED_VICTORY && o.IsCompleted());
    }

    //====================================================================================================================
    [Fact]
    public void CompetitionContinuesAfterARestartAndIsRestartedAndDeleted()
    {
        boot();
        Tournament oCup = create(Tournament.Type.League, 4);
        start(oCup, 0);
        playNext(homeWins);
        Tournament.Match[] aoMatches = current.m_aoMatches;
        int iNext = current.m_iNextMatchIndex;

        TestWorld.restart();
        oCup = manager.getTournament("Cup");
        menu("UserCompetitions");
        var oList = ui<CompetitionListUI>();
        Assert.True(oList.m_oItemsAnchor.GetComponentInChildren<CompetitionListUITemplateItem>().m_oContinueMark.activeSelf);
        press("UISubmit");
        Assert.Equal("ContinueTournament", m_asEvents[m_asEvents.Count - 1]);
        Assert.Equal(iNext, current.m_iNextMatchIndex);
        Assert.Equal(aoMatches, current.m_aoMatches);
        Assert.True(current.m_abTeamIsPlayer[0]);

        var oOngoing = ui<OngoingCompetitionUI>();
        Assert.Equal($"{(int)((float)iNext / 12f * 100)} %", oOngoing.m_oCompetitionProgress.text);
        oOngoing.onRestart();
        answerYes();
        Assert.Equal("Back", m_asEvents[m_asEvents.Count - 1]);
        Assert.True(current.isNew());
        Assert.Equal(0, current.m_iNextMatchIndex);
        Assert.Null(manager.getState(oCup));

        Assert.Equal("UserCompetitions", active);
        press("UIDelete");
        answerYes();
        Assert.Empty(manager.getTournamentList(false));
        // Out to the main menu and into a quick match (Super Blast): out of the competition left current.
        press("UICancel");
        Assert.NotNull(current);
        menu("SuperBlast");
        Assert.Null(current);
        TestWorld.restart();
        Assert.Empty(manager.getTournamentList(false));
    }

    //====================================================================================================================
    [Fact]
    public void BuiltInCompetitionIsPlayed()
    {
        boot();
        List<Tournament> aoGame = manager.getTournamentList(true);
        Assert.Equal(5, aoGame.Count);
        foreach (Tournament o in aoGame)
            Assert.All(o.m_aoTeams, s => Assert.NotNull(SoccerTeamManager.Instance.getTeamNoRandom(s)));

        Tournament oFiesta = aoGame.Find(o => o.m_iId == Tournament.Id.FiestaTournament);
        start(oFiesta, 2);
        Assert.Equal("ShowKnockoutState", m_asEvents[m_asEvents.Count - 1]);
        playNext(homeWins);
        Assert.Equal(oFiesta.m_iMatchLength, GameplayManager.getSoccerMatchSettings().m_iMatchLength);
        playToWinner(homeWins);
    }

    //====================================================================================================================
    // A 32-team knockout (more than the screens offer, as a built-in one may have) is drawn and played to a winner.
    [Fact]
    public void KnockoutOf32TeamsReachesItsWinner()
    {
        boot();
        var asTeams = new string[32];
        for (int i = 0; i < 32; i++)
            asTeams[i] = SoccerTeamManager.Instance.getTeamNames()[i];
        var oTournament = new Tournament { m_oName = "Big", m_iType = Tournament.Type.Knockout, m_aoTeams = asTeams, m_bUserCreated = true };
        manager.save(oTournament);
        manager.setCurrentTournament(oTournament);
        Assert.Equal(31, current.m_aoMatches.Length);
        Assert.True(current.resolveCPUMatches());
        Assert.NotNull(current.getWinner(out _));
    }

    //====================================================================================================================
    // Teams level on points at the top: the table's winner is the one the ranking (then goal difference) puts first.
    [Theory]
    [InlineData(3)]
    [InlineData(1)]
    public void LeagueWinnerOnEqualPointsFollowsTheRanking(int _iTeam0Margin)
    {
        boot();
        Tournament oLeague = create(Tournament.Type.League, 4, "Cup", Tournament.Victory.AllowDraw);
        start(oLeague, 0, 1, 2, 3);
        // Teams 0 and 1 draw each other and beat 2 and 3, team 0 by _iTeam0Margin, team 1 by 1.
        string[] asTeams = oLeague.m_aoTeams;
        Func<Tournament.MatchState, (int, int)> oScore = o =>
        {
            int i0 = Array.IndexOf(asTeams, o.m_oTeam0.m_oName), i1 = Array.IndexOf(asTeams, o.m_oTeam1.m_oName);
            if (i0 + i1 == 1 || i0 + i1 == 5)
                return (0, 0);
            int iMargin = Math.Min(i0, i1) == 0 ? _iTeam0Margin : 1;
            return i0 < i1 ? (iMargin, 0) : (0, iMargin);
        };
        playToWinner(oScore);
        // Each opening of the finished table may pick again among teams level on everything.
        for (int i = 0; i < 5; i++)
        {
            menuAgain();
            SoccerTeam oWinner = current.getWinner(out _);
            Assert.Equal(oWinner.m_oName, Singleton<LocalizationGlobalParameters>.Instance.GetParameterValue("WINNER_TEAM"));
            Assert.Equal(oWinner, current.getTeamResume()[0].getSoccerTeam());
            if (_iTeam0Margin > 1)
                Assert.Equal(asTeams[0], oWinner.m_oName);
        }
    }
}
