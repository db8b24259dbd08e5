// Stand-in for Unity's mouse events (SendMouseEvents): each frame, before Update, the scripts on the collider under
// Input.mousePosition, hit by the main camera's ray, get OnMouseDown, OnMouseOver, and while the left button stays down
// the pressed one gets OnMouseDrag, then OnMouseUp when it is released.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject s_oDown;
        static readonly string[] s_asMessages = { "OnMouseDown", "OnMouseOver", "OnMouseDrag", "OnMouseUp" };
        static readonly Dictionary<Type, bool> s_dListens = new Dictionary<Type, bool>();
        // The scripts that have a mouse message, noted when they wake.
        static readonly List<Component> s_aoListeners = new List<Component>();

        internal static void send()
        {
            // No script to tell, no ray to cast (the result is the same).
            GameObject oHit = anyListener() ? hit() : null;
            if (Input.GetMouseButtonDown(0))
            {
                s_oDown = oHit;
                if (oHit != null) message(oHit, "OnMouseDown");
            }
            else if (!Input.GetKey(KeyCode.Mouse0))
            {
                if (s_oDown != null) message(s_oDown, "OnMouseUp");
                s_oDown = null;
            }
            else if (s_oDown != null)
            {
                message(s_oDown, "OnMouseDrag");
            }
            if (oHit != null) message(oHit, "OnMouseOver");
        }

        internal static void reset() { s_oDown = null; s_aoListeners.Clear(); }

        internal static void noteListener(Component _oComponent)
        {
            Type t = _oComponent.GetType();
            if (!s_dListens.TryGetValue(t, out bool bListens))
                s_dListens[t] = bListens = Array.Exists(s_asMessages, s => EngineLoop.findMessage(t, s) != null);
            if (bListens) s_aoListeners.Add(_oComponent);
        }

        static bool anyListener()
        {
            s_aoListeners.RemoveAll(c => c.m_destroyed);
            return s_aoListeners.Exists(c => c.gameObject.activeInHierarchy);
        }

        // The nearest collider (not on the Ignore Raycast layer) on the main camera's ray through the mouse position.
        static GameObject hit()
        {
            Camera oCamera = Camera.main;
            if (oCamera == null) return null;
            Vector3 vMouse = Input.mousePosition;
            Vector3 vOrigin = oCamera.ScreenToWorldPoint(new Vector3(vMouse.x, vMouse.y, oCamera.nearClipPlane));
            Vector3 vDirection = oCamera.orthographic ? oCamera.transform.forward : vOrigin - oCamera.transform.position;
            Collider oNearest = null;
            float fNearest = float.MaxValue;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.gameObject.layer == 2) continue;
                if (c.cast(vOrigin, vDirection, 0f, oCamera.farClipPlane, out RaycastHit h) && h.distance < fNearest)
                {
                    oNearest = c;
                    fNearest = h.distance;
                }
            }
            return oNearest != null ? oNearest.gameObject : null;
        }

        static void message(GameObject _oObject, string _sName)
        {
            if (_oObject.m_destroyed) return;
            foreach (MonoBehaviour b in _oObject.GetComponents<MonoBehaviour>())
                EngineLoop.sendMessage(b, _sName);
        }
    }
}
