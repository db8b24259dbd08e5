/*
 * Lets the player fill the team slots for a new competition, keeping the chosen names in the
 * static Config that CreateNewUserTournament copies from. The required slot count comes from
 * CompetitionSettingsUI; OnEnable stores a team returned from the team picker, compacts the names
 * and refreshes, and updateScreen draws one button per required slot plus an add button on the
 * first empty one. Adding or changing a slot records its index and fires "AddTeam", and the picked
 * team arrives as SoccerTeamManager's edit-mode team when the screen is enabled again. Removing
 * and random filling edit the names and rerun OnEnable to recompact.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditCompetitionTeamsUI : MonoBehaviour
{
    /// <summary>
    /// Once OnEnable has run, the names sit at the front of m_aoTeamNames with nulls after them.
    /// </summary>
    public class Config
    {
        public int m_iRequiredCount = Tournament.TEAM_MAX;
        public string[] m_aoTeamNames = new string[Tournament.TEAM_MAX];

        public void clearNames()
        {
            for (int i = 0; i < m_aoTeamNames.Length; i++)
                m_aoTeamNames[i] = null;
        }
    }

    public Vector2Int m_vGridSizeMax = new Vector2Int(6, 6);

    public RectTransform m_oTeamButtonsBG;

    public GameObject m_oAddTeamButton;

    public GameObject m_oContinueButton;

    public GameObject m_oItemsAnchor;
    public CompetitionTeamsUITemplateItem m_oTemplateItem;

    public static Config m_oConfig = new Config();

    /// <summary>
    /// Slot waiting for a team from the picker, or -1 when none is pending.
    /// </summary>
    private int iAddTeamAtIndex = -1;

    private CompetitionTeamsUITemplateItem[] m_aoItems;
    private Vector2[] m_aoItemDestination;
    private Vector2 m_vTeamButtonSize;
    private Vector2 m_vAreaSize;
    private Vector2Int m_vGridSize;

    private int m_iTeamsCount;

    private string[] m_aoTeamNamesTmp = new string[Tournament.TEAM_MAX];

    private GameObject m_oCurrentButton;

    private void OnEnable()
    {
        // Refreshed from the settings screen on every enable.
        m_oConfig.m_iRequiredCount = CompetitionSettingsUI.m_oConfig.m_iTeamsCount;

        // add new team
        if (iAddTeamAtIndex != -1 && SoccerTeamManager.Instance.getTeamInEditMode() != null)
        {
            // The picked team goes into the recorded slot, and edit mode is cleared so a later
            // enable doesn't store it again.
            m_oConfig.m_aoTeamNames[iAddTeamAtIndex] = SoccerTeamManager.Instance.getTeamInEditMode().m_oName;
            SoccerTeamManager.Instance.setTeamInEditMode(null);
            iAddTeamAtIndex = -1;
        }

        m_vTeamButtonSize = m_oTemplateItem.GetComponent<RectTransform>().sizeDelta
        * m_oTemplateItem.transform.localScale;

        // count teams
        m_iTeamsCount = 0;
        // Names are copied aside and written back without gaps, so [A, null, B] becomes [A, B,
        // null] with a count of 2; the next loop nulls the leftover tail.
        Array.Copy(m_oConfig.m_aoTeamNames, m_aoTeamNamesTmp, Tournament.TEAM_MAX);
        for (int i = 0; i < Tournament.TEAM_MAX; i++)
        {
            
            if (!string.IsNullOrEmpty(m_aoTeamNamesTmp[i]))
            {
                m_oConfig.m_aoTeamNames[m_iTeamsCount] = m_aoTeamNamesTmp[i];
                m_iTeamsCount++;
            }
        }

        // remove if deleted one
        for (int i = m_iTeamsCount; i < Tournament.TEAM_MAX; i++)
        {
            m_oConfig.m_aoTeamNames[i] = null;
        }

        // The button pool is built once and reused on later enables.
        if (m_aoItems == null)
        {
            m_aoItems = new CompetitionTeamsUITemplateItem[Tournament.TEAM_MAX];
            m_aoItemDestination = new Vector2[33]; // +1 for the add button we loop over

            // instansiate buttons just hide them at start
            UnityUtils.destroyAllChildrens(m_oItemsAnchor.gameObject);

            for (int i = 0; i < Tournament.TEAM_MAX; i++)
            {
                m_aoItems[i] = GameObject.Instantiate<CompetitionTeamsUITemplateItem>(m_oTemplateItem);
                m_aoItems[i].transform.SetParent(m_oItemsAnchor.transform);
            }
        }

        // set the areaSize
        updateScreen();

    }

    private void updateScreen(bool _bSetPositionsToDestinationNow = true)
    {
        int iPrevEmpty = -1;
        for (int i = 0; i < Tournament.TEAM_MAX && iPrevEmpty == -1; i++)
        {
            iPrevEmpty = m_oConfig.m_aoTeamNames[i] == null ? i : iPrevEmpty;
        }



        // The grid and layout follow the required count, not the number of filled slots, so empty
        // slots keep their cells.
        int iTeamsCount = m_oConfig.m_iRequiredCount;
        bool bAddButton = iTeamsCount > m_iTeamsCount;

        int iCounter = 0;
        m_vGridSize = m_vGridSizeMax;
        float fSmallestRest = 0;
        // Same shape search as the tournament team screen: for 10 required slots, 6 columns gives
        // 1.67 and then 5 divides exactly, so the grid is 5 by 2.
        for (int x = m_vGridSizeMax.x; x > 0; x--)
        {
            float fCalc = (float)m_oConfig.m_iRequiredCount / x;
            if (fCalc == (int)fCalc && fCalc < m_vGridSizeMax.y)
            {
                m_vGridSize.x = x;
                m_vGridSize.y = (int)fCalc;
                break;
            }
            else
            {
                float fRest = fCalc - (float)System.Math.Truncate(fCalc);
                fCalc = Mathf.Ceil(fCalc);
                if (fRest > fSmallestRest && fCalc <= m_vGridSizeMax.y)
                {
                    fSmallestRest = fRest;
                    m_vGridSize.x = x;
                    m_vGridSize.y = (int)fCalc;
                }
            }
        }


        // Here the area spans the full chosen grid on both axes.
        m_vAreaSize = m_vTeamButtonSize;
        m_vAreaSize.x *= m_vGridSize.x;
        m_vAreaSize.y *= m_vGridSize.y;

        int iFirstEmpty = -1;

        if (_bSetPositionsToDestinationNow)
            m_oTeamButtonsBG.sizeDelta = m_vAreaSize + m_vAreaSize * 0.15f;

        for (int x = 0; x < m_vGridSize.x; x++)
        {
            for (int y = 0; y < m_vGridSize.y; y++)
            {
                if (iCounter >= m_oConfig.m_iRequiredCount)
                    break;

                m_aoItemDestination[iCounter].x = m_vAreaSize.x * -0.5f + x * m_vTeamButtonSize.x + m_vTeamButtonSize.x * 0.5f;
                m_aoItemDestination[iCounter].y = m_vAreaSize.y * 0.5f - y * m_vTeamButtonSize.y - m_vTeamButtonSize.y * 0.5f;

                SoccerTeam oTeam = SoccerTeamManager.Instance.getTeamNoRandom(m_oConfig.m_aoTeamNames[iCounter], null);

                m_aoItems[iCounter].m_iIndex = iCounter;
                // When no team comes back for a slot, setup shows "?" and the button can't be
                // pressed.
                m_aoItems[iCounter].setup(oTeam, false, oTeam != null);

                m_aoItems[iCounter].gameObject.SetActive((iCounter < m_oConfig.m_iRequiredCount));
                if (oTeam == null && iFirstEmpty == -1)
                    iFirstEmpty = y;

                if (_bSetPositionsToDestinationNow)
                    m_aoItems[iCounter].transform.localPosition = m_aoItemDestination[iCounter];

                iCounter++;

            }
        }

        // hide the others
        for (int i = iCounter; i < m_aoItems.Length; i++)
        {
            m_aoItems[i].gameObject.SetActive(false);
        }

        // Continue appears only once every required slot is filled.
        m_oContinueButton.gameObject.SetActive(m_iTeamsCount >= m_oConfig.m_iRequiredCount);

        if (bAddButton)
        {
            // Because the names are compacted, m_iTeamsCount is the first empty slot, and the add
            // button takes that slot's position and one button's size.
            m_oAddTeamButton.gameObject.SetActive(true);
            m_oAddTeamButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_vTeamButtonSize.x);
            m_oAddTeamButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_vTeamButtonSize.y);
            if (_bSetPositionsToDestinationNow)
            {
                // Reparenting makes it the anchor's last child, so it draws above the empty slot's
                // button at the same spot.
                m_oAddTeamButton.transform.SetParent(m_oItemsAnchor.transform);
                m_oAddTeamButton.transform.localPosition = m_aoItemDestination[m_iTeamsCount];
            }

        }
        else
        {
            m_oAddTeamButton.gameObject.SetActive(false);
        }
    }

    private void setSelecTeamUITeamFilter()
    {
        List<string> aoTeams = new List<string>();
        for (int i = 0; i < m_iTeamsCount; i++)
        {
            aoTeams.Add(m_oConfig.m_aoTeamNames[i]);
        }

        SelectTeamUI.m_aoTeamFilter = aoTeams;
    }

    public void onAddTeam()
    {
        // The names are compacted, so the first empty slot sits at the filled count.
        iAddTeamAtIndex = m_iTeamsCount;
        setSelecTeamUITeamFilter();

        EventManager.Instance.TriggerEvent("AddTeam");
    }

    public void onChangeTeam(CompetitionTeamsUITemplateItem _oItem)
    {
        if (!_oItem)
            return;

        // Records the selected slot so the picked team replaces its name.
        iAddTeamAtIndex = _oItem.m_iIndex;
        setSelecTeamUITeamFilter();
        EventManager.Instance.TriggerEvent("AddTeam");
    }

    public void onRemoveTeam(CompetitionTeamsUITemplateItem _oItem)
    {
        if (!_oItem)
            return;

        // OnEnable then closes the gap and redraws.
        m_oConfig.m_aoTeamNames[_oItem.m_iIndex] = null;
        OnEnable();
    }

    private string getUnusedRandomTeamName()
    {
        List<string> aoAvailableTeams = SoccerTeamManager.Instance.getTeamNames();

        // Drops every name already placed in a slot.
        foreach (string oTeam in m_oConfig.m_aoTeamNames)
            aoAvailableTeams.Remove(oTeam);

        if (aoAvailableTeams.Count == 0)
            return null;

        // The integer form of Range excludes the upper bound, so any list index can come out.
        int iIndex = UnityEngine.Random.Range(0, aoAvailableTeams.Count);

        
        return aoAvailableTeams[iIndex];
    }

    public void onRandomTeam(CompetitionTeamsUITemplateItem _oItem)
    {
        // With no team item selected, such as on the add button, the first empty slot is filled.
        int iIndex = _oItem ? _oItem.m_iIndex : m_iTeamsCount;
        string sName = getUnusedRandomTeamName();
        // With no unused team left, nothing changes.
        if (sName != null)
        {
            if (iIndex >= 0 && iIndex < m_oConfig.m_iRequiredCount)
                m_oConfig.m_aoTeamNames[iIndex] = sName;
            else if (m_iTeamsCount < m_oConfig.m_iRequiredCount)
            {
                m_oConfig.m_aoTeamNames[m_iTeamsCount] = sName;
                m_iTeamsCount++;
            }

            OnEnable();
        }
        
    }

    private void Update()
    {
        // Hints follow the selection: continue on the continue button, continue and random on the
        // add button, and change, random and delete on a team slot.
        MenuNavigation.Button iButtons = MenuNavigation.Button.Back;
        if (EventSystem.current.currentSelectedGameObject == m_oContinueButton)
        {
            iButtons |= MenuNavigation.Button.Continue;
        }
        else if (EventSystem.current.currentSelectedGameObject == m_oAddTeamButton)
        {
            iButtons |= MenuNavigation.Button.Continue;
            iButtons |= MenuNavigation.Button.RandomWithY;
        }
        else
        {
            iButtons |= MenuNavigation.Button.Change;
            iButtons |= MenuNavigation.Button.RandomWithY;
            iButtons |= MenuNavigation.Button.Delete;
        }

        // Each action below also needs its hint to be visible. Random repeats while held, submit
        // changes a team only on a team slot, and at most one action runs per frame.
        SceneSingleton<MenuNavigation>.Instance.setButtons(iButtons);

        // handle button here
        if(RewiredManager.Instance.GetMenuPlayerActionRepeating("UIRandom") 
            && SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.RandomWithY))
        {
            onRandomTeam(EventSystem.current.currentSelectedGameObject?.GetComponent<CompetitionTeamsUITemplateItem>());
        }
        else if (RewiredManager.Instance.GetMenuPlayerActionDown("UISubmit")
            && SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Change))
        {
            onChangeTeam(EventSystem.current.currentSelectedGameObject?.GetComponent<CompetitionTeamsUITemplateItem>());
        }
        else if (RewiredManager.Instance.GetMenuPlayerActionDown("UIDelete")
            && SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Delete))
        {
            onRemoveTeam(EventSystem.current.currentSelectedGameObject?.GetComponent<CompetitionTeamsUITemplateItem>());
        }

    }
}
