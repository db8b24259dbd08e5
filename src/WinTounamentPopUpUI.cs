/*
 * Shows a tournament-winner popup through a small state machine held in m_oCurrentAction, which
 * Update runs every frame. ShowWinner fills the localization parameters, refreshes all localized
 * text, sets up the crest and starts the machine. The next frame shows the screen and switches to
 * waiting, and the waiting state closes the screen and clears the action once submit has been
 * pressed. m_bIsVisible is true from ShowWinner until that close.
 */
using System;
using UnityEngine;

public class WinTounamentPopUpUI : SceneSingleton<WinTounamentPopUpUI>
{
    public GameObject m_oScreen;
    public GameObject m_oCongratulationsText;
    public SuperAvatar m_oCrest;

    [NonSerialized]
    public bool m_bIsVisible = false;
    private bool m_bExit = false;
    private Action m_oCurrentAction;

    public void ShowWinner (SoccerTeam oSoccerTeam, Tournament oTournament, bool bIsHuman)
    {
        // A missing team or tournament closes the popup at once and stops the state machine.
        if (oSoccerTeam == null || oTournament == null)
        {
            m_bIsVisible = false;
            m_bExit = true;
            m_oCurrentAction = null;
            m_oScreen.SetActive(false);
            return;
        }

        Singleton<LocalizationGlobalParameters>.Instance.SetParam ("WINNER_TEAM", oSoccerTeam.m_oName);
        Singleton<LocalizationGlobalParameters>.Instance.SetParam ("CURRENT_TOURNAMENT", oTournament.m_oName);

        // Runs after the parameters are set, so that localized texts that use them pick up the new
        // names.
        I2.Loc.LocalizationManager.LocalizeAll(false);

        m_oCrest.InitAvatar();

        SoccerTeamExtension.SetCrest(m_oCrest, oSoccerTeam, "?");

        m_bIsVisible = true;
        m_bExit = false;
        m_oCurrentAction = state_start;
        // The congratulations text appears only when bIsHuman is true.
        m_oCongratulationsText.SetActive(bIsHuman);
    }

    public void Update ()
    {
        if (m_oCurrentAction != null)
            m_oCurrentAction();
    }

    private void state_start()
    {
        m_oScreen.SetActive (true);

        m_oCurrentAction = state_waitForDismiss;
    }

    private void state_waitForDismiss()
    {
        if (m_bExit)
        {
            m_oScreen.SetActive(false);
            m_bIsVisible = false;
            m_oCurrentAction = null;
            return;
        }

        // The press is recorded here, and the screen closes on the following frame.
        m_bExit = SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit");
    }
}
