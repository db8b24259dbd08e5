using UnityEngine;

/// <summary>
/// Sets the return MenuScreenState after this game object is activated.
/// </summary>
public class SetReturnMenuScreenState : Behavior
{
    /// <summary>
    /// The MenuScreenState to use when someone uses the "BackButtonMenu" script.
    /// </summary>
    public MenuScreenState m_oMenuState;

    /// <summary>
    /// The new return MenuScreenState.
    /// </summary>
    public static MenuScreenState m_oReturnScreenState;

    /// <summary>
    /// Overwrites the shared return state on every update while this runs;
    /// SetReturnMenuScreenStateAsPrevious consumes it.
    /// </summary>
    public override void update()
    {
        base.update();
        m_oReturnScreenState = m_oMenuState;
    }
}
