/*
 * Shows one fixture row: both team names, crests and human markers, plus the scores once the match
 * is finished and blanks before that. setup fills the row only on its first call, and later calls
 * leave it unchanged. isVisible reports whether the row's screen rectangle overlaps a given area,
 * which LeagueFixtureUI uses to decide when to show the row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeagueFixtureUITemplateItem : MonoBehaviour
{
    public SuperAvatar m_oTeamCrest0;
    public GameObject m_oTeamHuman0;
    public TextMeshProUGUI m_oTeamName0;
    public TextMeshProUGUI m_oTeamScore0;

    public SuperAvatar m_oTeamCrest1;
    public GameObject m_oTeamHuman1;
    public TextMeshProUGUI m_oTeamName1;
    public TextMeshProUGUI m_oTeamScore1;

    private RectTransform m_oRectTransform;
    private bool m_bIsInitialized = false;

    public void setup(Tournament.MatchState oMatchState)
    {
        if(m_bIsInitialized)
            return;
        m_bIsInitialized = true;
        // Both teams are dereferenced, so the match state must hold two teams.
        m_oTeamName0.text = oMatchState.m_oTeam0.m_oName;
        m_oTeamScore0.text = (oMatchState.m_bIsFinished)?oMatchState.m_iScoreTeam0.ToString():"";
        
        m_oTeamName1.text = oMatchState.m_oTeam1.m_oName;
        m_oTeamScore1.text = (oMatchState.m_bIsFinished)?oMatchState.m_iScoreTeam1.ToString():"";
        
        m_oTeamHuman0.SetActive(oMatchState.m_bIsHumanTeam0);
        m_oTeamHuman1.SetActive(oMatchState.m_bIsHumanTeam1);

        m_oTeamCrest0.InitAvatar();
        m_oTeamCrest1.InitAvatar();
        
        m_oTeamCrest0.SetCrest(oMatchState.m_oTeam0, "?");
        m_oTeamCrest1.SetCrest(oMatchState.m_oTeam1, "?");
    }

    public bool isVisible(RectTransform visibleArea)
    {
        // The RectTransform is looked up on first use and then cached.
        if(!m_oRectTransform)
        {
            m_oRectTransform = GetComponent<RectTransform>();
        }
        Rect rectVisible = UnityUtils.GetScreenRect(visibleArea);
        Rect rectItem = UnityUtils.GetScreenRect(m_oRectTransform);
        return rectVisible.Overlaps(rectItem);
    }
}
