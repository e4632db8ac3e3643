// Stand-in for UnityEngine.Shader: a named shader object (Find answers one object per name) and property ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        private Shader(string name)
        {
            this.name = name;
        }

        public bool isSupported { get { return true; } }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                Shader shader;
                if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
                {
                    shader = new Shader(name);
                    s_Shaders[name] = shader;
                }
                return shader;
            }
        }

        internal static string IdToName(int id)
        {
            lock (s_Ids)
            {
                foreach (KeyValuePair<string, int> pair in s_Ids) if (pair.Value == id) return pair.Key;
            }
            return null;
        }
    }
}
