// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform;

        // Frame-loop state: Awake done, Start done, OnEnable sent (and no OnDisable since).
        internal bool m_awoken, m_started, m_onEnabled;
        // The update phase it was enabled in, which it misses (Unity adds it to the phase's list after the phase).
        internal int m_enabledPhase;
        internal Action m_update, m_fixedUpdate, m_lateUpdate;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (gameObject == null || gameObject.m_isAsset || !m_awoken) return;
                if (value) EngineLoop.wake(this);
                else if (m_onEnabled) { m_onEnabled = false; EngineLoop.sendMessage(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled => m_enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.s_coroutines.Add(c);
            EngineLoop.advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_coroutines) if (c.m_owner == this) c.m_done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        /// <summary>
        /// A repeatRate of zero or less means a single call here (runInvokes cancels it once it is
        /// due), whereas Unity's InvokeRepeating rejects a rate that small with an exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => EngineLoop.s_invokes.Add(new EngineLoop.PendingInvoke { owner = this, method = methodName, due = Time.s_time + time, repeat = repeatRate });

        public void CancelInvoke()
        {
            foreach (var i in EngineLoop.s_invokes) if (i.owner == this) i.cancelled = true;
        }
        public void CancelInvoke(string methodName)
        {
            foreach (var i in EngineLoop.s_invokes) if (i.owner == this && i.method == methodName) i.cancelled = true;
        }
    }
}
