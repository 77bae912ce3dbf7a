/*
 * Werewolf enemy, faster and longer-sighted than the orc, that plays a WerewolfModelController
 * clip before each base state change and wanders while idle.
 */
using UnityEngine;

public class Werewolf : Pedestrian {
    WerewolfModelController Model {
        get { return (WerewolfModelController) _model; }
    }

    protected void Awake()
    {
        MaxRunSpeed = 7;
        MaxWalkSpeed = 2;
        SightRange = 50f;
        base.Awake();
    }

    public override void Attack() {
        Model.Attack();
        base.Attack();
    }

    public override void Chase() {
        Model.Run();
        base.Chase();
    }

    public override void Die(Weapon weapon)
    {
        Model.Die();
        base.Die(weapon);
    }

    public override void Idle() {
        base.Idle();
        StartCoroutine(IdleWalkCoroutine());
    }
}
