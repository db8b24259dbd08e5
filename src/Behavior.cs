using UnityEngine;

/// <summary>
/// Per-frame logic owned by a State: the state activates it, ticks it while both are active and
/// deactivates it. enabled follows the active flag, so isActiveAndEnabled tells whether it runs.
/// </summary>
public class Behavior : MonoBehaviour
{
    // variables

    public State m_oState = null;

    [System.NonSerialized] public bool m_bActive = false;
    [System.NonSerialized] public bool m_bInitialized = false;

    // methods

    //====================================================================================================================
    protected virtual void Awake()
    {
        if (m_oState == null)
            m_oState = findOwnerState();

        // Off until its state activates it. A root machine stays on to receive the engine's ticks.
        if (!m_bActive && !(this is StateMachine))
            enabled = false;
    }
    //====================================================================================================================
    // The state whose branch holds this component: its own object's State, else the nearest above.
    public State findOwnerState()
    {
        State oState = GetComponent<State>();
        if (oState != null && oState != this)
            return oState;

        for (Transform oT = transform.parent; oT != null; oT = oT.parent)
        {
            oState = oT.GetComponent<State>();
            if (oState != null)
                return oState;
        }
        return null;
    }
    //====================================================================================================================
    // Runs initialize() the first time only; the framework calls this before the first activate or play.
    public void initializeOnce()
    {
        if (m_bInitialized)
            return;

        m_bInitialized = true;
        if (m_oState == null)
            m_oState = findOwnerState();

        initialize();
    }
    //====================================================================================================================
    public virtual void initialize()
    {
    }
    //====================================================================================================================
    public virtual void activate()
    {
        initializeOnce();

        m_bActive = true;
        enabled = true;
    }
    //====================================================================================================================
    public virtual void deactivate()
    {
        m_bActive = false;
        enabled = false;
    }
    //====================================================================================================================
    public virtual void update()
    {
    }
    //====================================================================================================================
    public virtual void fixedUpdate()
    {
    }
    //====================================================================================================================
    public virtual void lateUpdate()
    {
    }
}
