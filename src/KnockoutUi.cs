/*
 * Builds the knockout bracket screen and handles its input. On enable it settles the CPU-only
 * matches, rebuilds the bracket through createItems, scrolls to the current round and, if the
 * tournament is finished, opens the winner pop-up. createItems lays the rounds out bottom-up, each
 * later match centred over the pair that feeds it, and LeaguePlusKnockoutUI reuses it. Each frame
 * Update sets the navigation buttons; unless the winner pop-up is visible, it scrolls on stick
 * input and, on submit, either configures and starts the next match or closes the tournament.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class KnockoutUI : MonoBehaviour
{
    public TextMeshProUGUI m_oLeagueName;
    public KnockoutUITemplateItem m_oTemplateItem;
    public KnockoutUITemplateItemWinner m_oTemplateItemWinner;
    public ScrollRect m_oScrollRect;
    public RectTransform m_oItemsAnchor;

    void OnEnable()
    {
        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        oTournament.resolveCPUMatches();
        createItems(m_oItemsAnchor,m_oTemplateItem, m_oTemplateItemWinner);
        m_oLeagueName.text = oTournament.m_oTournamentName;
        
        // Steps scale with the round count; Update divides stick input by a tenth of this value.
        m_oScrollRect.verticalScrollbar.numberOfSteps = oTournament.getKnockoutLevelsCount()*100;
        // Scrolls to the current round. Example: progress 0.5 with 4 levels gives (int)2 / 3 =
        // 0.67. With a single level the divisor stays 1.
        m_oScrollRect.verticalNormalizedPosition = ((int)(oTournament.getProgressRelative() * oTournament.getKnockoutLevelsCount()) ) / (float)Mathf.Max(1, oTournament.getKnockoutLevelsCount() - 1);

        if(oTournament.isFinished())
        {
            bool bHumanWin = false;
            SoccerTeam oSoccerTeam = oTournament.getWinner(out bHumanWin);
            SceneSingleton<WinTounamentPopUpUI>.Instance.ShowWinner(oSoccerTeam, oTournament.getTournament(), bHumanWin);
        }
    }

    /// <summary>
    /// Rebuilds the bracket under oAnchor, destroying its previous children first. Match state k
    /// goes to array slot k, filled round by round from the first round. So the slots run up to
    /// 2^levels - 2, and the final sits in the last slot with the winner cell one winner height
    /// above it.
    /// </summary>
    public static void createItems(RectTransform oAnchor, KnockoutUITemplateItem oTemplateItem, KnockoutUITemplateItemWinner oTemplateItemWinner)
    {
        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        KnockoutUITemplateItem[] aoMatches = new KnockoutUITemplateItem[oTournament.getKnockoutMatchesCount()];
        
        // Sizes are sizeDelta times local scale, component by component, so the spacing follows
        // the template's scale.
        Vector2 vMatchSize = oTemplateItem.GetComponent<RectTransform>().sizeDelta * (Vector2)oTemplateItem.transform.localScale;
        Vector2 vWinnerSize = oTemplateItemWinner.GetComponent<RectTransform>().sizeDelta * (Vector2)oTemplateItemWinner.transform.localScale;
        
        int iOriginalKnockoutCount = 1+oTournament.getKnockoutLevelsCount();
        int iIndex = 0;
        int iMatchIndex = 0;

        // Content height is one match row per round plus the winner row. Example: 3 levels, rows
        // 100 high and a 150 winner row give 3*100 + 150 = 450.
        Vector3 vIniPos = new Vector3(0, (iOriginalKnockoutCount -1)*vMatchSize.y + vWinnerSize.y ,0);
        Vector3 vOffPos = vIniPos;
        // Halving and negating the height puts the start at the bottom edge of the centred
        // content; adding half a row centres the first round's row there.
        vOffPos *= -0.5f;
        vOffPos.y += vMatchSize.y * 0.5f;

        //Destroy content
        UnityUtils.destroyAllChildrens(oAnchor.gameObject);
        oAnchor.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,vIniPos.y);
        for(int i=0; i < iOriginalKnockoutCount; i++)
        {
            int iKnockoutCount = iOriginalKnockoutCount - i;
            // With k rounds left counting this one, the expression reduces to 2^(k-1), and halving
            // it gives this round's match count. Before halving, iIndex minus it is the first slot
            // of the previous round. Example with 3 levels: the passes create 4, 2 and 1 matches,
            // and the extra last pass creates none and only moves the row up.
            int iObjectCount = (int)(Mathf.Pow(2,iKnockoutCount) - 1 - (Mathf.Pow(2,iKnockoutCount-1)-1) );
            int iObjectIndex = iIndex - iObjectCount;
            iObjectCount /= 2;
            for(int j=0; j < iObjectCount;j++)
            {
                
                //crear go
                aoMatches[iIndex] = Instantiate(oTemplateItem);
                aoMatches[iIndex].transform.SetParent(oAnchor.transform);
                aoMatches[iIndex].transform.localScale = Vector3.one;
                float fWidth = 0;
                if(i==0)
                {
                    // The first round is spread evenly around x 0. Example: 4 matches 100 wide sit
                    // at -150, -50, 50 and 150.
                    vOffPos.x = iObjectCount * vMatchSize.x * -0.5f;
                    vOffPos.x += vMatchSize.x * 0.5f;
                    vOffPos.x += vMatchSize.x * j;
                }
                else
                {
                    // Later rounds read slots j*2 and j*2+1 of the previous round. The gap between
                    // them becomes the connector width and their midpoint becomes this match's x.
                    // Example: feeders at -150 and -50 give width 100 and x -100.
                    iMatchIndex = iObjectIndex + j*2;
                    fWidth = aoMatches[iMatchIndex+1].transform.localPosition.x - aoMatches[iMatchIndex].transform.localPosition.x;
                    //Ahora observamos las dos anteriores.
                    vOffPos.x = aoMatches[iMatchIndex].transform.localPosition.x + fWidth * 0.5f;
                }
                aoMatches[iIndex].setup(oTournament.getKnockoutState(iIndex),fWidth);
                aoMatches[iIndex].gameObject.SetActive(true);
                aoMatches[iIndex].transform.localPosition = vOffPos;
                iIndex++;
            }
            vOffPos.y += vMatchSize.y;
        }
        
        KnockoutUITemplateItemWinner oWinner = Instantiate(oTemplateItemWinner);
        iMatchIndex = aoMatches.Length-1;
        Vector3 vPosition = aoMatches[iMatchIndex].transform.localPosition;
        vPosition.y += vWinnerSize.y;
        oWinner.transform.SetParent(oAnchor.transform);
        oWinner.transform.localScale = Vector3.one;
        oWinner.transform.localPosition = vPosition;
        oWinner.gameObject.SetActive(true);
        oWinner.setup(oTournament.getKnockoutState(iMatchIndex));
    }

    void Update()
    {
        Tournament.State oTournament = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
        if(oTournament == null)
            return;
        // Back and Continue are always offered; Continue on a finished tournament ends it.
        SceneSingleton<MenuNavigation>.Instance.setButtons(MenuNavigation.Button.Back | MenuNavigation.Button.Continue);
        
        // While the winner pop-up shows, scrolling and the Continue and Back inputs are skipped,
        // though the buttons above are still set.
        if(SceneSingleton<WinTounamentPopUpUI>.Instance != null && SceneSingleton<WinTounamentPopUpUI>.Instance.m_bIsVisible )
            return;
        //Scroll
        Vector2 vInput = SceneSingleton<RewiredManager>.Instance.GetRightStickV2(0) + SceneSingleton<RewiredManager>.Instance.GetLeftStickV2(0);
        vInput.x = 0;
        // The divisor numberOfSteps / 10 is integer division. Example: 3 levels give 300 steps, so
        // a full stick tilt moves 1/30 of the range per frame.
        vInput.y = Mathf.Clamp(vInput.y,-1.0f,1.0f) / (m_oScrollRect.verticalScrollbar.numberOfSteps / 10) ;
        // The stick moves the position only while it is short of the end it heads for, so it can
        // always leave either end.
        if((vInput.y < 0 && m_oScrollRect.normalizedPosition.y > 0) || (vInput.y > 0 && m_oScrollRect.normalizedPosition.y < 1))
        {
           m_oScrollRect.normalizedPosition += vInput;
        }

        if(SceneSingleton<MenuNavigation>.Instance.getIsVisible(MenuNavigation.Button.Continue) && 
            SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") )
        {
            // Progress is saved before either branch acts on the submit.
            SceneSingleton<TournamentManager>.Instance.save(false);
            if(!oTournament.isFinished())
            {
                // A null next match leaves the screen as it is after the save.
                Tournament.MatchState oMatchState = oTournament.getNextMatchState();
                if(oMatchState != null)
                {
                    SoccerMatchSettings oSoccerMatchSettings = GameplayManager.getSoccerMatchSettings(true);
                    oSoccerMatchSettings.m_iMatchLength = Tournament.MATCH_TIME;
                    oSoccerMatchSettings.m_bAllowDrawMatch = false;
                    oSoccerMatchSettings.m_oSoccerTeam0 = oMatchState.m_oTeam0;
                    oSoccerMatchSettings.m_oSoccerTeam1 = oMatchState.m_oTeam1;
                    oSoccerMatchSettings.m_iDifficulty = oTournament.m_iDifficulty;
                    oSoccerMatchSettings.m_iMatchLength = oTournament.m_iMatchLength;
                    oSoccerMatchSettings.m_iStadiumType = oTournament.m_iStadiumType;
                    oSoccerMatchSettings.m_iBallType = oTournament.m_iBallType;
                    // Only sides flagged human can pick their team, and each such side requires
                    // one pad.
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
                // Ending runs the achievement check, clears the menu checkpoint and saves with
                // true before leaving through the TournamentEnd event.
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
