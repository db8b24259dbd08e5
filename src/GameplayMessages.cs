/*
 * Shows queued message objects one at a time. addMessage enqueues them, and each update counts the
 * shown one down and hides it when its time runs out. The next one is activated in the same frame,
 * so there is no gap between banners.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The on-screen banners of the match ("OFFSIDE", "FOUL"): each message object is shown for m_fMessageTime,
/// one after the other.
/// </summary>
public class GameplayMessages : StateMachineSingleton<GameplayMessages>
{
    public float m_fMessageTime = 2.0f;

    /// <summary>
    /// Null while nothing is shown.
    /// </summary>
    [System.NonSerialized] public GameObject m_oShownMessage = null;

    Queue<GameObject> m_aoQueue = new Queue<GameObject>();
    float m_fShownTimer = 0.0f;

    //====================================================================================================================
    public void addMessage(GameObject _oMessage)
    {
        // Nulls are dropped, so the queue never holds one; the same object queued twice is shown
        // twice.
        if (_oMessage != null)
            m_aoQueue.Enqueue(_oMessage);
    }
    //====================================================================================================================
    public override void update()
    {
        base.update();

        if (m_oShownMessage != null)
        {
            m_fShownTimer -= Time.deltaTime;
            // While time remains nothing else is dequeued.
            if (m_fShownTimer > 0.0f)
                return;

            m_oShownMessage.SetActive(false);
            m_oShownMessage = null;
        }

        if (m_aoQueue.Count > 0)
        {
            m_oShownMessage = m_aoQueue.Dequeue();
            m_oShownMessage.SetActive(true);
            m_fShownTimer = m_fMessageTime;
        }
    }
}
