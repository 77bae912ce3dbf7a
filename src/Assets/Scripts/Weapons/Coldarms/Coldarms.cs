/*
 * Melee weapons hit whatever enemy lies under the touch point and draw a blade trail on the HUD
 * between the weapon and that point. The base UseWeapon is called last.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Coldarms : Weapon
{

    /// <summary>
    /// At most one enemy is yielded: the first hit within ActionRange on the enemy layers, and only
    /// if its collider passes Enemy.IsTargetTrigger.
    /// </summary>
    protected virtual IEnumerable<Enemy> GetTargets(Ray direction)
    {
        RaycastHit hit;
        if (Physics.Raycast(direction, out hit, ActionRange, Constants.EnemyTargetLayerMask) &&
            Enemy.IsTargetTrigger(hit.collider))
        {
            yield return Entity.GetEntity<Enemy>(hit.collider);
        }
    }

    public override void UseWeapon(Vector2 position, float time = 0.0f)
    {
        var ray = Camera.main.ScreenPointToRay(position);
        foreach (var item in GetTargets(ray))
        {
            DoHit(item, this);
        }

        var weaponScreenPoint = Camera.mainCamera.WorldToScreenPoint(transform.position);
        // When the touch is more than a tenth of the screen width away horizontally, the trail
        // runs from the weapon to the touch. Otherwise its ends are swapped.
        if (Mathf.Abs(weaponScreenPoint.x - position.x) > Screen.width * 0.1f)
        {
            HUD.ShowBladeTrail(weaponScreenPoint, position);
        }
        else
        {
            HUD.ShowBladeTrail(position, weaponScreenPoint);
        }

        base.UseWeapon(position, time);
    }
}
