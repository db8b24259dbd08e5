using UnityEngine;

/// <summary>
/// Changes to a state after a delay. Enabled while a change is pending; the change is dropped if
/// the state that asked for it is no longer current by then.
/// </summary>
public class ChangeStateDelayed : MonoBehaviour
{
    float m_fTimeLeft = 0.0f;
    State m_oTarget = null;
    State m_oChanger = null;

    void Awake()
    {
        if (m_oTarget == null)
            enabled = false;
    }

    public void setup(float _fTime, State _oTarget, State _oChanger)
    {
        m_fTimeLeft = _fTime;
        m_oTarget = _oTarget;
        m_oChanger = _oChanger;
        enabled = true;
    }

    public void clear()
    {
        m_oTarget = null;
        m_oChanger = null;
        enabled = false;
    }

    void Update()
    {
        m_fTimeLeft -= Time.deltaTime;
        if (m_fTimeLeft > 0.0f)
            return;

        State oTarget = m_oTarget;
        State oChanger = m_oChanger;
        clear();

        HOCUtils.changeLonelyState(oTarget, oChanger);
    }
}
