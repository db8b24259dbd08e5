/*
 * Asks for a name for a new user competition with the virtual keyboard and, on confirmation, saves
 * a tournament built from CompetitionSettingsUI's choices, the current match settings and
 * EditCompetitionTeamsUI's team names. The listeners added in activate are removed on both
 * outcomes before the menu state changes.
 */
using I2.Loc;
using System;
using UnityEngine;


public class CreateNewUserTournament : Behavior
{
    public string m_sNewTournamentLocalization = "menus and UIs/newCompetition";

    public MenuScreenState m_oPreviousState;
    public MenuScreenState m_oNextState;

    public override void activate()
    {
        base.activate();

        EventManager.Instance.StartListening("NameEntered", onNameEntered);
        EventManager.Instance.StartListening("NameCancel", onNameCancel);

        VirtualKeyboard.Instance.SetInputText(LocalizationManager.GetTranslation(m_sNewTournamentLocalization));
        VirtualKeyboard.Instance.ShowKeyboard(true);
    }

    private void deactivateListeners()
    {
        EventManager.Instance.StopListening("NameEntered", onNameEntered);
        EventManager.Instance.StopListening("NameCancel", onNameCancel);
    }

    private void onNameCancel()
    {
        deactivateListeners();

        HOCUtils.changeLonelyState(m_oPreviousState);
    }

    private void onNameEntered()
    {
        // Removed first so a later name event doesn't run this handler again.
        deactivateListeners();

        string sResult = VirtualKeyboard.Instance.GetInputText();

        // An empty name counts as cancelling.
        if (UnityUtils.isNullOrEmpty(sResult))
        {
            onNameCancel();
            return;
        }


        SoccerMatchSettings oSettings = GameplayManager.getSoccerMatchSettings();
        Tournament oNew = new Tournament();
        oNew.m_oName = sResult;
        oNew.m_iType = CompetitionSettingsUI.m_oConfig.m_iType;
        oNew.m_iVictory = CompetitionSettingsUI.m_oConfig.m_iVictory;
        oNew.m_bUserCreated = true;
        oNew.m_aoTeams = new string[CompetitionSettingsUI.m_oConfig.m_iTeamsCount];

        oNew.m_iDifficulty = oSettings.m_iDifficulty;
        oNew.m_iMatchLength = oSettings.m_iMatchLength;
        oNew.m_iStadiumType = oSettings.m_iStadiumType;
        oNew.m_iBallType = oSettings.m_iBallType;

        // Copies the first team-count names, which the edit screen keeps compacted at the front of
        // its list.
        Array.Copy(EditCompetitionTeamsUI.m_oConfig.m_aoTeamNames, oNew.m_aoTeams, oNew.m_aoTeams.Length);

        TournamentManager.Instance.save(oNew);


        HOCUtils.changeLonelyState(m_oNextState);
    }
}
