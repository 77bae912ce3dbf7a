// Stand-in for UnityEngine.LayerMask (Unity engine): a set of layers (bit i = layer i) and the layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private const int FirstUserLayer = 8;
        private const int LayerCount = 32;

        // The built-in layers; user layers 8-31 are given out to new names on first use.
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 }
        };

        private static int _nextUserLayer = FirstUserLayer;

        private int _mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            var mask = new LayerMask();
            mask._mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int layer;
            if (Layers.TryGetValue(layerName, out layer))
                return layer;
            if (_nextUserLayer >= LayerCount)
            {
                Debug.LogError("No free layer left for '" + layerName + "'.");
                return -1;
            }
            layer = _nextUserLayer++;
            Layers.Add(layerName, layer);
            return layer;
        }
    }
}
