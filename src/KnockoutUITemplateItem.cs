/*
 * Fills one knockout bracket cell from a match state and stretches its connector lines to reach
 * the two cells that feed it. A side with no team yet shows "?", with its crest and human marker
 * hidden. The width passed to setup is the gap between the feeder cells, as computed by
 * KnockoutUI.createItems, and is 0 for the first round.
 */
using UnityEngine;
using TMPro;

public class KnockoutUITemplateItem : MonoBehaviour
{
    public SuperAvatar m_oCrestTeam0;
    public SuperAvatar m_oCrestTeam1;
    public TextMeshProUGUI m_oTeamName0;
    public TextMeshProUGUI m_oTeamName1;
    
    public GameObject m_oTeamHuman0;
    public GameObject m_oTeamHuman1;
    public RectTransform m_oLineVL;
    public RectTransform m_oLineVC;
    public RectTransform m_oLineVR;
    public RectTransform m_oLineH;
    public void setup(Tournament.MatchState oMatchState, float fWidth)
    {
        m_oCrestTeam0.InitAvatar();
        m_oCrestTeam1.InitAvatar();
        
        bool bTeam0 = oMatchState.m_oTeam0 != null;
        bool bTeam1 = oMatchState.m_oTeam1 != null;

        m_oTeamName0.text = (bTeam0)?oMatchState.m_oTeam0.m_oName:"?";
        m_oTeamName1.text = (bTeam1)?oMatchState.m_oTeam1.m_oName:"?";
        
        m_oCrestTeam0.gameObject.SetActive(bTeam0);
        m_oCrestTeam1.gameObject.SetActive(bTeam1);

      
        m_oTeamHuman0.gameObject.SetActive(bTeam0 && oMatchState.m_bIsHumanTeam0);
        m_oTeamHuman1.gameObject.SetActive(bTeam1 && oMatchState.m_bIsHumanTeam1);

        m_oCrestTeam0.SetCrest(oMatchState.m_oTeam0, m_oTeamName0.text);
        m_oCrestTeam1.SetCrest(oMatchState.m_oTeam1, m_oTeamName1.text);

        Vector2 vSize = GetComponent<RectTransform>().rect.size;

        fWidth = Mathf.Max(fWidth,m_oLineH.rect.size.x);
        Vector3 vPos = m_oLineVR.localPosition;
        vPos.x = m_oLineVC.localPosition.x + fWidth * 0.5f;
        m_oLineVR.localPosition = vPos;
        vPos = m_oLineVL.localPosition;
        vPos.x = m_oLineVC.localPosition.x - fWidth * 0.5f;
        m_oLineVL.localPosition = vPos;
        
        m_oLineH.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,fWidth);
    }
}
