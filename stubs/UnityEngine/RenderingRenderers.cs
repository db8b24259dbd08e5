// Stand-in for Unity's Renderer family, Mesh, MeshFilter, TextMesh and Gizmos: keep their values, draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_aoMaterials = new Material[0];

        // Arrays are replaced, never changed in place, so clones made by Instantiate do not share changes.
        public Material[] sharedMaterials { get => (Material[])m_aoMaterials.Clone(); set => m_aoMaterials = (Material[])value.Clone(); }

        public Material sharedMaterial
        {
            get => m_aoMaterials.Length > 0 ? m_aoMaterials[0] : null;
            set
            {
                Material[] a = m_aoMaterials.Length > 0 ? (Material[])m_aoMaterials.Clone() : new Material[1];
                a[0] = value;
                m_aoMaterials = a;
            }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                Material[] a = (Material[])m_aoMaterials.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != null && a[i].m_oOwner != this)
                    {
                        a[i] = new Material(a[i]) { name = a[i].name + " (Instance)", m_oOwner = this };
                    }
                }
                m_aoMaterials = a;
                return (Material[])a.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get { Material[] a = materials; return a.Length > 0 ? a[0] : null; }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        float[] m_afBlendShapeWeights = new float[0];

        public void SetBlendShapeWeight(int index, float value)
        {
            float[] a = new float[Math.Max(m_afBlendShapeWeights.Length, index + 1)];
            Array.Copy(m_afBlendShapeWeights, a, m_afBlendShapeWeights.Length);
            a[index] = value;
            m_afBlendShapeWeights = a;
        }

        public float GetBlendShapeWeight(int index) => index < m_afBlendShapeWeights.Length ? m_afBlendShapeWeights[index] : 0f;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        Vector3[] m_avVertices = new Vector3[0];
        Color[] m_aoColors = new Color[0];
        readonly List<string> m_asBlendShapes = new List<string>();
        public Bounds bounds;
        internal Object m_oOwner;   // the filter this copy was made for

        public Mesh() { }

        Mesh(Mesh source)
        {
            name = source.name + " Instance";
            m_avVertices = source.m_avVertices;
            m_aoColors = source.m_aoColors;
            m_asBlendShapes.AddRange(source.m_asBlendShapes);
            bounds = source.bounds;
        }

        internal Mesh copy(Object owner) => new Mesh(this) { m_oOwner = owner };

        // Setting the vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices
        {
            get => (Vector3[])m_avVertices.Clone();
            set
            {
                m_avVertices = (Vector3[])value.Clone();
                Vector3 min = m_avVertices.Length > 0 ? m_avVertices[0] : Vector3.zero, max = min;
                foreach (Vector3 v in m_avVertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                bounds = new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public int vertexCount => m_avVertices.Length;

        public Color[] colors { get => (Color[])m_aoColors.Clone(); set => m_aoColors = (Color[])value.Clone(); }

        public Color32[] colors32
        {
            get { var a = new Color32[m_aoColors.Length]; for (int i = 0; i < a.Length; i++) a[i] = m_aoColors[i]; return a; }
            set { var a = new Color[value.Length]; for (int i = 0; i < a.Length; i++) a[i] = value[i]; m_aoColors = a; }
        }

        public int blendShapeCount => m_asBlendShapes.Count;

        // Only the shape names are kept.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!m_asBlendShapes.Contains(shapeName)) m_asBlendShapes.Add(shapeName);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As in Unity, reading mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && sharedMesh.m_oOwner != this) sharedMesh = sharedMesh.copy(this);
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here, unlike Unity, which draws a filled sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
