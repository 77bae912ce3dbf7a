/*
 * Drives a bat's legacy Animation. It finds clips by name prefix, picks one attack clip at random
 * together with its hit delay, and stacks fly, attack and die clips on rising layers so that later
 * actions override earlier ones.
 */
using UnityEngine;

public class BatModelController : EnemyModelController
{
    private const string FlyName = "Fly";

    static string[] _attackAnimations;

    static string[] _idleAnimations;

    static string[] _dieAnimations;

    static string[] _flyAnimations;

    bool _isInitOnce;

    /// <summary>
    /// The arrays are static, and _isInitOnce belongs to each instance, so each new bat rescans and
    /// overwrites the lists shared by all bats.
    /// </summary>
    void InitOnce() {
        _attackAnimations = GetAnimations("Attack");
        _flyAnimations = GetAnimations(FlyName);
        _dieAnimations = GetAnimations("Die");

        _isInitOnce = true;
    }

    void Awake()
    {

        if (!_isInitOnce) {
            InitOnce();
        }


        // Each case indexes the attack list directly, so that index must exist among clips
        // starting with Attack. AttackTime is a frame count over the clip's frame rate: 5 frames
        // at 30 fps is about 0.17 s.
        switch (NGUITools.RandomRange(0, 3)) {
            case 0:
                AttackName = _attackAnimations[0];
                AttackTime = 5 / animation[AttackName].clip.frameRate;
                break;
            case 1:
                AttackName = _attackAnimations[1];
                AttackTime = 11 / animation[AttackName].clip.frameRate;
                break;
            case 2:
                AttackName = _attackAnimations[2];
                AttackTime = 8 / animation[AttackName].clip.frameRate;
                break;
            case 3:
                AttackName = _attackAnimations[3];
                AttackTime = 4 / animation[AttackName].clip.frameRate;
                break;
        }
        
        foreach (var runAnimation in _flyAnimations)
        {
            animation[runAnimation].layer = 1;
        }
        animation["Idle2Fly"].layer = 1;

        foreach (var attackAnimation in _attackAnimations)
        {
            animation[attackAnimation].layer = 2;
        }

        foreach (var dieAnimation in _dieAnimations)
        {
            animation[dieAnimation].layer = 3;
        }

    }

    public override float Idle() {
        // Stops every layer so that a higher-layer fly, attack or die clip does not mask the idle
        // clip.
        animation.Stop();
        animation.Play("Idle");
        return animation["Idle"].length;
    }

    public void Fly() {
        // Idle2Fly plays first, and a random fly clip is queued to start after it.
        animation.Play("Idle2Fly");
        animation.PlayQueued(_flyAnimations.GetRandomItem());
        
    }

    public void Attack() {
        animation.CrossFade(AttackName);
    }

    public void Die() {
        animation.Stop();
        animation.CrossFade(_dieAnimations.GetRandomItem());
    }

    public override float Walk() {
        // Returns zero without playing anything.
        return 0;
    }
}
