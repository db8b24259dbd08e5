using UnityEngine;

/// <summary>
/// Sets the previous MenuScreenState of this MenuScreenState as the return MenuScreenState if one exists.
/// </summary>
public class SetReturnMenuScreenStateAsPrevious : Behavior
{
    /// <summary>
    /// The MenuScreenState that this script is attached to.
    /// </summary>
    private MenuScreenState m_oMenuScreenState;
    
    public override void activate()
    {
        base.activate();

        // Stays null when this object has no MenuScreenState, and then update does nothing.
        m_oMenuScreenState = GetComponent<MenuScreenState>();
    }

    public override void update()
    {
        base.update();

        // The shared value is used once. It is cleared after being handed to SetPreviousState, so
        // a later screen does not pick up the same return state.
        if ( m_oMenuScreenState && SetReturnMenuScreenState.m_oReturnScreenState )
        {
            m_oMenuScreenState.SetPreviousState( SetReturnMenuScreenState.m_oReturnScreenState );

            SetReturnMenuScreenState.m_oReturnScreenState = null;
        }
    }
}
