using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TeamTests
{
    static SoccerTeamManager teams { get { return SceneSingleton<SoccerTeamManager>.Instance; } }

    static void press(string _sAction)
    {
        Rewired.ReInput.players.GetPlayer(0).SetButton(_sAction, true);
        TestWorld.step();
        Rewired.ReInput.players.GetPlayer(0).SetButton(_sAction, false);
        TestWorld.step();
    }

    static int[] numbers(SoccerTeam _oTeam) { return _oTeam.m_aoMembers.Select(m => m.m_iShirtNumber).ToArray(); }

    [Fact]
    public void BuiltInTeamsCoverTheCompetitionsAndGroups()
    {
        TestWorld.boot();
        foreach (string sLine in File.ReadAllLines(Scenes.dataPath("Tournaments.csv")).Skip(1))
            foreach (string sTeam in sLine.Split(',').Last().Split('|'))
                Assert.NotNull(teams.getTeamNoRandom(sTeam));

        Assert.Equal(new[] { "Europe", "Americas", "Africa", "Asia", SoccerTeamManager.FAVOURITES_GROUP, SoccerTeamManager.USER_AVATARS_GROUP }, teams.getGroupNames());
        Assert.Empty(teams.getTeamsFromGroup(SoccerTeamManager.USER_AVATARS_GROUP));
        foreach (SoccerTeam oTeam in teams.getTeams())
        {
            Assert.Equal(11, numbers(oTeam).Distinct().Count());
            Assert.True(SceneSingleton<AvatarManager>.Instance.ExistsGameAvatar(oTeam.m_aoMembers[0].m_avatarName));
        }
        Assert.Null(teams.getTeamNoRandom("Spain", "Asia"));
        Assert.NotNull(teams.getTeam("Nowhere", null));
        Assert.Equal("SPA", teams.getTeamNoRandom("Spain").getCutName());
    }

    [Fact]
    public void CreatedDuplicatedRenamedRegroupedAndDeletedTeamsSurviveRestart()
    {
        TestWorld.boot();
        SoccerTeam oNew = teams.createRandomTeam();
        teams.AddTeam(oNew);
        teams.saveTeams();
        SoccerTeam oSpain = teams.getTeamNoRandom("Spain");
        oSpain.m_bFavorite = true;
        SoccerTeam oCopy = teams.DuplicateTeam(oSpain);
        Assert.Equal("Spain 2", oCopy.m_oName);
        Assert.Equal(oSpain.m_iId, oCopy.m_iCopyOfId);
        Assert.True(oCopy.isUserTeam() && !oSpain.isUserTeam());
        teams.setTeamInEditMode(oCopy);
        oCopy.m_oName = "Furia";
        oCopy.m_oGroup = "Mine";
        teams.saveTeamInEditMode();

        TestWorld.restart();
        Assert.NotNull(teams.getTeamNoRandom(oNew.m_oName, SoccerTeamManager.NEW_TEAMS_GROUP));
        SoccerTeam oFuria = teams.getTeamNoRandom("Furia", "Mine");
        Assert.Equal(1, oFuria.m_iCopyOfId);
        Assert.Equal(new[] { "Spain" }, teams.getTeamNamesFromGroup(SoccerTeamManager.FAVOURITES_GROUP));
        teams.RemoveTeam(oFuria);
        teams.saveTeams();

        TestWorld.restart();
        Assert.Null(teams.getTeamNoRandom("Furia"));
        Assert.Equal(35, teams.getTeamCount());
    }

    [Fact]
    public void TeamPickerTogglesAFavouriteThatThenShowsInFavourites()
    {
        TestWorld.boot();
        Scenes.s_oMainMenu.ChangeState(Scenes.s_oSelectTeam);
        TestWorld.step(3);
        SelectTeamUI oUI = TestWorld.find<SelectTeamUI>();
        Assert.Equal("Spain", oUI.m_oSelectedTeam.m_oName);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(oUI.m_oTeamButton);
        press("UIRandom");
        Assert.True(teams.getTeamNoRandom("Spain").m_bFavorite);
        Assert.True(oUI.m_oFavoriteMark.activeSelf);

        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(oUI.m_oGroupButton);
        press("UILeft");
        Assert.Equal(SoccerTeamManager.FAVOURITES_GROUP, oUI.m_oGroupButtonSelector.getSelectedOption());
        Assert.Equal("Spain", oUI.m_oTeamButtonSelector.getSelectedOption());
    }

    [Theory]
    [InlineData(1, 5, true)]    // 5 belongs to another member: the two swap
    [InlineData(1, 77, false)]  // a free number is simply taken
    public void ShirtNumbersStayUnique(int _iMember, int _iNumber, bool _bSwapped)
    {
        TestWorld.boot();
        SoccerTeam oTeam = teams.createRandomTeam();
        Assert.Equal(_bSwapped, oTeam.setMemberShirtNumber(_iMember, _iNumber));
        Assert.Equal(_iNumber, oTeam.m_aoMembers[_iMember].m_iShirtNumber);
        Assert.Equal(11, numbers(oTeam).Distinct().Count());
    }

    [Fact]
    public void SquadEditsAreDirtyRevertAndSave()
    {
        TestWorld.boot();
        SoccerTeam oTeam = teams.getTeamNoRandom("Italy");
        string sKeeper = oTeam.m_aoMembers[0].m_avatarName;
        teams.setTeamInEditMode(oTeam);
        Assert.False(teams.isTeamInEditModeDirty());
        (oTeam.m_aoMembers[0], oTeam.m_aoMembers[1]) = (oTeam.m_aoMembers[1], oTeam.m_aoMembers[0]);
        Assert.True(teams.isTeamInEditModeDirty());
        teams.revertChangesInTeamEdited();
        Assert.Equal(sKeeper, oTeam.m_aoMembers[0].m_avatarName);
        Assert.False(teams.isTeamInEditModeDirty());

        oTeam.setMemberShirtNumber(3, 99);
        teams.saveTeams();
        TestWorld.restart();
        Assert.Equal(99, teams.getTeamNoRandom("Italy").m_aoMembers[3].m_iShirtNumber);
    }

    [Fact]
    public void DuplicateRestoresToItsOriginalAndKeepsItsPaintedCrest()
    {
        TestWorld.boot();
        SoccerTeam oCopy = teams.DuplicateTeam(teams.getTeamNoRandom("Brazil"));
        teams.setTeamInEditMode(oCopy);
        oCopy.m_aoMembers[4].m_avatarName = "Somebody";
        oCopy.setMemberShirtNumber(4, 50);
        teams.teamInEditModeToOrigialState();
        Assert.Equal(teams.getTeamNoRandom("Brazil").getPlayerNames(), oCopy.getPlayerNames());
        Assert.Equal("Brazil 2", oCopy.m_oName);

        Texture2D oPainted = SoccerCrestManager.newCrestTexture();
        oPainted.SetPixel(3, 4, Color.red);
        SceneSingleton<SoccerCrestManager>.Instance.setCrest(oCopy.m_oName, oPainted);
        SceneSingleton<SoccerCrestManager>.Instance.saveCrests();
        teams.saveTeams();

        TestWorld.restart();
        Texture2D oCrest = teams.getTeamNoRandom("Brazil 2").getCrest().texture;
        Assert.Equal(Color.red, oCrest.GetPixel(3, 4));
        Assert.Equal("crest11", teams.getTeamNoRandom("Brazil").getCrest().texture.name);
    }

    [Theory]
    [InlineData(3, 0)]
    [InlineData(8, 2)]
    [InlineData(10, 2)]             // the competitions' default, not in the table
    [InlineData(int.MaxValue, 2)]   // training
    [InlineData(1, 0)]
    public void MatchLengthIndexToleratesLengthsOutsideTheTable(int _iMinutes, int _iIndex)
    {
        Assert.Equal(_iIndex, SoccerMatchSettings.getIndexOfTime(_iMinutes));
    }
}
