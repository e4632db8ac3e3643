// Stand-in for UnityEngine.Material: keeps its shader and the colours, floats, vectors and textures set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Vector2 mainTextureOffset
        {
            get { Vector4 v = GetVector("_MainTex_ST"); return new Vector2(v.z, v.w); }
            set { Vector4 v = GetST(); SetVector("_MainTex_ST", new Vector4(v.x, v.y, value.x, value.y)); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector4 v = GetST(); return new Vector2(v.x, v.y); }
            set { Vector4 v = GetST(); SetVector("_MainTex_ST", new Vector4(value.x, value.y, v.z, v.w)); }
        }

        private Vector4 GetST() { return HasProperty("_MainTex_ST") ? GetVector("_MainTex_ST") : new Vector4(1f, 1f, 0f, 0f); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            renderQueue = mat.renderQueue;
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
        }

        public bool HasProperty(string name)
        {
            return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID) { return HasProperty(Shader.IdToName(nameID) ?? string.Empty); }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : (name == "_Color" ? Color.white : new Color()); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID) ?? string.Empty); }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Shader.IdToName(nameID) ?? string.Empty); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdToName(nameID), value); }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IdToName(nameID) ?? string.Empty); }
    }
}
