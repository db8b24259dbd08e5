/*
 * Runs a two-step team choice: selector 0 picks team 0, then selector 1 picks team 1. On
 * activation it restores the last saved "group/name" pair for each side, filling any missing side
 * with the first team from SoccerTeamManager that the other side is not using. Selections arrive
 * through onTeamSelected. The second pick saves both names and moves to m_oNextState, while cancel
 * steps back to selector 0 or, from selector 0, to the previous state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SelectTwoTeamsBehavior : Behavior
{
    public State m_oNextState;
    public SelectTeamUI[] m_aoTeamSelector;

    /// <summary>
    /// Held as "group/name"; team 0's value waits until team 1 is picked so both are saved
    /// together.
    /// </summary>
    private string m_sPickedTeam0, m_sPickedTeam1;

    private int m_iTeamSelectorIndex;
    /// <summary>
    /// update applies this index whenever it differs from m_iTeamSelectorIndex.
    /// </summary>
    private int m_iWantedSelectorIndex;

    public override void activate()
    {
        base.activate();

        m_iWantedSelectorIndex = 0;     //always start with team 0
        m_iTeamSelectorIndex = -1;      //no team selector will be selected yet

        string sGroupName0 = null;
        string sGroupName1 = null;
        string sTeamName0 = null;
        string sTeamName1 = null;

        if (!UnityUtils.isNullOrEmpty(SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName0))
        {
            // A saved value must contain '/', since index 1 of the split is read.
            sGroupName0 = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName0.Split('/')[0];
            sTeamName0 = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName0.Split('/')[1];
        }
        if (!UnityUtils.isNullOrEmpty(SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName1))
        {
            sGroupName1 = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName1.Split('/')[0];
            sTeamName1 = SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName1.Split('/')[1];
        }

        //if any of the two teams is not initialized in the saved options, set a default one
        //(happens if reloading the game after setting some stuff in the game scene)
        if (sTeamName0 == null || sTeamName1 == null)
        {
            List<SoccerTeam> aoTeams = SceneSingleton<SoccerTeamManager>.Instance.getTeams();
            // Teams whose names are already chosen are dropped, so a default never repeats the
            // other side; only names are compared, not groups.
            aoTeams.RemoveAll(x => x.m_oName == sTeamName0 || x.m_oName == sTeamName1);
            // Example: team 0 saved, team 1 missing. Team 0's name is removed from the list, and
            // team 1 takes the first remaining team.
            if (aoTeams.Count > 0 && sTeamName0 == null)
            {
                sTeamName0 = aoTeams[0].m_oName;
                sGroupName0 = aoTeams[0].m_oGroup;
                aoTeams.RemoveAt(0);
            }
            if (aoTeams.Count > 0 && sTeamName1 == null)
            {
                sTeamName1 = aoTeams[0].m_oName;
                sGroupName1 = aoTeams[0].m_oGroup;
            }
        }


        m_aoTeamSelector[0].m_oSelectedTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeam(sTeamName0, sGroupName0);
        m_aoTeamSelector[1].m_oSelectedTeam = SceneSingleton<SoccerTeamManager>.Instance.getTeam(sTeamName1, sGroupName1);

        for (int i = 0; i < m_aoTeamSelector.Length; i++)
        {
            // Clearing first keeps repeated activations from adding onTeamSelected more than once.
            m_aoTeamSelector[i].m_oTeamSelectedEvent.RemoveAllListeners();
            m_aoTeamSelector[i].m_oTeamSelectedEvent.AddListener(onTeamSelected);
        }
    }

    public override void update()
    {
        base.update();

        if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
        {
            // On selector 1 (or before any selector is shown), cancel returns to selector 0
            // instead of leaving.
            if (m_iTeamSelectorIndex == 0)
            {
                m_oState.BackToPreviousState();
            }
            else
            {
                m_iWantedSelectorIndex = 0;
            }
        }

        if (m_iWantedSelectorIndex != m_iTeamSelectorIndex)
        {
            SetSelectingTeam(m_iWantedSelectorIndex);
        }
    }

    private void SetSelectingTeam(int _iIndex)
    {
        m_iTeamSelectorIndex = _iIndex;

        // Selection is cleared before the selectors toggle, then set to the newly active
        // selector's group button so focus lands on it.
        EventSystem.current.SetSelectedGameObject(null);

        for (int i = 0; i < m_aoTeamSelector.Length; i++)
        {
            m_aoTeamSelector[i].SetActive(i == m_iTeamSelectorIndex);
        }

        EventSystem.current.SetSelectedGameObject(m_aoTeamSelector[m_iTeamSelectorIndex].m_oGroupButton);
    }

    public void onTeamSelected(SoccerTeam oTeam)
    {
        SoccerMatchSettings matchSettings = GameplayManager.getSoccerMatchSettings(false);

        // Team 0 in the match settings changes right away, but the saved names change only after
        // team 1 is picked.
        switch (m_iTeamSelectorIndex)
        {
            case 0:
                matchSettings.m_oSoccerTeam0 = oTeam;
                m_sPickedTeam0 = string.Format("{0}/{1}", oTeam.m_oGroup, oTeam.m_oName);
                m_iWantedSelectorIndex = 1;
                break;

            case 1:
                matchSettings.m_oSoccerTeam1 = oTeam;
                m_sPickedTeam1 = string.Format("{0}/{1}", oTeam.m_oGroup, oTeam.m_oName);

                SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName0 = m_sPickedTeam0;
                SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings.m_sVsTeamName1 = m_sPickedTeam1;
                SceneSingleton<DataManager>.Instance.SaveGame();

                m_oState.ChangeState(m_oNextState, null, false, false);
                break;
        }
    }
}
