/// <summary>
/// Runs the stage selection screen: Start or Submit plays the select sound and goes to the
/// tournament or quick match state depending on GameCommon, and Cancel returns to the previous
/// state.
/// </summary>
public class StageSelectionBehavior : Behavior
{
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
		if (SceneSingleton<GameCommon>.Instance.IsTournament())
		{
			base.m_oState.ChangeState(this.m_nextStateTournament, null, false, false);
		}
		else
		{
			base.m_oState.ChangeState(this.m_nextStateQuickMatch, null, false, false);
		}
	}

	public void Back()
	{
		base.m_oState.BackToPreviousState();
	}

	public State m_nextStateQuickMatch;

	public State m_nextStateTournament;
}
