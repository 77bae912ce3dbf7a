/*
 * Animation driver for orcs. It scans clips by prefix, picks one attack clip to set the hit
 * timing, and puts run, attack and die clips on layers 1 to 3, so die overrides attack and attack
 * overrides run.
 */
using UnityEngine;

public class OrcModelConroller : EnemyModelController {
    static string[] _attackAnimations;

    static string[] _dieAnimations;

    static string[] _idleAnimations;

    static string[] _runAnimations;

    static string[] _walkAnimations;

    bool _isInitOnce;

    void Awake()
    {
        if (!_isInitOnce) {
            InitOnce();
        }

        // The chosen case sets AttackTime as frames over frame rate: 18 frames at 30 fps is 0.6 s.
        // Attack itself picks a random attack clip on each call.
        switch (NGUITools.RandomRange(0, 2)) {
            case 0:
                AttackName = _attackAnimations[0];
                AttackTime = 18 / animation[AttackName].clip.frameRate;
                break;
            case 1:
                AttackName = _attackAnimations[1];
                AttackTime = 14 / animation[AttackName].clip.frameRate;
                break;
            case 2:
                AttackName = _attackAnimations[2];
                AttackTime = 11 / animation[AttackName].clip.frameRate;
                break;
        }

        foreach (var runAnimation in _runAnimations)
        {
            animation[runAnimation].layer = 1;
        }

        foreach (var attackAnimation in _attackAnimations)
        {
            animation[attackAnimation].layer = 2;
        }

        foreach (var dieAnimation in _dieAnimations)
        {
            animation[dieAnimation].layer = 3;
        }

    }

    public void Attack() {
        animation.CrossFade(_attackAnimations.GetRandomItem());
    }

    public void Die() {
        animation.CrossFade(_dieAnimations.GetRandomItem());
    }

    void InitOnce() {
        _attackAnimations = GetAnimations("Attack");
        _runAnimations = GetAnimations("Run");
        _dieAnimations = GetAnimations("Die");
        _idleAnimations = GetAnimations("Idle");
        
        _isInitOnce = true;
    }

    public override float Idle() {
        // Returns the clip length, which Pedestrian waits out before walking again.
        string idleAnimation = _idleAnimations.GetRandomItem();
        animation.CrossFade(idleAnimation);
        return animation[idleAnimation].length;
    }

    public override float Walk() {
        // Stops the other layers first, so a running or attacking clip does not hide Walk1 on the
        // default layer.
        animation.Stop();
        animation.Play("Walk1");
        return animation["Walk1"].length;
    }

    public void Run() {
        animation.CrossFade(_runAnimations.GetRandomItem());
    }
}
