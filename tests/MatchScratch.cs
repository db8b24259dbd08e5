using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class MatchScratch
{
    readonly ITestOutputHelper m_oOut;
    public MatchScratch(ITestOutputHelper _oOut) { m_oOut = _oOut; }
    [Fact]
    public void Diag()
    {
        TestWorld.boot(30);
        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings(true);
        var aoTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeams();
        oSettings.m_oSoccerTeam0 = aoTeams[0]; oSettings.m_oSoccerTeam1 = aoTeams[1]; oSettings.m_iMatchLength = 2;
        new GameObject("Start").AddComponent<StartMatchWithSettings>().play();
        for (int i = 0; i < 300 && StateMachineSingleton<GameplayManager>.Instance == null; i++) TestWorld.step();
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        for (int i = 0; i < 9000; i++)
        {
            TestWorld.step();
            if (i % 600 == 0)
            {
                string s = string.Join(" ", oManager.m_aoPlayers.Select(p => (p.m_oActions.getActiveChildState() == null ? p.m_oStateMachine.getActiveChildState()?.name : p.m_oActions.getActiveChildState().name)));
                var pr = StateMachineSingleton<AIManager>.Instance.m_oPrediction;
                m_oOut.WriteLine($"{i} {oManager.getActiveChildState()?.name} t {oManager.m_oMatchState.m_sTime} ball {GameUtils.ball.transform.position} owner {GameUtils.ball.m_oPlayerOwner?.name} pred {pr.m_iPossession} {pr.m_oPlayer1?.name} {pr.m_oPlayer2?.name} | {s}");
            }
        }
    }
}
