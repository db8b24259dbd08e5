using UnityEngine;

/// <summary>
/// Moves the machine from its owning state to m_oTargetState when its condition holds. The base
/// condition is time: m_fTime seconds after the owning state was activated.
/// </summary>
public class StateTransition : MonoBehaviour
{
    // variables

    public State m_oState = null;
    public State m_oTargetState = null;
    public float m_fTime = 0.0f;

    [System.NonSerialized] public bool m_bInitialized = false;

    // methods

    public void initializeOnce()
    {
        if (m_bInitialized)
            return;

        m_bInitialized = true;
        initialize();
    }

    public virtual void initialize()
    {
    }

    protected virtual bool condition()
    {
        return m_oState.m_fTimer >= m_fTime;
    }

    // True when the transition fired and changed the state. Only fires while its state is current.
    public virtual bool update()
    {
        if (m_oState == null || !m_oState.m_bActive || m_oTargetState == null)
            return false;

        if (!condition())
            return false;

        if (m_oState.m_bDebugState)
            Debug.Log("Transition " + name + ": " + m_oState.name + " -> " + m_oTargetState.name);

        return m_oState.ChangeState(m_oTargetState, m_oState);
    }
}
