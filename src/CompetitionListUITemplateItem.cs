/*
 * Fills one card of the competition strip with the tournament name and shows a continue mark when
 * its saved state exists and is not new. Every star image is hidden. A null tournament leaves the
 * name text as it is and hides the mark.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CompetitionListUITemplateItem : MonoBehaviour 
{
	public TextMeshProUGUI m_oName;
	public Image[] m_aoStarts;
	public GameObject m_oContinueMark;
	public Button m_oButton;

	//----------------------------------------------------------------
	public void setup(Tournament oTournament)
	{
		Tournament.State oState = null;
		if (oTournament != null)
		{
			m_oName.text = oTournament.m_oName;
			oState = SceneSingleton<TournamentManager>.Instance.getState(oTournament);
		}

		if(m_oContinueMark)
		    m_oContinueMark.SetActive(oState != null && !oState.isNew());
		
		for (int i = 0; i < m_aoStarts.Length; ++i)
			m_aoStarts[i].gameObject.SetActive(false);
	}

	//----------------------------------------------------------------
	public Button getButton()
	{
		return m_oButton;
	}
}
