/*
 * Zombie enemy that may spawn with a helmet and with a weapon in the hand its chosen attack uses.
 * It survives its first Handgun hit by playing a hit reaction instead of dying.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Zombie : Pedestrian {
    public Transform HelmetHost;

    public Transform LeftWeaponHost;

    public Transform RightWeaponHost;

    bool _isWounded;

    protected virtual void Awake()
    {
        MaxRunSpeed = 2f;
        MaxWalkSpeed = 1f;
        SightRange = 30f;
        base.Awake();
    }

    protected override void Start() {
        if (Random.value < 0.5f) {
            var helmet = (GameObject) Instantiate(CommonResources.Instance.Helmet);
            // Parented with zeroed local offsets so the prop sits exactly on the host transform.
            helmet.transform.parent = HelmetHost.transform;
            helmet.transform.localPosition = Vector3.zero;
            helmet.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        // A weapon appears only for that hand's attack clip, 80% of the time; any other attack
        // clip gets none.
        if (Model.GetAttackName() == Model.LeftHandAttackName && Random.value < 0.8f) {
            var leftWeapon =
                (GameObject) Instantiate(CommonResources.Instance.AllEnemyWeapons.GetRandomItem());
            leftWeapon.transform.parent = LeftWeaponHost.transform;
            leftWeapon.transform.localPosition = Vector3.zero;
            leftWeapon.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        if (Model.GetAttackName() == Model.RightHandAttackName && Random.value < 0.8f) {
            var rightWeapon =
                (GameObject) Instantiate(CommonResources.Instance.AllEnemyWeapons.GetRandomItem());
            rightWeapon.transform.parent = RightWeaponHost.transform;
            rightWeapon.transform.localPosition = Vector3.zero;
            rightWeapon.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        base.Start();
    }

    ZombieModelController Model {
        get { return (ZombieModelController) _model; }
    }

    public override void Idle() {
        _isWounded = false;
        base.Idle();
        StartCoroutine(IdleWalkCoroutine());
    }

    public override void Chase() {
        Model.Run();
        base.Chase();
    }

    public override void Attack() {
        Model.Attack();
        base.Attack();
    }

    public override void Die(Weapon weapon)
    {
        // A first Handgun hit only wounds, so two Handgun shots kill, and any other weapon kills
        // at once. Idle clears the wound.
        if (!_isWounded && weapon is Handgun) {
            Model.Hit();
            _isWounded = true;
            SplashBlood();
        }
        else {
        Model.Die();
        base.Die(weapon);
    }
}
}
