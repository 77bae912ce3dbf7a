/*
 * Zombie animation driver. It scans clips by prefix, picks an attack clip and its hit delay, and
 * plays everything at half speed on these layers: idle 1, run 2, attack 3, hit and die 4. Zombie
 * reads the chosen attack name to decide which hand gets a weapon.
 */
using UnityEngine;

public class ZombieModelController : EnemyModelController
{
    public string LeftHandAttackName {
        // Index 1 of the scanned attack list counts as the left-hand attack and index 0 as the
        // right; the order follows the Animation component's enumeration.
        get { return AttackAnimations[1]; }
    }

    public string RightHandAttackName
    {
        get { return AttackAnimations[0]; }
    }

    static string[] AttackAnimations;

    static string[] IdleAnimations;

    static string[] DieAnimations;

    static string[] RunAnimations;

    static string[] HitAnimations;

    bool _isInitOnce;

    void InitOnce() {
        AttackAnimations = GetAnimations("Attack");

        RunAnimations = GetAnimations("Run");

        DieAnimations = GetAnimations("Die");
        IdleAnimations = GetAnimations("Idle");
        HitAnimations = GetAnimations("Hit");

        _isInitOnce = true;
    }

    void Awake()
    {
        if (!_isInitOnce) {
            InitOnce();
        }

        switch (NGUITools.RandomRange(0, 2)) {
            case 0:
                AttackName = AttackAnimations[0];
                // 7 frames at 30 fps is about 0.23 s; this value is not scaled by the half speed
                // set below.
                AttackTime = 7/animation[AttackName].clip.frameRate;
                break;
            case 1:
                AttackName = AttackAnimations[1];
                AttackTime = 7 / animation[AttackName].clip.frameRate;
                break;
            case 2:
                AttackName = AttackAnimations[2];
                AttackTime = 5 / animation[AttackName].clip.frameRate;
                break;
        }

        animation["Walk"].speed = .5f;

        foreach (var idleAnimation in IdleAnimations)
        {
            animation[idleAnimation].layer = 1;
            animation[idleAnimation].speed = .5f;
        }

        foreach (var runAnimation in RunAnimations)
        {
            animation[runAnimation].layer = 2;
            animation[runAnimation].speed = .5f;
        }

        foreach (var attackAnimation in AttackAnimations)
        {
            animation[attackAnimation].layer = 3;
            animation[attackAnimation].speed = .5f;
        }

        foreach (var hitAnimation in HitAnimations)
        {
            animation[hitAnimation].layer = 4;
            animation[hitAnimation].speed = .5f;
        }

        foreach (var dieAnimation in DieAnimations)
        {
            // Hit and die share layer 4, so the one started last by CrossFade takes over.
            animation[dieAnimation].layer = 4;
            animation[dieAnimation].speed = .5f;
        }
    }

    public override float Idle() {
        var idleAnimation = IdleAnimations.GetRandomItem();
        animation.Play(idleAnimation);
        // length is the clip's own duration and ignores speed, so a 2 s idle reports 2 s even
        // though it plays for 4.
        return animation[idleAnimation].length;
    }

    public override float Walk() {
        animation.Stop();
        animation.Play("Walk");
        return animation["Walk"].length;
    }

    public void Run() {
        animation.CrossFade(RunAnimations.GetRandomItem());
    }

    public void Attack() {
        animation.CrossFade(AttackName);
    }

    public string GetAttackName()
    {
        return AttackName;
    }

    public void Hit() {
        animation.CrossFade(HitAnimations.GetRandomItem());
    }

    public void Die() {
        animation.CrossFade(DieAnimations.GetRandomItem());
    }
}
