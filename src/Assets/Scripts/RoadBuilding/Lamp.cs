using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/Lamp")]

public class Lamp : Decoration
{
    /// <summary>
    /// Draws the level's lamp prefab from the shared cache and enables it.
    /// </summary>
    public static Lamp BuildLamp(MinesResources level)
    {
        var result = _cache.Get<Lamp>(level.Lamp);
        result.Enabled = true;
        return result;
    }
}
