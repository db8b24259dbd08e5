// Stand-in for Unity's Camera and Projector: keep their values; Camera projects points from its transform, fov and Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera oFirst = null;
                foreach (Camera c in allCameras)
                {
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (oFirst == null) oFirst = c;
                }
                // When no enabled camera is tagged MainCamera, this stub returns the first enabled
                // camera, unlike Unity, which returns null.
                return oFirst;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled) l.Add(c);
                return l.ToArray();
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // Half the view's height and width at view depth z.
        void halfExtents(float z, out float fHalfW, out float fHalfH)
        {
            fHalfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            fHalfW = fHalfH * aspect;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = transform.InverseTransformPoint(position);
            halfExtents(v.z, out float fHalfW, out float fHalfH);
            if (fHalfH == 0f) return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, v.z);
            return new Vector3((v.x / fHalfW + 1f) * 0.5f * pixelWidth, (v.y / fHalfH + 1f) * 0.5f * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            halfExtents(position.z, out float fHalfW, out float fHalfH);
            float x = (position.x / pixelWidth * 2f - 1f) * fHalfW;
            float y = (position.y / pixelHeight * 2f - 1f) * fHalfH;
            return transform.TransformPoint(new Vector3(x, y, position.z));
        }

        // Renders nothing; sends OnPreRender and OnPostRender to the scripts on the camera, as a render does.
        public void Render()
        {
            sendMessage("OnPreRender");
            sendMessage("OnPostRender");
        }

        void sendMessage(string sName)
        {
            foreach (Behaviour b in gameObject.GetComponents<Behaviour>())
                if (b.isActiveAndEnabled) EngineLoop.sendMessage(b, sName);
        }
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 10f;
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public Material material;
    }
}
