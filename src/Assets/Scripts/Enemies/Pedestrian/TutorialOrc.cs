/*
 * Orc that never sees the player, never attacks or chases, and stands facing backward in its
 * Place, cycling idle clips until killed.
 */
using System.Collections;
using UnityEngine;

public class TutorialOrc : Orc{

    protected void Awake()
    {
        MaxRunSpeed = 6f;
        MaxWalkSpeed = 1.5f;
        SightRange = 40f;
        base.Awake();

        transform.localRotation = Quaternion.LookRotation(Vector3.back);
    }

    protected override bool CheckPlayerVisibility() {
        return false;
    }

    public override void Attack() {
        // Disabling Attack
    }

    public override void Chase() {
        // Disabling Chase
    }

    public override void Die(Weapon weapon)
    {
        Model.Die();
        base.Die(weapon);
    }

    /// <summary>
    /// Replaces the wander loop that Orc.Idle starts, so this orc never moves.
    /// </summary>
    protected override IEnumerator IdleWalkCoroutine() {
        while (State == States.Idle) {
            yield return new WaitForSeconds(Model.Idle());
        }
    }
}
