/*
 * Edits the group of the team in edit mode through the virtual keyboard: it preloads the current
 * value and writes the text back once the keyboard closes.
 */
using UnityEngine;

public class ChangeTeamGroupBehavior : Behavior
{
    public override void activate()
    {
        base.activate();
        SceneSingleton<VirtualKeyboard>.Instance.SetInputText(SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode().m_oGroup);
        SceneSingleton<VirtualKeyboard>.Instance.ShowKeyboard(true);
    }

    public override void update()
    {
        base.update();

        // Any closing of the keyboard commits its text, because this behavior has no separate
        // cancel path.
        if (SceneSingleton<VirtualKeyboard>.Instance.m_oKeyboard.activeSelf)
            return;
        
        SceneSingleton<SoccerTeamManager>.Instance.getTeamInEditMode().m_oGroup = SceneSingleton<VirtualKeyboard>.Instance.GetInputText();
        m_oState.BackToPreviousState();
    }
}
