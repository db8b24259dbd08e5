/*
 * Runs the match rules screen. On activation it copies GameCommon's match settings and places the
 * difficulty slider. Start or Submit writes the settings and the chosen difficulty back to
 * GameCommon and to the save data, then picks the next state. In blast mode it also sets the
 * "SuperBlast" scene and uses a blast state, tournament or not. Cancel goes back.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class MatchRulesBehavior : Behavior
{
	public override void activate()
	{
		this.m_matchSettings = SceneSingleton<GameCommon>.Instance.GetMatchSettings();
		// The slider goes to the first difficulty at or above the current AI difficulty. With
		// {0.2, 0.5, 0.8} and a current value of 0.5, it lands on 1. If no entry qualifies, the
		// slider is left as it was.
		for (int i = 0; i < SceneSingleton<TennisTweaks>.Instance.m_difficulties.Length; i++)
		{
			if (SceneSingleton<TennisTweaks>.Instance.m_difficulties[i] >= SceneSingleton<GameCommon>.Instance.GetAIDifficulty())
			{
				this.m_sliderDifficulty.value = i;
				break;
			}
		}
	}

	public override void update()
	{
		if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart") || SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit"))
		{
			this.Continue();
		}
		else if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel"))
		{
			this.Back();
		}
	}

	public void Continue()
	{
		AudioHelper.PlayUISelect();
		SceneSingleton<GameCommon>.Instance.SetMatchSettings(this.m_matchSettings);
		// The slider value is used as an index into m_difficulties, so the slider range must match
		// that array.
		SceneSingleton<GameCommon>.Instance.SetDifficulty(SceneSingleton<TennisTweaks>.Instance.m_difficulties[(int)this.m_sliderDifficulty.value]);
		// Save data is filled from GameCommon after the setters run, so it stores the values
		// GameCommon actually kept.
		SceneSingleton<DataManager>.Instance.m_saveData.m_matchSettings = SceneSingleton<GameCommon>.Instance.GetMatchSettings();
		SceneSingleton<DataManager>.Instance.m_saveData.m_difficulty = SceneSingleton<GameCommon>.Instance.GetAIDifficulty();
		if (SceneSingleton<GameCommon>.Instance.IsBlastMode())
		{
			SceneSingleton<GameCommon>.Instance.setScene("SuperBlast");
			if (SceneSingleton<GameCommon>.Instance.IsTournament())
			{
				base.m_oState.ChangeState(this.m_nextStateBlastTournament, null, false, false);
			}
			else
			{
				base.m_oState.ChangeState(this.m_nextStateBlast, null, false, false);
			}
		}
		else
		{
			base.m_oState.ChangeState(this.m_nextState, null, false, false);
		}
	}

	public void Back()
	{
		base.m_oState.BackToPreviousState();
	}

	public State m_nextState;

	public State m_nextStateBlast;

	public State m_nextStateBlastTournament;

	[SerializeField]
	private Slider m_sliderDifficulty;

	private SoccerMatchSettings m_matchSettings;
}
