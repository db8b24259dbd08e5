/*
 * Shows the decided winner of a match with its name, crest and human marker, or "?" with crest and
 * marker hidden while getWinner returns null.
 */
using UnityEngine;
using TMPro;

public class KnockoutUITemplateItemWinner : MonoBehaviour
{
    public SuperAvatar m_oCrestTeam;
    public TextMeshProUGUI m_oTeamName;
    public GameObject m_oTeamHuman;
    public void setup(Tournament.MatchState oMatchState)
    {
        SoccerTeam oWinner = oMatchState.getWinner();
        m_oCrestTeam.InitAvatar();
        if(oWinner != null)
        {
            m_oTeamName.text = oWinner.m_oName;
            // The winner is compared with team 0 by reference; any other winner takes team 1's
            // human flag.
            bool bIsHuman = (oMatchState.m_oTeam0 == oWinner)?oMatchState.m_bIsHumanTeam0:oMatchState.m_bIsHumanTeam1;
            m_oCrestTeam.SetCrest(oWinner, "?");
            m_oCrestTeam.gameObject.SetActive(true);
            m_oTeamHuman.gameObject.SetActive(bIsHuman);
        }
        else
        {
            m_oTeamName.text = "?";
            m_oCrestTeam.gameObject.SetActive(false);
            m_oTeamHuman.gameObject.SetActive(false);
        }
    }
}
