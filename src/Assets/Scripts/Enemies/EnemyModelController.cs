/*
 * Base for the per-enemy animation drivers. Subclasses fill AttackName and AttackTime in Awake
 * from clip lists found by name prefix, and People reads AttackTime to time its hit.
 */
using System.Linq;
using UnityEngine;

public abstract class EnemyModelController : MonoBehaviour {
    protected float AttackTime;
    protected string AttackName;

    protected string[] GetAnimations(string key) {
        return animation
            .Cast<AnimationState>()
            .Where(a => a.name.StartsWith(key, System.StringComparison.InvariantCultureIgnoreCase))
            .Select(a => a.name)
            .ToArray();
    }

    void OnDisable() {
        animation.Stop();
    }

    public void Stop() {
        StopAllCoroutines();
        animation.Stop();
    }

    /// <summary>
    /// Returns AttackTime, the delay in seconds that People waits after starting an attack before
    /// it checks for the hit.
    /// </summary>
    public float GetAttackAnimationLenght()
    {
        return AttackTime;
    }

    public abstract float Walk();
    public abstract float Idle();
    
}
