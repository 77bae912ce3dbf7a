/*
 * Bat enemy that plays its model's animation alongside each state change of the flying enemy base,
 * and sees the player by distance alone.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Enemies/Bat")]
public class Bat : Flying
{
    protected void Awake()
    {
        // Speeds and range are set before base.Awake runs.
        MaxRunSpeed = 8f;
        MaxWalkSpeed = 0f;
        SightRange = 50f;

        base.Awake();
    }

    private BatModelController Model
    {
        get { return (BatModelController) _model; }
    }

    public override void Idle()
    {
        Model.Idle();
        base.Idle();
    }

    public override void Chase()
    {
        Model.Fly();
        base.Chase();
    }

    public override void Attack()
    {
        // While Block is an Overhang the call does nothing, so the state and the model stay as
        // they were.
        if (!(Block is Overhang))
        {
            Model.Attack();
            base.Attack();
        }
    }

    public override void Die(Weapon weapon)
    {
        Model.Die();
        base.Die(weapon);
    }

    protected override bool CheckPlayerVisibility()
    {
        var distance = Vector3.Distance(transform.position, Player.transform.position);
        return distance < SightRange;
    }
}
