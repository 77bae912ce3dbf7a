using UnityEngine;
using System.Collections.Generic;

public abstract class Coldarms : Weapon
{

    protected virtual IEnumerable<Enemy> GetTargets(Ray direction)
    {
        RaycastHit hit;
        if (Physics.Raycast(direction, out hit, ActionRange, (int)Constants.EnemyTargetLayerMask) &&
            Enemy.IsTargetTrigger(hit.collider))
        {
            yield return Entity.GetEntity<Enemy>(hit.collider);
        }
    }

    public override void UseWeapon(Vector2 position, float time = 0.0f)
    {
        var ray = UnityEngine.Camera.main.ScreenPointToRay(position);
        foreach (var item in GetTargets(ray))
        {
            DoHit(item, this);
        }

        var lp = UnityEngine.Camera.mainCamera.WorldToScreenPoint(transform.position);
        if (Mathf.Abs(lp.x - position.x) > Screen.width * 0.1f)
        {
            HUD.ShowBladeTrail(lp, position);
        }
        else
        {
            HUD.ShowBladeTrail(position, lp);
        }

        base.UseWeapon(position, time);
    }
}
