using UnityEngine;

/// <summary>
/// A thing on the pitch driven by its own state machine (the StateMachine on its object or below).
/// GameplayManager ticks it through update, fixedUpdate and lateUpdate; the machine never ticks itself.
/// </summary>
public class GameEntity : MonoBehaviour
{
    // variables

    public StateMachine m_oStateMachine = null;
    public bool m_bDebugState = false;

    [System.NonSerialized] bool m_bInitialized = false;

    // Ground position (x, z).
    public Vector2 m_vPosXZ { get { return transform.position.toVector2xz(); } }

    // methods

    //====================================================================================================================
    void Start()
    {
        initialize(false);
    }
    //====================================================================================================================
    // Finds the machine, hands its ticks to the owner and starts it. Done once unless forced.
    protected virtual void initialize(bool _bForce = false)
    {
        if (m_bInitialized && !_bForce)
            return;

        m_bInitialized = true;
        if (m_oStateMachine == null)
            m_oStateMachine = GetComponentInChildren<StateMachine>(true);

        m_oStateMachine.m_bUpdateByUnity = false;
        m_oStateMachine.start();
    }
    //====================================================================================================================
    void ensureInitialized()
    {
        if (!m_bInitialized)
            initialize(false);
    }
    //====================================================================================================================
    public void changeState(State _oTarget, State _oChanger = null, bool _bForce = false)
    {
        ensureInitialized();
        m_oStateMachine.changeState(_oTarget, _oChanger, _bForce);
    }
    //====================================================================================================================
    // Leaves every state; activate() starts the machine again from its default state.
    public void resetStates()
    {
        ensureInitialized();
        m_oStateMachine.m_aoInterruptionQueue.Clear();
        if (m_oStateMachine.m_bActive)
            m_oStateMachine.deactivate();
    }
    //====================================================================================================================
    public void activate()
    {
        ensureInitialized();
        m_oStateMachine.start();
    }
    //====================================================================================================================
    public virtual void update()
    {
        ensureInitialized();
        m_oStateMachine.update();
    }
    //====================================================================================================================
    public virtual void fixedUpdate()
    {
        ensureInitialized();
        m_oStateMachine.fixedUpdate();
    }
    //====================================================================================================================
    public virtual void lateUpdate()
    {
        ensureInitialized();
        m_oStateMachine.lateUpdate();
    }
}
