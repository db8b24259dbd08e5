/*
 * Hides the assigned UI object whenever this behavior is activated.
 */
using UnityEngine;

public class ControllerAppletCheck : Behavior
{
    public GameObject m_oUI;

    public override void activate()
    {
        base.activate();

        m_oUI.SetActive( false );
    }
}
