// Stand-in for UnityEngine.Renderer (Unity engine): draws nothing; keeps whether it is enabled and its materials.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material material
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                    _materials = new Material[1];
                _materials[0] = value;
            }
        }

        // Like Unity, the array is copied both ways: changing the returned array changes nothing.
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        internal override void CopyFrom(Component source, Func<object, object> remap)
        {
            base.CopyFrom(source, remap);
            _materials = (Material[])((Renderer)source)._materials.Clone();
        }
    }
}
