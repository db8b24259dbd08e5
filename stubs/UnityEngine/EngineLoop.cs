// Stand-in for Unity's player loop: the host advances frames with Step; messages found by name as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        internal static readonly List<(Object obj, double due)> s_pendingDestroy = new List<(Object, double)>();
        internal static int s_assetDepth, s_deferWake, s_phase;
        internal static bool s_inFrame;

        internal sealed class PendingInvoke { public MonoBehaviour owner; public string method; public double due; public float repeat; public bool cancelled; }

        const double EPS = 1e-6;

        // Objects made inside this scope are assets (prefabs): no messages, not in the scene, kept across loads.
        public static IDisposable AssetScope() { s_assetDepth++; return new ScopeEnd(); }
        sealed class ScopeEnd : IDisposable { bool m_done; public void Dispose() { if (!m_done) { m_done = true; s_assetDepth--; } } }

        //==================================================================================== frame

        public static void Step(float deltaTime)
        {
            s_inFrame = true;
            try
            {
                Time.beginFrame(deltaTime);
                for (int i = 0; i < s_components.Count; i++)
                {
                    Component c = s_components[i];
                    if (c.m_onEnabled && !c.m_started && !c.m_destroyed) { c.m_started = true; sendMessage(c, "Start"); }
                }
                while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + EPS)
                {
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    Time.s_inFixedStep = true;
                    try { runPhase(0); } finally { Time.s_inFixedStep = false; }
                }
                runPhase(1);
                resumeCoroutines(false);
                runInvokes();
                runPhase(2);
                foreach (Camera c in Camera.allCameras) c.Render();
                resumeCoroutines(true);
                for (int round = 0; round < 10; round++)
                {
                    var due = s_pendingDestroy.FindAll(p => p.due <= Time.s_time + EPS);
                    if (due.Count == 0) break;
                    s_pendingDestroy.RemoveAll(p => p.due <= Time.s_time + EPS);
                    foreach (var p in due) if (!p.obj.m_destroyed) destroyNow(p.obj);
                }
                SceneManager.performPendingLoad();
            }
            finally { s_inFrame = false; }
            compact();
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null) destroyNow(go);
            s_objects.Clear(); s_components.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear();
            s_assetDepth = 0; s_deferWake = 0; s_inFrame = false;
            Time.reset();
            SceneManager.reset();
            Application.isQuitting = false;
        }

        static void runPhase(int which)
        {
            int n = s_components.Count;
            s_phase++;
            for (int i = 0; i < n; i++)
            {
                Component c = s_components[i];
                if (!c.m_onEnabled || !c.m_started || c.m_destroyed || c.m_enabledPhase == s_phase) continue;
                Action a = which == 0 ? c.m_fixedUpdate : which == 1 ? c.m_update : c.m_lateUpdate;
                if (a == null) continue;
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void compact()
        {
            s_objects.RemoveAll(g => g.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
            s_invokes.RemoveAll(i => i.cancelled);
        }

        //==================================================================================== messages

        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo findMessage(Type t, string name)
        {
            if (s_messages.TryGetValue((t, name), out var m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return s_messages[(t, name)] = m;
        }

        internal static void sendMessage(Object target, string name)
        {
            MethodInfo m = findMessage(target.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static Action loopDelegate(Component c, string name)
        {
            MethodInfo m = findMessage(c.GetType(), name);
            return m != null && m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), c) : null;
        }

        // Awake the first time, then OnEnable when the object is active and the behaviour enabled.
        internal static void wake(Component c)
        {
            if (!c.m_awoken)
            {
                c.m_awoken = true;
                c.m_update = loopDelegate(c, "Update");
                c.m_fixedUpdate = loopDelegate(c, "FixedUpdate");
                c.m_lateUpdate = loopDelegate(c, "LateUpdate");
                sendMessage(c, "Awake");
            }
            if (c.m_destroyed || c.m_onEnabled || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b && !b.m_enabled) return;
            c.m_onEnabled = true;
            c.m_enabledPhase = s_phase;
            sendMessage(c, "OnEnable");
        }

        //==================================================================================== destruction

        internal static void destroyNow(Object o)
        {
            if (o.m_destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                collectTree(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                        if (c.m_onEnabled) { c.m_onEnabled = false; sendMessage(c, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray())
                        if (c.m_awoken && !c.m_destroyed) sendMessage(c, "OnDestroy");
                Transform p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components) c.m_destroyed = true;
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c.m_onEnabled) { c.m_onEnabled = false; sendMessage(c, "OnDisable"); }
                if (c.m_awoken) sendMessage(c, "OnDestroy");
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                if (o is ScriptableObject) { sendMessage(o, "OnDisable"); sendMessage(o, "OnDestroy"); }
                o.m_destroyed = true;
            }
        }

        static void collectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.transform.m_children) collectTree(t.gameObject, all);
        }

        //==================================================================================== coroutines and invokes

        internal static void stopCoroutines(Component owner)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner == (object)owner) c.m_done = true;
        }

        // Runs a coroutine until its next yield; a yielded IEnumerator runs nested at once.
        internal static void advance(Coroutine c)
        {
            c.m_wait = null;
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; return; }
                if (c.m_done) return;
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) c.m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                c.m_wait = y;
                c.m_frame = Time.frameCount;
                if (y is WaitForSeconds w) c.m_resumeAt = Time.s_time + w.m_seconds;
                else if (y is WaitForSecondsRealtime r) c.m_resumeAt = Time.s_unscaledTime + r.m_seconds;
                return;
            }
        }

        static void resumeCoroutines(bool endOfFrame)
        {
            int n = s_coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_coroutines[i];
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; continue; }
                object w = c.m_wait;
                if (endOfFrame) { if (w is WaitForEndOfFrame) advance(c); continue; }
                if (w is WaitForEndOfFrame || c.m_frame >= Time.frameCount) continue;
                if (w is WaitForSeconds && Time.s_time + EPS < c.m_resumeAt) continue;
                if (w is WaitForSecondsRealtime && Time.s_unscaledTime + EPS < c.m_resumeAt) continue;
                if (w is Coroutine other && !other.m_done) continue;
                advance(c);
            }
        }

        static void runInvokes()
        {
            int n = s_invokes.Count;
            for (int i = 0; i < n; i++)
            {
                PendingInvoke iv = s_invokes[i];
                if (iv.cancelled) continue;
                if (iv.owner.m_destroyed) { iv.cancelled = true; continue; }
                if (Time.s_time + EPS < iv.due) continue;
                if (iv.repeat > 0f) iv.due += iv.repeat; else iv.cancelled = true;
                if (findMessage(iv.owner.GetType(), iv.method) == null)
                    Debug.LogError("Trying to Invoke method: " + iv.owner.GetType().Name + "." + iv.method + " couldn't be called.");
                else sendMessage(iv.owner, iv.method);
            }
        }
    }
}
