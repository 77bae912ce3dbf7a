/*
 * Animation driver for werewolves. Besides the attack clip and its hit delay, the random pick in
 * Awake chooses a two-leg or a four-leg mode, which fixes which run and die clips play.
 */
using UnityEngine;

public class WerewolfModelController : EnemyModelController
{
    static string[] _attackAnimations;

    static string[] _dieAnimations;

    static string[] _idleAnimations;

    static string[] _runAnimations;

    bool _isInitOnce;

    /// <summary>
    /// Die picks only from these fixed names for the current mode, not from the scanned die list.
    /// </summary>
    static readonly string[] _fourLegsDie = new[] { "Die2", "Die3"};

    static readonly string[] _twoLegsDie = new[] { "Die1", "Die4"};

    bool _isFourLegMode;

    void Awake()
    {
        if (!_isInitOnce) {
            InitOnce();
        }

        // Case 2 is the four-leg attack with a 15-frame delay; the others use 8 frames, and 8
        // frames at 30 fps is about 0.27 s.
        switch (NGUITools.RandomRange(0, 2)) {
            case 0:
                AttackName = _attackAnimations[0];
                AttackTime = 8 / animation[AttackName].clip.frameRate;
                _isFourLegMode = false;
                break;
            case 1:
                AttackName = _attackAnimations[1];
                AttackTime = 8 / animation[AttackName].clip.frameRate;
                _isFourLegMode = false;
                break;
            case 2:
                AttackName = _attackAnimations[2];
                AttackTime = 15 / animation[AttackName].clip.frameRate;
                _isFourLegMode = true;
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
        animation.CrossFade(AttackName);
        // Writes the clip name to the Unity console on every attack.
        print(AttackName);
    }

    public void Die() {
        if (_isFourLegMode) {
            animation.CrossFade(_fourLegsDie.GetRandomItem());
        } else {
            animation.CrossFade(_twoLegsDie.GetRandomItem());
        }
    }

    void InitOnce() {
        _attackAnimations = GetAnimations("Attack");
        _runAnimations = GetAnimations("Run");
        _dieAnimations = GetAnimations("Die");
        _idleAnimations = GetAnimations("Idle");
        
        _isInitOnce = true;
    }

    public override float Idle() {
        string idleAnimation = _idleAnimations.GetRandomItem();
        animation.CrossFade(idleAnimation);
        return animation[idleAnimation].length;
    }

    public override float Walk() {
        animation.Stop();
        animation.Play("Walk");
        return animation["Walk"].length;
    }

    public void Run() {
        // Both names get layer 1 in Awake only because they start with Run.
        animation.CrossFade(_isFourLegMode ? "Run1" : "Run2");
    }
}
