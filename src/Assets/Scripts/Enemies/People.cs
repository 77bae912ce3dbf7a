/*
 * Shared behaviour for enemies that see, chase and strike the player. Idle polls sight every 0.5 s
 * and switches to Chase, whose coroutine re-aims every 0.3 s. Attack waits the model's AttackTime
 * before checking range and reporting the hit. Meanwhile the attack coroutine turns the enemy
 * toward the player within limits until _lockRotation freezes turning.
 */
using System.Collections;
using UnityEngine;

public abstract class People : Enemy {
    public Blood Blood;
    protected EnemyModelController _model;
    /// <summary>
    /// Set when the blow lands or when the player's bearing falls outside the clamp arc; cleared
    /// only in OnDisable.
    /// </summary>
    bool _lockRotation;

    protected People()
    {}

    protected override void Awake(System.Collections.Generic.IEnumerable<Place.Type> ignoredPlaces = null)
    {
        base.Awake(ignoredPlaces);
        // Found on this object or a child; subclasses cast it to their own controller type.
        _model = transform.GetComponentInChildren<EnemyModelController>();
    }

    protected override void Start()
    {
        TargetTrigger.transform.localScale = TargetTriggerScale;
        base.Start();
    }

    public override void Die(Weapon weapon)
    {
        if (State == States.Die) {
            return;
        }

        SplashBlood();

        TargetTrigger.gameObject.active = false;

        DoDied();
        base.Die(weapon);
    }

    protected void SplashBlood() {
        // Blood starts at the target trigger, is aimed along the line from the player through the
        // enemy, and is attached to the Place.
        Vector3 delta = transform.position - Player.transform.position;

        var blood = FX.Build(Blood);
        blood.Splash(new Ray(TargetTrigger.transform.position, delta), Place.transform);
    }

    protected virtual bool CheckPlayerVisibility() {
        float distance = Vector3.Distance(transform.position, Player.transform.position);
        if (distance < SightRange) {
            // The eye point is 2 units up the enemy's up axis, aimed at a point 1 unit up the
            // player's. The cast length is the base-to-base distance, so SightRange 30 and
            // distance 20 casts 20 units. Any solid hit means the player is unseen.
            var sightRay = new Ray(transform.position + 2 * transform.up,
                               Player.transform.position + Player.transform.up - (transform.position + 2 * transform.up));
            return !Physics.Raycast(sightRay, distance, Constants.SolidLayerMask);
        }
        return false;
    }

    protected override void OnDrawGizmosSelected() {
        if (Player != null) {
            float distance = Vector3.Distance(transform.position, Player.transform.position);
            if (State == States.Idle && distance < SightRange) {
                Gizmos.color = Color.red;
                var sightRay = new Ray(transform.position + 2 * transform.up,
                                   Player.transform.position + Player.transform.up - (transform.position + 2 * transform.up));
                Gizmos.DrawLine(sightRay.origin, sightRay.GetPoint(distance));
            }
        }
        base.OnDrawGizmosSelected();
    }

    public override void Idle() {
        base.Idle();
    }

    protected override IEnumerator IdleCoroutine() {
        while (State == States.Idle) {
            if (Player != null && !Player.IsDied && Player.Block != null && CheckPlayerVisibility()) {
                Chase();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public override void Chase() {
        base.Chase();

        Velocity = transform.forward * MaxRunSpeed;

        // Sizes the attack trigger to how far the player runs while the attack winds up: run speed
        // 10 and AttackTime 0.5 give 5.
        AttackRangeTrigger.transform.localScale =
            Vector3.one*Player.NominalRunSpeed*_model.GetAttackAnimationLenght();
    }

    protected override IEnumerator ChaseCoroutine() {
        while (State == States.Chase) {
            var distance = Vector3.Distance(transform.position, Player.TargetPosition);
		    // Lerp clamps its factor, so the target is unit size at the player and full
		    // TargetTriggerScale at SightRange or beyond; at distance 15 of 30 it is halfway.
		    TargetTrigger.transform.localScale = Vector3.Lerp(Vector3.one, TargetTriggerScale, distance/SightRange);
            
            transform.LookAt(Player.transform, Vector3.up);
            // Turns the current velocity onto the new facing in Place space while keeping its
            // speed.
            Velocity = Quaternion.FromToRotation(Velocity, Place.transform.InverseTransformDirection(transform.forward))*Velocity;
            yield return new WaitForSeconds(0.3f);
        }
    }

    public override void Attack() {
        base.Attack();
        // The enemy must still be attacking, and within 5 units, when this delay ends.
        this.DelayedStart(ModelOnAttackMoment, _model.GetAttackAnimationLenght());
    }

    void ModelOnAttackMoment() {
        if (State == States.Attack && Vector3.Distance(transform.position, Player.TargetPosition)<5) {
            DoAttacked();
            _lockRotation = true;
            Velocity = Vector3.zero;
        }
    }

    protected override IEnumerator AttackCoroutine() {
        
        while (State == States.Attack) {
            var toPlayer = Quaternion.LookRotation(Place.transform.InverseTransformDirection(Player.TargetPosition-transform.position));
            var toPlayerEuler = toPlayer.eulerAngles;
            if(!_lockRotation) {
                // A yaw near 0 in Place space lies outside the allowed 90 to 270 arc. For example,
                // 45 is clamped to 90 and the lock is set, so turning stops after this frame.
                if (toPlayerEuler.y <= 90 || toPlayerEuler.y >= 270) {
                    _lockRotation = true;
                }
                // Only Flying enemies keep pitch toward the player; ground enemies stay level.
                var face = Quaternion.Euler(this is Flying ? toPlayerEuler.x : 0, Mathf.Clamp(toPlayerEuler.y, 90, 270), 0);
                transform.localRotation = face;
                Velocity = Quaternion.FromToRotation(Velocity, Place.transform.InverseTransformDirection(transform.forward))*Velocity;
            }

            if (Vector3.Distance(transform.position, Player.TargetPosition) < 2) {
                if (Velocity.sqrMagnitude > 0.1f) {
                    Velocity = Vector3.zero;
                }
            }
            
            yield return null;
        }
    }

    protected override void OnDisable()
    {
        // Cleared so a re-enabled enemy can turn again in its next attack.
        _lockRotation = false;
        base.OnDisable();
    }
}
