/*
 * Edits the name of the team in edit mode through the virtual keyboard, driven by events rather
 * than polling. Activate preloads the name and subscribes to the confirm and cancel events.
 * Confirming stores and saves the new name; cancelling leaves it unchanged. Both paths return to
 * the previous state.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChangeTeamNameBehavior : Behavior
{
    public override void activate()
    {
        base.activate();
        SceneSingleton<VirtualKeyboard>.Instance.SetInputText(SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode().m_oName);
        SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
        Singleton<EventManager>.Instance.StartListening("NameEntered", OnNameEntered);
        Singleton<EventManager>.Instance.StartListening("NameCancel", backToPreviousMenu);
    }

    public override void deactivate()
    {
        base.deactivate();
        // Unsubscribing here pairs with the subscriptions in activate, so a later activation does
        // not register the handlers a second time.
        Singleton<EventManager>.Instance.StopListening("NameEntered", OnNameEntered);
        Singleton<EventManager>.Instance.StopListening("NameCancel", backToPreviousMenu);
    }

    public void OnNameEntered()
    {
        SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode().m_oName = SceneSingleton<VirtualKeyboard>.Instance.GetInputText();
        SceneSingleton<SoccerTeamManager>.Instance.saveTeamInEditMode();
        backToPreviousMenu();
    }

    public void backToPreviousMenu()
    {
        m_oState.BackToPreviousState();
    }
}
