/*
 * Returns to the previous menu state when a named event fires, or when UICancel is pressed while
 * the confirmation message is finished and pad reading is on.
 */
using UnityEngine.Events;

public class MenuBackBehavior : Behavior
{
	public override void activate()
	{
		// An empty event name means no subscription. deactivate checks the same condition before
		// unsubscribing.
		if (this.m_listenToEvent.Length > 0)
		{
			Singleton<EventManager>.Instance.StartListening(this.m_listenToEvent, new UnityAction(this.BackPressed));
		}
	}

	public void BackPressed()
	{
		this.m_back = true;
	}

	public override void update()
	{
		if (this.m_back || (this.m_bReadPadCancel && SceneSingleton<ConfirmationMessage>.Instance.IsFinished() && SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UICancel")))
		{
			// The flag is cleared before leaving, so one event causes only one step back.
			this.m_back = false;
			((MenuScreenState)this.m_oState).BackToPreviousState();
		}
	}

	public override void deactivate()
	{
		if (this.m_listenToEvent.Length > 0)
		{
			Singleton<EventManager>.Instance.StopListening(this.m_listenToEvent, new UnityAction(this.BackPressed));
		}
	}

	public string m_listenToEvent = "";

	public bool m_bReadPadCancel = true;

	private bool m_back;
}
