/// <summary>
/// When played, fetches the match settings through getSoccerMatchSettings(true) and fills them for
/// training. It sets easy difficulty, a length of int.MaxValue, stadium and ball 0, one
/// standard-controlled input 0 on team 0 and no team 1 inputs. It then clears the current
/// tournament and loads the gameplay scene.
/// </summary>
public class LaunchTrainingEvent : TimedEvent {

    public override void play()
    {
        base.play();

        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings(true);
        oSettings.m_iDifficulty = SoccerMatchSettings.eDifficulty.Easy;
        oSettings.m_iMatchLength = int.MaxValue;
        oSettings.m_iStadiumType = 0;
        oSettings.m_iBallType = 0;
        oSettings.m_aoPlayerInputsForTeam0 = new SoccerMatchSettings.PlayerInput[1];
        oSettings.m_aoPlayerInputsForTeam0[0].m_iInputId = 0;
        oSettings.m_aoPlayerInputsForTeam0[0].m_iControlMode = SoccerMatchSettings.eControlMode.Standard;
        oSettings.m_aoPlayerInputsForTeam1 = null;

        oSettings.m_bIsTraining = true;

        SceneSingleton<TournamentManager>.Instance.setCurrentTournament(null);

        StateMachineSingleton<LoadingManager>.Instance.LoadScene("scenes/gameplay/prototype");
    }
}
