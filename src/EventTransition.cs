/// <summary>
/// Leaves its state when the named EventManager event is triggered while the state is current ("PauseGame",
/// "unpause").
/// </summary>
public class EventTransition : StateTransition
{
    public string m_sEvent;

    bool m_bTriggered = false;
    bool m_bListening = false;

    public override void initialize()
    {
        base.initialize();

        Singleton<EventManager>.Instance.StartListening(m_sEvent, onEvent);
        m_bListening = true;
    }

    void onEvent()
    {
        m_bTriggered = m_oState != null && m_oState.m_bActive;
    }

    protected override bool condition()
    {
        bool bTriggered = m_bTriggered;
        m_bTriggered = false;
        return bTriggered;
    }

    void OnDestroy()
    {
        if (m_bListening)
            Singleton<EventManager>.Instance.StopListening(m_sEvent, onEvent);
    }
}
