// Stand-in for UnityEngine.LayerMask, with the project's layer table (Unity's built-in layers and the game's own).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            string[] defaults = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                "Terrain", "Tank", "CurrentTank", "Stone", "BackTerrain", "Animale", "Weapon", "TankForWeaponCollisionChecking" };
            Array.Copy(defaults, s_Names, defaults.Length);
        }

        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        public static void SetLayerName(int layer, string layerName) { s_Names[layer] = layerName; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] ?? string.Empty : string.Empty; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames ?? new string[0])
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
