/*
 * Waits for the "Next" event and then moves on. It goes to the blast state if blast mode is on,
 * otherwise the tournament state in a tournament, otherwise the quick match state. The listener is
 * added on activate and removed on deactivate, and the flag is reset on activate so an earlier
 * event does not carry over.
 */
using UnityEngine.Events;

public class SinglesDoublesBehavior : Behavior
{
	public override void activate()
	{
		this.m_goToNextState = false;
		Singleton<EventManager>.Instance.StartListening("Next", new UnityAction(this.GoToNextState));
	}

	public void GoToNextState()
	{
		this.m_goToNextState = true;
	}

	public override void update()
	{
		if (this.m_goToNextState)
		{
			if (SceneSingleton<GameCommon>.Instance.IsBlastMode())
			{
				base.m_oState.ChangeState(this.m_blastState, null, false, false);
			}
			else if (SceneSingleton<GameCommon>.Instance.IsTournament())
			{
				base.m_oState.ChangeState(this.m_tournamentState, null, false, false);
			}
			else
			{
				base.m_oState.ChangeState(this.m_quickMatchState, null, false, false);
			}
		}
	}

	public override void deactivate()
	{
		Singleton<EventManager>.Instance.StopListening("Next", new UnityAction(this.GoToNextState));
	}

	public State m_quickMatchState;

	public State m_tournamentState;

	public State m_blastState;

	private bool m_goToNextState;
}
