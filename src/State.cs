using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A node of a state tree. Its child states are the States on its child objects; at most one of
/// them is active. Its Behaviors, TimedEvents and StateTransitions sit on its own object and on
/// the descendants that are not states themselves. enabled means the state is current.
/// </summary>
public class State : Behavior
{
    // variables

    public float m_fTimer = 0.0f;
    public bool m_bDebugState = false;

    // Activated instead of the default child on the next activation, then cleared.
    public State m_oChildStateToActivate = null;
    // The child activated by default; null means the first child state in the hierarchy.
    public State m_oDefaultChildState = null;

    [System.NonSerialized] public State m_oParentState = null;
    [System.NonSerialized] public State m_oActiveChildState = null;
    // The state that last changed into this one, for BackToPreviousState.
    [System.NonSerialized] public State m_oPreviousState = null;

    [System.NonSerialized] List<State> m_aoChildStates = null;
    [System.NonSerialized] List<Behavior> m_aoBehaviors = null;
    [System.NonSerialized] List<TimedEvent> m_aoEvents = null;
    [System.NonSerialized] List<StateTransition> m_aoTransitions = null;

    // methods

    //====================================================================================================================
    // Wires this state and every state below it. Done once; later calls do nothing.
    public void initializeStates()
    {
        wire();
        for (int i = 0; i < m_aoChildStates.Count; i++)
            m_aoChildStates[i].initializeStates();
    }
    //====================================================================================================================
    void wire()
    {
        if (m_aoChildStates != null)
            return;

        m_aoChildStates = new List<State>();
        m_aoBehaviors = new List<Behavior>();
        m_aoEvents = new List<TimedEvent>();
        m_aoTransitions = new List<StateTransition>();

        collect(transform, true);
    }
    //====================================================================================================================
    void collect(Transform _oT, bool _bOwn)
    {
        if (!_bOwn)
        {
            // Another machine below is a root of its own.
            if (_oT.GetComponent<StateMachine>() != null)
                return;

            State oChild = _oT.GetComponent<State>();
            if (oChild != null)
            {
                oChild.m_oParentState = this;
                oChild.m_oState = this;
                if (!oChild.m_bActive)
                    oChild.enabled = false;
                m_aoChildStates.Add(oChild);
                return;
            }
        }

        foreach (Behavior oBehavior in _oT.GetComponents<Behavior>())
        {
            if (oBehavior is State)
                continue;

            oBehavior.m_oState = this;
            if (!oBehavior.m_bActive)
                oBehavior.enabled = false;

            if (oBehavior is TimedEvent)
                m_aoEvents.Add((TimedEvent)oBehavior);
            else
                m_aoBehaviors.Add(oBehavior);
        }

        foreach (StateTransition oTransition in _oT.GetComponents<StateTransition>())
        {
            oTransition.m_oState = this;
            m_aoTransitions.Add(oTransition);
        }

        for (int i = 0; i < _oT.childCount; i++)
            collect(_oT.GetChild(i), false);
    }
    //====================================================================================================================
    public State getParentState()
    {
        if (m_oParentState != null || this is StateMachine)
            return m_oParentState;

        for (Transform oT = transform.parent; oT != null; oT = oT.parent)
        {
            State oState = oT.GetComponent<State>();
            if (oState != null)
                return oState;
        }
        return null;
    }
    //====================================================================================================================
    public State getActiveChildState()
    {
        return m_oActiveChildState;
    }
    //====================================================================================================================
    public State getDefaultChildState()
    {
        wire();
        if (m_oDefaultChildState != null)
            return m_oDefaultChildState;

        return m_aoChildStates.Count > 0 ? m_aoChildStates[0] : null;
    }
    //====================================================================================================================
    public override void activate()
    {
        wire();

        // Sets the active flag first, so a change requested while activating sees this state as current.
        base.activate();
        m_fTimer = 0.0f;

        State oChild = m_oChildStateToActivate != null ? m_oChildStateToActivate : getDefaultChildState();
        m_oChildStateToActivate = null;

        if (m_bDebugState)
            Debug.Log("State activated: " + name);

        for (int i = 0; i < m_aoBehaviors.Count; i++)
        {
            // Active before its own activate(), which overrides may run without calling the base.
            Behavior oBehavior = m_aoBehaviors[i];
            oBehavior.initializeOnce();
            oBehavior.m_bActive = true;
            oBehavior.enabled = true;
            oBehavior.activate();
            if (!m_bActive)
                return;
        }

        for (int i = 0; i < m_aoEvents.Count; i++)
            m_aoEvents[i].activate();

        for (int i = 0; i < m_aoTransitions.Count; i++)
            m_aoTransitions[i].initializeOnce();

        playDueEvents();
        if (!m_bActive)
            return;

        if (oChild != null && m_oActiveChildState == null)
            switchChild(oChild);
    }
    //====================================================================================================================
    public override void deactivate()
    {
        if (m_oActiveChildState != null)
        {
            State oChild = m_oActiveChildState;
            m_oActiveChildState = null;
            oChild.deactivate();
        }

        if (m_aoBehaviors != null)
        {
            for (int i = 0; i < m_aoBehaviors.Count; i++)
            {
                if (m_aoBehaviors[i].m_bActive)
                    m_aoBehaviors[i].deactivate();
            }

            for (int i = 0; i < m_aoEvents.Count; i++)
            {
                if (m_aoEvents[i].m_bActive)
                    m_aoEvents[i].deactivate();
            }
        }

        if (m_bDebugState)
            Debug.Log("State deactivated: " + name);

        base.deactivate();
    }
    //====================================================================================================================
    public override void update()
    {
        if (!m_bActive)
            return;

        m_fTimer += Time.deltaTime;

        for (int i = 0; i < m_aoBehaviors.Count; i++)
        {
            if (m_aoBehaviors[i].m_bActive)
                m_aoBehaviors[i].update();
            if (!m_bActive)
                return;
        }

        playDueEvents();
        if (!m_bActive)
            return;

        for (int i = 0; i < m_aoTransitions.Count; i++)
        {
            m_aoTransitions[i].update();
            if (!m_bActive)
                return;
        }

        if (m_oActiveChildState != null)
            m_oActiveChildState.update();
    }
    //====================================================================================================================
    public override void fixedUpdate()
    {
        if (!m_bActive)
            return;

        for (int i = 0; i < m_aoBehaviors.Count; i++)
        {
            if (m_aoBehaviors[i].m_bActive)
                m_aoBehaviors[i].fixedUpdate();
            if (!m_bActive)
                return;
        }

        if (m_oActiveChildState != null)
            m_oActiveChildState.fixedUpdate();
    }
    //====================================================================================================================
    public override void lateUpdate()
    {
        if (!m_bActive)
            return;

        for (int i = 0; i < m_aoBehaviors.Count; i++)
        {
            if (m_aoBehaviors[i].m_bActive)
                m_aoBehaviors[i].lateUpdate();
            if (!m_bActive)
                return;
        }

        if (m_oActiveChildState != null)
            m_oActiveChildState.lateUpdate();
    }
    //====================================================================================================================
    // Each event plays once per activation, when the state's timer reaches its time.
    void playDueEvents()
    {
        for (int i = 0; i < m_aoEvents.Count; i++)
        {
            TimedEvent oEvent = m_aoEvents[i];
            if (!oEvent.m_bPlayed && oEvent.m_bActive && oEvent.m_fTime <= m_fTimer)
            {
                oEvent.m_bPlayed = true;
                oEvent.play();
                if (!m_bActive)
                    return;
            }
        }
    }
    //====================================================================================================================
    // Makes _oChild the active child; the previous one is deactivated first.
    void switchChild(State _oChild)
    {
        if (m_oActiveChildState != null)
        {
            State oOld = m_oActiveChildState;
            m_oActiveChildState = null;
            oOld.deactivate();
        }

        // Set before activating, so a change made from inside the activation is not overwritten.
        m_oActiveChildState = _oChild;
        _oChild.m_oParentState = this;
        _oChild.activate();
    }
    //====================================================================================================================
    // Moves the tree to _oTarget: the active branch below the deepest active state on the
    // target's path is deactivated, and the path down to the target is activated.
    public static bool changeTo(State _oTarget, State _oChanger = null, bool _bForce = false, bool _bUpdateInmediately = false)
    {
        if (_oTarget == null)
            return false;

        // A request from a state that is no longer current is stale.
        if (_oChanger != null && !_oChanger.m_bActive)
            return false;

        if (_oTarget.m_bActive && !_bForce)
            return false;

        List<State> aoPath = new List<State>();
        for (State oState = _oTarget; oState != null; oState = oState.getParentState())
            aoPath.Insert(0, oState);

        int iLast = aoPath.Count - 1;
        int iActive = -1;
        while (iActive < iLast && aoPath[iActive + 1].m_bActive)
            iActive++;

        // A forced change into the current target re-enters it.
        if (iActive == iLast)
            iActive--;

        for (int i = iActive + 1; i < iLast; i++)
            aoPath[i].m_oChildStateToActivate = aoPath[i + 1];

        if (iActive < 0)
        {
            if (aoPath[0].m_bActive)
                aoPath[0].deactivate();
            aoPath[0].activate();
        }
        else
        {
            aoPath[iActive].switchChild(aoPath[iActive + 1]);
        }

        if (_bUpdateInmediately && _oTarget.m_bActive)
            _oTarget.update();

        return true;
    }
    //====================================================================================================================
    public virtual bool ChangeState(State state, State _oChanger = null, bool force = false, bool updateInmediately = false)
    {
        if (state == null)
            return false;

        State oPrevious = state.m_oPreviousState;
        state.m_oPreviousState = this;

        if (changeTo(state, _oChanger, force, updateInmediately))
            return true;

        state.m_oPreviousState = oPrevious;
        return false;
    }
    //====================================================================================================================
    public virtual void BackToPreviousState()
    {
        if (m_oPreviousState != null)
            changeTo(m_oPreviousState, this);
    }
    //====================================================================================================================
    // Makes this state the only active one among its siblings, with its ancestors, whatever was active before.
    public void changeLonelyState(State _oChanger = null, bool _bForce = false, bool _bUpdateInmediately = false)
    {
        changeTo(this, _oChanger, _bForce, _bUpdateInmediately);
    }
}
