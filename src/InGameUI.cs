/*
 * Fills the match HUD from GameplayManager. initialize writes both team names once and then calls
 * update, so the score and clock show from the start. update rewrites only the score and clock, so
 * it can be called every frame. initializeChargeBars hides every player's charge bar.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// The match HUD: team names, score and clock, the players' kick bars, and the banners GameplayMessages shows.
/// </summary>
public class InGameUI : SceneSingleton<InGameUI>
{
    public TextMeshProUGUI m_oTeam1Name;
    public TextMeshProUGUI m_oTeam2Name;
    public TextMeshProUGUI m_oScore;
    public TextMeshProUGUI m_oTime;

    [Header("messages")]
    public GameObject m_oMessageOffside;
    public GameObject m_oMessageFoul;

    //====================================================================================================================
    // Every kick bar starts hidden.
    public void initializeChargeBars()
    {
        // Goes over GameplayManager's full player list, both teams included.
        foreach (PlayerEntity oPlayer in StateMachineSingleton<GameplayManager>.Instance.m_aoPlayers)
            oPlayer.m_oChargeBarUI.updateState(eChargeBarState.None);
    }
    //====================================================================================================================
    public void initialize()
    {
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        m_oTeam1Name.text = getName(oManager.m_aoTeams[0].getSoccerTeam());
        m_oTeam2Name.text = getName(oManager.m_aoTeams[1].getSoccerTeam());
        // Called here so the score and clock are filled together with the names.
        update();
    }
    //====================================================================================================================
    string getName(SoccerTeam _oTeam)
    {
        // A team slot with no SoccerTeam shows an empty name.
        return (_oTeam != null ? _oTeam.getCutName() : "");
    }
    //====================================================================================================================
    public void update()
    {
        GameplayManager oManager = StateMachineSingleton<GameplayManager>.Instance;
        // Written as "2 - 1", with team 0 on the left to match m_oTeam1Name.
        m_oScore.text = oManager.m_aoTeams[0].m_iScore + " - " + oManager.m_aoTeams[1].m_iScore;
        // A null match time leaves the last shown clock in place.
        if (oManager.m_oMatchState.m_sTime != null)
            m_oTime.text = oManager.m_oMatchState.m_sTime;
    }
}
