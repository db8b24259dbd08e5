/*
 * Holds the settings chosen for a new user competition in the static Config, which
 * CreateNewUserTournament later reads to build the tournament. One of the setNew methods must set
 * the type before this screen is enabled, because OnEnable builds the team count choices from that
 * type's details. Every selector change goes through onAnyButtonChange, which reads the selectors
 * into Config and passes the team count to EditCompetitionTeamsUI as its required count.
 * Submitting moves on to team selection with the edit screen's names cleared.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CompetitionSettingsUI : SceneSingleton<CompetitionSettingsUI>
{  
    /// <summary>
    /// Plain value struct held in a static field, so the choices outlive this component and other
    /// screens read them without a reference to it.
    /// </summary>
    public struct Config
    {  
        public Tournament.Type m_iType;
        public int m_iTeamsCount;
        public int m_iHumanTeamsCount;
        public Tournament.Victory m_iVictory;
    }

    public ButtonSelector m_oTeamsCount;
    public ButtonSelector m_oHumanTeamsCount;
    public ButtonSelector m_oGoldenGoalOrDraw;

    public TextMeshProUGUI m_oGoldenGoalOrDrawText;

    public TextMeshProUGUI m_oDebugText;

    public static Config m_oConfig;    

    private List<string> m_aoTeamsCountOptions = new List<string>();
    private List<string> m_aoHumanTeamsCountOptions = new List<string>();
    private bool m_bEnableVictorySelector;

    public void setNewLeague()
    {
        m_oConfig.m_iType = Tournament.Type.League;
    }

    public void setNewKnockout()
    {
        m_oConfig.m_iType = Tournament.Type.Knockout;
    }

    public void setNewGroupsPlusKnockout()
    {
        m_oConfig.m_iType = Tournament.Type.GroupsPlusKnockout;
    }

    private void OnEnable()
    {
        m_aoTeamsCountOptions.Clear();
        m_aoHumanTeamsCountOptions.Clear();

        Tournament.Details oTDetails = Tournament.getDetailsFor(m_oConfig.m_iType);
        // For types needing a power-of-two count, i is replaced by the helper's result before it
        // is added, and the loop resumes from that value plus one, so the list holds each value
        // the helper returns rather than every integer in range.
        for (int i = oTDetails.m_iMin; i <= oTDetails.m_iMax; i++)
        {
            if(oTDetails.m_bTeamCountMustBePowerOfTwo)
            {
                i = UnityUtils.nextPowerOfTwo(i);
            }

            m_aoTeamsCountOptions.Add(i.ToString());
        }

        // Human count choices always run from 1 to TEAM_MAX; pollValues narrows them to the chosen
        // team count through the clamp.
        for (int i = 1; i <= Tournament.TEAM_MAX; i++)
        {
            m_aoHumanTeamsCountOptions.Add(i.ToString());
        }
        
        m_oTeamsCount.setOptions(m_aoTeamsCountOptions);
        m_oHumanTeamsCount.setOptions(m_aoHumanTeamsCountOptions);


        // Must be set before onAnyButtonChange below, since pollValues reads it to decide whether
        // the victory selector counts.
        m_bEnableVictorySelector = m_oConfig.m_iType == Tournament.Type.GroupsPlusKnockout
                                    || m_oConfig.m_iType == Tournament.Type.League;
        m_oGoldenGoalOrDraw.gameObject.SetActive(m_bEnableVictorySelector);
        m_oGoldenGoalOrDrawText.gameObject.SetActive(m_bEnableVictorySelector);

        onAnyButtonChange();

    }

    private void Update()
    {
        if (RewiredManager.Instance.GetMenuPlayerActionDown("UISubmit"))
        {
            pollValues();
            EventManager.Instance.TriggerEvent("SelectTeams");
            EditCompetitionTeamsUI.m_oConfig.clearNames();
        } 
    }

    /// <summary>
    /// The string argument is ignored and all values are read back from the selectors, so this can
    /// serve as the change callback of any selector.
    /// </summary>
    public void onAnyButtonChange(string oValue = null)
    {
        pollValues();
        updateScreen();

        // set edit count
        EditCompetitionTeamsUI.m_oConfig.m_iRequiredCount = m_oConfig.m_iTeamsCount;
    }

    private void pollValues()
    {
        m_oConfig.m_iTeamsCount = int.Parse(m_oTeamsCount.getSelectedOption());
        // The human count range is passed as 0 to one less than the team count, so 8 teams gives 0
        // to 7, and only then is the human count read.
        m_oHumanTeamsCount.setClamp(new Vector2Int(0, m_oConfig.m_iTeamsCount - 1));
        m_oConfig.m_iHumanTeamsCount = int.Parse(m_oHumanTeamsCount.getSelectedOption());

        if (m_bEnableVictorySelector)
        {
            // Option 0 allows draws, any other option golden goal.
            m_oConfig.m_iVictory = m_oGoldenGoalOrDraw.m_iSelectedOption == 0
                                    ? Tournament.Victory.AllowDraw
                                    : Tournament.Victory.GoldenGoal;

        }
        else
        {
            // Types other than League and GroupsPlusKnockout get golden goal whatever the hidden
            // selector holds.
            m_oConfig.m_iVictory = Tournament.Victory.GoldenGoal;
        }
    }
    private void updateScreen()
    {
        
    }
}
