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

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        }

    }
}
