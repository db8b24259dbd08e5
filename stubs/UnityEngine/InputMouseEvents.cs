// Stand-in for Unity's mouse events (SendMouseEvents): each frame, before Update, the scripts on the collider under
// Input.mousePosition, hit by the main camera's ray, get OnMouseDown, OnMouseOver, and while the left button stays down
// the pressed one gets OnMouseDrag, then OnMouseUp when it is released.
namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject s_oDown;

        internal static void send()
        {
            GameObject oHit = hit();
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

        internal static void reset() { s_oDown = null; }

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
