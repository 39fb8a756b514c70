// Stand-in for Unity's engine (UnityEngine.LayerMask), not the real engine.
// The layer table is fixed: Unity's built-in layers plus the project's own layers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Layer names by index: Unity's built-ins (0 Default, 1 TransparentFX, 2 Ignore Raycast,
        /// 4 Water, 5 UI) and the project's layers in the free user slots from 6.
        /// </summary>
        private static readonly string[] s_Layers = BuildLayerTable();

        private static string[] BuildLayerTable()
        {
            string[] layers = new string[32];
            for (int i = 0; i < layers.Length; i++) layers[i] = "";
            layers[0] = "Default";
            layers[1] = "TransparentFX";
            layers[2] = "Ignore Raycast";
            layers[4] = "Water";
            layers[5] = "UI";
            layers[6] = "Destructible";
            layers[7] = "Obstacle";
            layers[8] = "Player";
            layers[9] = "Environment";
            return layers;
        }

        [SerializeField] private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The index of the named layer, or -1 when there is none.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_Layers.Length; i++)
            {
                if (s_Layers[i] == layerName) return i;
            }
            return -1;
        }

        /// <summary>The mask with the bits of the named layers set; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
