/// <summary>
/// Leaves its state once the listed behaviours have ended themselves: a set piece's state goes back to play when
/// its Update behaviour deactivates.
/// </summary>
public class BehaviorsDoneTransition : StateTransition
{
    public Behavior[] m_aoBehaviors;

    protected override bool condition()
    {
        foreach (Behavior oBehavior in m_aoBehaviors)
        {
            if (oBehavior.m_bActive)
                return false;
        }
        return true;
    }
}
