/*
 * Builds a group-plus-knockout summary in one scroll view: for each group a fixture column and a
 * standings column, then the knockout bracket drawn by KnockoutUI.createItems. On enable it
 * settles CPU-only matches, clears the three anchors and builds every group. It then sizes the
 * scroll content to hold all three sections and shows the winner pop-up if the tournament is
 * finished. Update mirrors KnockoutUI.Update, except that the started match allows draws according
 * to the victory mode and whether it is a knockout match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaguePlusKnockoutUI : MonoBehaviour
{
    public TextMeshProUGUI m_oLeagueName;
    public Transform m_oMiniStanding;
    public LeagueStandingsUITeamplateItem m_oMiniStangingItem;

    public Transform m_oMiniFixtures;
    public LeagueFixtureUITemplateItem m_oMiniFixtureItem;

    public Transform m_oKnockout;
    public KnockoutUITemplateItem m_oKnockoutItem;
    public KnockoutUITemplateItemWinner m_oKnockoutWinnerItem;

    public RectTransform m_oItemsAnchor;
    public RectTransform m_oMiniFixturesAnchor;
    public RectTransform m_oMiniStandingsAnchor;
    public RectTransform m_oKnockoutAnchor;
    public ScrollRect m_oScrollRect;

    void OnEnable()
    {
        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        m_oLeagueName.text = oTournament.m_oTournamentName;

        // Resolved before building, so CPU results show in the fixtures, the standings and the
        // bracket.
        oTournament.resolveCPUMatches();

        UnityUtils.destroyAllChildrens(m_oMiniStandingsAnchor.gameObject);
        UnityUtils.destroyAllChildrens(m_oMiniFixturesAnchor.gameObject);
        UnityUtils.destroyAllChildrens(m_oKnockoutAnchor.gameObject);
        for(int i=0; i < oTournament.getGroupsCount(); i++)
        {
            initializeMiniFixtures(oTournament,i);
            initializeMiniStanding(oTournament,i);
        }
                
        initializeKnockout(oTournament);
        // Content width is the widest section; height is the three sections stacked plus a margin
        // of 50. Example: fixtures 600 by 300, standings 800 by 250 and knockout 700 by 500 give
        // 800 by 1100.
        Vector2 vMaxAxis = m_oMiniFixturesAnchor.rect.size;
        vMaxAxis.x = Mathf.Max(m_oMiniStandingsAnchor.sizeDelta.x,vMaxAxis.x);
        vMaxAxis.y += m_oMiniStandingsAnchor.sizeDelta.y;
        vMaxAxis.x = Mathf.Max(m_oKnockoutAnchor.sizeDelta.x,vMaxAxis.x);
        vMaxAxis.y += m_oKnockoutAnchor.sizeDelta.y;
        vMaxAxis.y += 50;
        m_oItemsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,vMaxAxis.x);
        m_oItemsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,vMaxAxis.y);
       if(m_oScrollRect)
       {
            
            // Steps follow the team count. Example: 16 teams give 800 steps, so Update moves a
            // full stick tilt 1/80 of the range per frame.
            m_oScrollRect.verticalScrollbar.numberOfSteps = oTournament.getTournament().m_aoTeams.Length*50;
       }

        if(oTournament.isFinished())
        {
            bool bHumanWin = false;
            SoccerTeam oSoccerTeam = oTournament.getWinner(out bHumanWin);
            SceneSingleton<WinTounamentPopUpUI>.Instance.ShowWinner(oSoccerTeam, oTournament.getTournament(), bHumanWin);
        }
    }

    /// <summary>
    /// Builds one standings column from the group's ordered list returned by getTeamResume, with
    /// one row per team stacked downward from y 0. The column is placed at group index times the
    /// row width. Each call resizes the standings anchor to group count times this column's size,
    /// so all columns are taken to be the same size.
    /// </summary>
    private void initializeMiniStanding(Tournament.State oTournament, int iGroupIndex )
    {
        List<Tournament.TeamResume> aListOrderedTeams = oTournament.getTeamResume(iGroupIndex);
        
        GameObject oGroup = Instantiate(m_oMiniStanding).gameObject;
        Vector2 vSizeItem = m_oMiniStangingItem.GetComponent<RectTransform>().sizeDelta * (Vector2)m_oMiniStangingItem.transform.localScale;
        
        // Rows go under the child named itemsAnchor of the copied column, which is cleared first.
        GameObject oGroupAnchor = UnityUtils.getChild(oGroup, "itemsAnchor").gameObject;
        UnityUtils.destroyAllChildrens(oGroupAnchor);
        for(int i=0; i < aListOrderedTeams.Count; i++)
        {
            LeagueStandingsUITeamplateItem oItem = Instantiate(m_oMiniStangingItem);
            oItem.transform.SetParent(oGroupAnchor.transform);
            oItem.transform.localPosition = new Vector2(0,i*-vSizeItem.y);
            oItem.setup(aListOrderedTeams[i]);
            oItem.gameObject.SetActive(true);
        }
        oGroup.SetActive(true);
        oGroup.transform.SetParent(m_oMiniStandingsAnchor);
        oGroup.transform.localPosition = new Vector3(iGroupIndex * vSizeItem.x, 0 , 0);
        oGroup.transform.localScale = Vector3.one;
        
        int iGroupCount = oTournament.getGroupsCount();
        Vector2 vGroupSize = oGroup.GetComponent<RectTransform>().rect.size;
        m_oMiniStandingsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,iGroupCount*vGroupSize.x);
        m_oMiniStandingsAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,vGroupSize.y);
      

    }

    /// <summary>
    /// Builds one fixture column for a group. Matches come from a flat list in group order: group g
    /// takes indices g*n to g*n+n-1, with n from getMatchesPerGroupCount. Example: 6 matches per
    /// group put group 2 at indices 12 to 17.
    /// </summary>
    private void initializeMiniFixtures(Tournament.State oTournament, int iGroupIndex)
    {
        GameObject oGroup = Instantiate(m_oMiniFixtures).gameObject;
        Vector2 vSizeItem = m_oMiniFixtureItem.GetComponent<RectTransform>().sizeDelta * (Vector2)m_oMiniStangingItem.transform.localScale;
        
        GameObject oGroupAnchor = UnityUtils.getChild(oGroup, "itemsAnchor").gameObject;

        int iMatchGroupCount = oTournament.getMatchesPerGroupCount();
        int iGroupIndexOffset = iGroupIndex*iMatchGroupCount;
       
        UnityUtils.destroyAllChildrens(oGroupAnchor);
        for(int i=0; i < iMatchGroupCount; i++)
        {
            LeagueFixtureUITemplateItem oItem = Instantiate(m_oMiniFixtureItem);
            oItem.transform.SetParent(oGroupAnchor.transform);
            oItem.transform.localPosition = new Vector2(0, i*-vSizeItem.y);
            oItem.setup(oTournament.getMatchState(i+iGroupIndexOffset));
            oItem.gameObject.SetActive(true);
        }
        oGroup.SetActive(true);
        oGroup.transform.SetParent(m_oMiniFixturesAnchor);
        RectTransform oRect = oGroup.GetComponent<RectTransform>();
        // The column is sized for all rows plus half a row. Example: 6 rows 40 high give 260.
        oRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,iMatchGroupCount*vSizeItem.y+vSizeItem.y*0.5f);
        oGroup.transform.localPosition = new Vector3(iGroupIndex * vSizeItem.x, 0 , 0);
        oGroup.transform.localScale = Vector3.one;
       
        int iGroupCount = oTournament.getGroupsCount();
        // As with the standings, the fixtures anchor is resized on each call from the latest
        // column, which takes all columns to be equal.
        m_oMiniFixturesAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,iGroupCount*oRect.rect.size.x);
        m_oMiniFixturesAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,oRect.rect.size.y);
    }

    private void initializeKnockout(Tournament.State oTournament)
    {
        // Reuses the knockout screen's layout, which needs only the anchor and the two templates.
        KnockoutUI.createItems(m_oKnockoutAnchor, m_oKnockoutItem, m_oKnockoutWinnerItem);
    }

    void Update()
    {
        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        if(oTournament == null)
            return;
        // Back and Continue are always offered; Continue on a finished tournament ends it.
        SceneSingleton<MenuNavigation>.Instance.setButtons(MenuNavigation.Button.Back | MenuNavigation.Button.Continue);

        // While the winner pop-up shows, scrolling and the Continue and Back inputs are skipped.
        if(SceneSingleton<WinTounamentPopUpUI>.Instance != null && SceneSingleton<WinTounamentPopUpUI>.Instance.m_bIsVisible )
            return;
        
         //Scroll
        Vector2 vInput = SceneSingleton<RewiredManager>.Instance.GetRightStickV2(0) + SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(0);
        vInput.x = 0;
        vInput.y = Mathf.Clamp(vInput.y,-1.0f,1.0f) / (m_oScrollRect.verticalScrollbar.numberOfSteps / 10) ;
        // The stick moves the view only toward an end it has not yet reached, so it can always
        // leave either end.
        if((vInput.y < 0 && m_oScrollRect.normalizedPosition.y > 0) || (vInput.y > 0 && m_oScrollRect.normalizedPosition.y < 1))
        {
           m_oScrollRect.normalizedPosition += vInput;
        }

        if( SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Continue) && 
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") )
        {
            // Progress is saved first, whichever branch follows.
            SceneSingleton<TournamentManager>.Instance.save(false);
            if(!oTournament.isFinished())
            {
                Tournament.MatchState oMatchState = oTournament.getNextMatchState();
                if(oMatchState != null)
                {
                    SoccerMatchSettings oSoccerMatchSettings = GameplayManager.getSoccerMatchSettings(true);
                    oSoccerMatchSettings.m_iMatchLength = Tournament.MATCH_TIME;
                    // Golden goal forbids draws in every match; any other victory mode allows
                    // draws only outside the knockout stage.
                    oSoccerMatchSettings.m_iVictory = (int)oTournament.getTournament().m_iVictory;
                    Tournament.Victory eVictory = (Tournament.Victory)oSoccerMatchSettings.m_iVictory;
                    if(eVictory == Tournament.Victory.GoldenGoal )
                    {
                        oSoccerMatchSettings.m_bAllowDrawMatch = false;
                    }
                    else
                    {
                        oSoccerMatchSettings.m_bAllowDrawMatch = !oMatchState.m_bIsKnockout;
                    }
                    oSoccerMatchSettings.m_oSoccerTeam0 = oMatchState.m_oTeam0;
                    oSoccerMatchSettings.m_oSoccerTeam1 = oMatchState.m_oTeam1;

                    oSoccerMatchSettings.m_iDifficulty = oTournament.m_iDifficulty;
                    oSoccerMatchSettings.m_iMatchLength = oTournament.m_iMatchLength;
                    oSoccerMatchSettings.m_iStadiumType = oTournament.m_iStadiumType;
                    oSoccerMatchSettings.m_iBallType = oTournament.m_iBallType;

                    // Only sides flagged human can pick their team, each requiring one pad.
                    PickTeamUI.m_oConfig = new PickTeamUI.Config()
                    {
                        m_bCanSelectTeamLeft = oMatchState.m_bIsHumanTeam0, 
                        m_bCanSelectTeamRight = oMatchState.m_bIsHumanTeam1,
                        m_iRequiredPadsTeamLeft = (oMatchState.m_bIsHumanTeam0)? 1:0,
                        m_iRequiredPadsTeamRight = (oMatchState.m_bIsHumanTeam1)? 1:0
                    };
                    Singleton<EventManager>.Instance.TriggerEvent("Accept");
                }
            }
            else
            {
                oTournament.CheckEndAchievements();
                MenuScreenState.clearCheckpoint();
                SceneSingleton<TournamentManager>.Instance.save(true);

                Singleton<EventManager>.Instance.TriggerEvent("TournamentEnd");
            }
            
        }
        else if(SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Back) && 
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel") )
        {
            Singleton<EventManager>.Instance.TriggerEvent("Back");
        }
    }

}
