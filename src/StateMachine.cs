using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The root State of a tree. It ticks itself from the engine's Update, FixedUpdate and LateUpdate,
/// unless m_bUpdateByUnity is off and an owner calls update, fixedUpdate and lateUpdate itself.
/// </summary>
public class StateMachine : State
{
    /// <summary>
    /// A change requested while the machine is ticking; applied when the tick ends.
    /// </summary>
    public class Interruption
    {
        public State m_oTarget;
        public State m_oChanger;
        public bool m_bForce;
    }

    // variables

    public bool m_bUpdateByUnity = true;

    [System.NonSerialized] public List<Interruption> m_aoInterruptionQueue = new List<Interruption>();

    [System.NonSerialized] bool m_bUpdating = false;

    // methods

    //====================================================================================================================
    void Start()
    {
        if (m_bUpdateByUnity)
            start();
    }
    //====================================================================================================================
    void Update()
    {
        if (m_bUpdateByUnity)
            update();
    }
    //====================================================================================================================
    void FixedUpdate()
    {
        if (m_bUpdateByUnity)
            fixedUpdate();
    }
    //====================================================================================================================
    void LateUpdate()
    {
        if (m_bUpdateByUnity)
            lateUpdate();
    }
    //====================================================================================================================
    // Wires the whole tree and activates the machine, once. An owner that ticks the machine calls this first.
    public void start()
    {
        initializeStates();
        if (!m_bActive)
            activate();
    }
    //====================================================================================================================
    public override void update()
    {
        if (!m_bActive)
            start();

        m_bUpdating = true;
        base.update();
        m_bUpdating = false;

        processInterruptions();
    }
    //====================================================================================================================
    public override void fixedUpdate()
    {
        m_bUpdating = true;
        base.fixedUpdate();
        m_bUpdating = false;

        processInterruptions();
    }
    //====================================================================================================================
    public override void lateUpdate()
    {
        m_bUpdating = true;
        base.lateUpdate();
        m_bUpdating = false;

        processInterruptions();
    }
    //====================================================================================================================
    void processInterruptions()
    {
        // Changes made while applying one are queued again and applied in this same loop.
        while (m_aoInterruptionQueue.Count > 0)
        {
            Interruption oInterruption = m_aoInterruptionQueue[0];
            m_aoInterruptionQueue.RemoveAt(0);

            m_bUpdating = true;
            changeTo(oInterruption.m_oTarget, oInterruption.m_oChanger, oInterruption.m_bForce);
            m_bUpdating = false;
        }
    }
    //====================================================================================================================
    // Switches the machine to _oTarget, at any depth. While the machine ticks, the change waits for the tick to end.
    public void changeState(State _oTarget, State _oChanger = null, bool _bForce = false)
    {
        if (m_bUpdating)
        {
            Interruption oInterruption = new Interruption();
            oInterruption.m_oTarget = _oTarget;
            oInterruption.m_oChanger = _oChanger;
            oInterruption.m_bForce = _bForce;
            m_aoInterruptionQueue.Add(oInterruption);
            return;
        }

        changeTo(_oTarget, _oChanger, _bForce);
    }
}
