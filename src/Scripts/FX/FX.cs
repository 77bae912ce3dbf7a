/*
 * Base for pooled effects: every FX subclass shares one cache, and Build takes an instance from it
 * and enables it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/FX")]
public class FX : Entity
{
    static readonly InstancesCache _cache = new InstancesCache("FX");

    public static T Build<T>(T prefab) where T : FX
    {
        var fx = _cache.Get<T>(prefab);
        fx.Enabled = true;
        return fx;
    }

    protected override InstancesCache Cache { get { return _cache; } }
}
