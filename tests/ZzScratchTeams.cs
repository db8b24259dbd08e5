using Xunit;
public class ZzScratchTeams
{
    [Fact]
    public void Smoke()
    {
        TestWorld.boot(); SceneSingleton<SoccerTeamManager>.Instance.setTeamInEditMode(SceneSingleton<SoccerTeamManager>.Instance.getTeamNoRandom("Spain"));
        foreach (MenuScreenState s in new[] { Scenes.s_oSelectTeam, Scenes.s_oMatchSettings, Scenes.s_oSelectTwoTeams, Scenes.s_oPickTeam, Scenes.s_oFormationEditor, Scenes.s_oStageSelection, Scenes.s_oMatchRules, Scenes.s_oTeamSelection, Scenes.s_oTeamEditor })
        {
            System.Console.Error.WriteLine("== " + s.name);
            Scenes.s_oMainMenu.ChangeState(s);
            TestWorld.step(3);
            System.Console.Error.WriteLine("active " + s.m_bActive);
            s.BackToPreviousState();
            TestWorld.step(3);
        }
    }
}
