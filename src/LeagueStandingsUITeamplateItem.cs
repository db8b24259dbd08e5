/*
 * Fills one standings row from a team resume: the name, points, win/draw/loss counts, goal
 * difference and crest, plus a marker for human-controlled teams. LeagueStandingsUI calls setup on
 * each clone before activating it.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class LeagueStandingsUITeamplateItem : MonoBehaviour
{
	public SuperAvatar m_oCrest;
	public TextMeshProUGUI m_oTeamName;
	public TextMeshProUGUI m_oScore;
	public TextMeshProUGUI m_oWinCount;
	public TextMeshProUGUI m_oDrawCount;
	public TextMeshProUGUI m_oLoseCount;
	public TextMeshProUGUI m_oGoalAverge;
	public GameObject m_oHumanControlled;
	////////////////////////////////////////////////////////////////////////////////
	public void setup(Tournament.TeamResume oResume)
	{
		SoccerTeam oTeam = oResume.getSoccerTeam();

		m_oTeamName.text = oTeam.m_oName;
		m_oScore.text = oResume.m_iScore.ToString();
		m_oWinCount.text = oResume.m_iWinCount.ToString();
		m_oDrawCount.text = oResume.m_iDrawCount.ToString();
		m_oLoseCount.text = oResume.m_iLoseCount.ToString();
		// The goal-average label shows the goal difference.
		m_oGoalAverge.text = oResume.m_iGoalDifference.ToString();
		// The avatar is initialised before the crest is applied to it.
		m_oCrest.InitAvatar();
		SoccerTeamExtension.SetCrest(m_oCrest, oTeam, "?");
		m_oHumanControlled.SetActive(oResume.m_bIsHuman);
	}
}
