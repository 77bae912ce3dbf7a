/*
 * Base for pooled objects; Enabled toggles the whole GameObject hierarchy.
 */
using UnityEngine;

public class Cacheable : MonoBehaviour
{
    public bool Enabled
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActiveRecursively(value); }
    }
}
