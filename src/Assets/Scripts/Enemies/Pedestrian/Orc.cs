/*
 * Orc enemy that sets its speed and sight values, then pairs each state change with an animation
 * on its OrcModelConroller and wanders while idle.
 */
using Holoville.HOTween.Core;
using UnityEngine;
using Random = UnityEngine.Random;
using TweenParms = Holoville.HOTween.TweenParms;

public class Orc : Pedestrian {
    protected OrcModelConroller Model {
        // Throws InvalidCastException if the model found in children is another controller type.
        get { return (OrcModelConroller) _model; }
    }

    protected void Awake()
    {
        MaxRunSpeed = 6f;
        MaxWalkSpeed = 1.5f;
        SightRange = 40f;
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
