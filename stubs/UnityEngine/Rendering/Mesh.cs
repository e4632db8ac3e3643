// Stand-in for UnityEngine.Mesh: keeps vertices, triangles, uvs, colours and normals; recalculates bounds and normals.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];

        public Mesh()
        {
            name = string.Empty;
        }

        public Bounds bounds { get; set; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] tris = Copy(value);
                foreach (int index in tris)
                {
                    if (index < 0 || index >= m_Vertices.Length) throw new ArgumentException("Mesh.triangles: some indices are referencing out of bounds vertices");
                }
                m_Triangles = tris;
                RecalculateBounds();
            }
        }

        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
        public Color32[] colors32 { get { return Array.ConvertAll(m_Colors, c => (Color32)c); } set { m_Colors = Array.ConvertAll(Copy(value), c => (Color)c); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }

        private static T[] Copy<T>(T[] source) { return source == null ? new T[0] : (T[])source.Clone(); }

        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
        public void SetTriangles(List<int> triangles, int submesh) { this.triangles = triangles.ToArray(); }

        public void Clear() { Clear(true); }

        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
            m_Normals = normals;
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name;
            copy.m_Vertices = m_Vertices;
            copy.m_Triangles = m_Triangles;
            copy.m_Uv = m_Uv;
            copy.m_Uv2 = m_Uv2;
            copy.m_Colors = m_Colors;
            copy.m_Normals = m_Normals;
            copy.m_Tangents = m_Tangents;
            copy.bounds = bounds;
            return copy;
        }
    }
}
