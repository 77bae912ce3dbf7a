/*
 * Flying enemies start on block spawn spots, hover toward random points above their Place, and on
 * death are tweened down and away from the player. SetBlock claims a spawn spot and takes the
 * Place nearest to it. Chase tweens position and rotation together and hands control to the shared
 * chase logic when the rotation tween ends. Die starts two tweens on YAnimated and Position, which
 * Update copies into the transform until the fall ends and the component disables itself.
 */
using System;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class Flying : People {
    /// <summary>
    /// HOTween finds this field and Position by name, so renaming either breaks the death tweens.
    /// </summary>
    [HideInInspector]
    public float YAnimated;

    public Vector2 Position;

    SpawnSpot _spot;

    public override Enemy SetBlock(BlockBase block)
    {
        if (!block.SpawnSpots.Any())
        {
            throw new ArgumentException(string.Format("Block {0} has not Spawn spots for flying monsters", block));
        }

        var unoccupiedSpots = block.SpawnSpots.Where(spot => !spot.Occupied);
        // Prefers a free spot; if every spot is taken, it logs a warning and shares a random
        // occupied one.
        if (unoccupiedSpots.Any())
        {
            _spot = unoccupiedSpots.GetRandomItem();
        }
        else
        {
            Debug.LogWarning(string.Format("Block {0} didnt have unoccupied spawn spot for flying monster", block));
            _spot = block.SpawnSpots.GetRandomItem();
        }

        _spot.Occupied = true;
        var closestPlace = block.GetClosestPlace(_spot.transform.localPosition);
        SetPlace(closestPlace);
        transform.position = _spot.transform.position;
        return base.SetBlock(block);
    }

    public override void Chase() {
        var rotation = Quaternion.LookRotation(Player.Projection - transform.position);

        // Random point over the Place footprint, 0.5 below its top, in Place space: Size (4, 3, 6)
        // gives x in [-2, 2], y 2.5 and z in [-3, 3].
        var destination = Place.transform.TransformPoint(new Vector3(
            Random.Range(-Place.Size.x / 2, Place.Size.x / 2), 
            Place.Size.y - .5f, 
            Random.Range(-Place.Size.z / 2, Place.Size.z / 2)));
        HOTween.To(transform, 1, new TweenParms().Prop("position", destination).Ease(EaseType.EaseOutCubic));

        HOTween.To(transform, 1, new TweenParms()
            .Prop("localRotation", rotation)
            .Ease(EaseType.EaseOutCubic)
            .OnComplete(()=>
            {
                // Does not hand over if the enemy was disabled or killed during the one-second
                // tween.
                if(Enabled && State!=States.Die)
                    base.Chase();
            }));
    }

    protected override void Update() {
        if (State == States.Die) {
            transform.position = new Vector3(Position.x, YAnimated, Position.y);
        }
        base.Update();
    }

    public override void  Die(Weapon weapon)
    {
        if (State == States.Die) {
            return;
        }

        base.Die(weapon);

        // Knock-back target is 10 units further along the player-to-enemy line. For example, an
        // enemy at (0, 5, 10) with the player at the origin gives about (0, 9.5, 18.9). That point
        // is then set to height 0.2 in block space, and only its x and z are used.
        var delta = transform.position - Player.transform.position;
        YAnimated = transform.position.y;
        Position = new Vector2(transform.position.x, transform.position.z);
        delta = delta.normalized*10;
        delta = transform.position + delta;

        delta = Block.transform.InverseTransformPoint(delta);
        delta = new Vector3(delta.x, 0.2f, delta.z);
        delta = Block.transform.TransformPoint(delta);

        HOTween.To(this, 1,
            new TweenParms().Prop("YAnimated", Place.transform.TransformPoint(0,0,0).y).Ease(EaseType.EaseInCubic));
        HOTween.To(this, 1,
            new TweenParms()
                .Prop("Position", new Vector2(delta.x, delta.z))
                .Ease(EaseType.EaseOutCubic)
                .OnComplete(()=> {
                    // Stops Update, so the body stays where the fall ended until Idle enables the
                    // component again.
                    enabled = false;
                }));
    }

    public override void Idle() {
        enabled = true;
        State = States.Idle;
        Velocity = Vector3.zero;
        StartCoroutine(IdleCoroutine());
    }

    protected override void PlayerOnDied() {
        transform.localRotation = Quaternion.identity;
    }
}
