/*
 * Shows a summary of the tournament in progress when enabled and routes the menu actions.
 * onContinue raises the state-screen event that matches the tournament type. onRestart asks for
 * confirmation and passes restartAnswer as the callback, which restarts only on a positive result.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using I2.Loc;

public class OngoingCompetitionUI : MonoBehaviour
{
	public TextMeshProUGUI m_oCompetitionName;
	public TextMeshProUGUI m_oCompetitionType;
	public TextMeshProUGUI m_oCompetitionProgress;

	void OnEnable()
	{
		Tournament.State oState = SceneSingleton<TournamentManager>.Instance.getCurrentTournament();
		m_oCompetitionName.text = oState.getTournament().m_oName;
		m_oCompetitionType.text = oState.getTournament().m_iType.ToString();
		// Progress is a fraction scaled to a whole percent. The cast truncates, so 0.479 shows as
		// "47 %".
		m_oCompetitionProgress.text = $"{(int)(oState.getProgressRelative() * 100):0} %";
	}

	public void onContinue()
	{
		Tournament.Type eType = SceneSingleton<TournamentManager>.Instance.getCurrentTournament().getTournament().m_iType;
		// A type not listed here raises no event.
		switch(eType)
		{
		case Tournament.Type.League:
			Singleton<EventManager>.Instance.TriggerEvent("ShowLeagueState");
			break;
		case Tournament.Type.Knockout:
			Singleton<EventManager>.Instance.TriggerEvent("ShowKnockoutState");
			break;
		case Tournament.Type.GroupsPlusKnockout:
			Singleton<EventManager>.Instance.TriggerEvent("ShowGroupsPlusKnockoutState");
			break;
		}
	}

	public void onRestart()
	{
		SceneSingleton<ConfirmationMessage>.Instance.AddMessage
			(LocalizationManager.GetTranslation("menus and UIs/askRestartCompetition"), restartAnswer);
	}

	/// <summary>
	/// Runs as the confirmation callback: a positive answer restarts the tournament and then goes
	/// back.
	/// </summary>
	public void restartAnswer()
	{
		if(SceneSingleton<ConfirmationMessage>.Instance.GetResult())
		{
			SceneSingleton<TournamentManager>.Instance.restartCurrentTournament();
			Singleton<EventManager>.Instance.TriggerEvent("Back");
		}
	}

}
