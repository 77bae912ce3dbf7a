/*
 * Slow zombie with its attack trigger turned off. It stands still while idle but can still spot
 * and chase the player.
 */
using UnityEngine;

public class TutorialZombie : Zombie {

    protected override void Awake()
    {
        // Runs first so that the values below replace Zombie's.
        base.Awake();

        MaxRunSpeed = 2f;
        MaxWalkSpeed = 1f;
        SightRange = 40f;
        AttackRangeTrigger.enabled = false;

        transform.localRotation = Quaternion.LookRotation(Vector3.back);
    }

    public override void Attack() {
        // Disabling Attack
    }

    public override void Idle() {
        // Skips Zombie.Idle, so no wandering starts and the wound flag is not reset.
        State = States.Idle;
        Velocity = Vector3.zero;
        StartCoroutine(IdleCoroutine());
    }

    public override void Die(Weapon weapon)
    {
        base.Die(weapon);

}
}
