using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Broadcasts named events to their listeners. A listener may stop listening from inside its own
/// callback: each trigger calls the listeners registered when it started.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    Dictionary<string, UnityAction> m_aoEvents = new Dictionary<string, UnityAction>();

    public void StartListening(string eventName, UnityAction listener)
    {
        UnityAction oActions;
        m_aoEvents.TryGetValue(eventName, out oActions);
        m_aoEvents[eventName] = oActions + listener;
    }

    public void StopListening(string eventName, UnityAction listener)
    {
        UnityAction oActions;
        if (!m_aoEvents.TryGetValue(eventName, out oActions))
            return;

        oActions -= listener;
        if (oActions == null)
            m_aoEvents.Remove(eventName);
        else
            m_aoEvents[eventName] = oActions;
    }

    public void TriggerEvent(string eventName)
    {
        UnityAction oActions;
        if (eventName != null && m_aoEvents.TryGetValue(eventName, out oActions) && oActions != null)
            oActions();
    }
}
