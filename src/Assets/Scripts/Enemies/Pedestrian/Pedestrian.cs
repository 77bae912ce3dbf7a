/*
 * Ground enemies that skip slippery and free-fall places. They spawn at a random spot on a random
 * Place of their block, and while idle they alternate short straight walks with idle clips.
 */
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pedestrian : People {
    static readonly System.Collections.Generic.IEnumerable<Place.Type> PedestriansIgnoredPlaces = new[] { Place.Type.Slippery, Place.Type.FreeFall };

    protected override void Awake(System.Collections.Generic.IEnumerable<Place.Type> ignoredPlaces = null)
    {
        if(ignoredPlaces == null)
            base.Awake(PedestriansIgnoredPlaces);
        else
            base.Awake(ignoredPlaces);        
    }

    public override Enemy SetBlock(BlockBase block) {
        var tPlace = block.Places.GetRandomItem();
        // Offset inside the central 70% of the width: a width of 10 gives x in [-3.5, 3.5]. The z
        // offset runs from 0 to 70% of the depth.
        var tPosition = (Random.Range(0, tPlace.Size.x) - tPlace.Size.x / 2f) * 0.7f;
        SetPlace(tPlace, new Vector3(tPosition, 0, Random.Range(0, tPlace.Size.z) * 0.7f));
        return base.SetBlock(block);
    }

    protected virtual IEnumerator IdleWalkCoroutine() {
        while (State == States.Idle) {
            float tWalkTime;
            Vector3 tDestination;
            do
            {
                var tDirection = Random.onUnitSphere;
                tWalkTime = Random.Range(1f, 2f);

                Velocity = new Vector3(tDirection.x, 0, tDirection.z).normalized * MaxWalkSpeed;

                tDestination = transform.localPosition + Velocity * tWalkTime;
            } while (tDestination.x < -Place.Size.x / 2f || tDestination.x > Place.Size.x / 2f);

            transform.LookAt(Place.transform.TransformPoint(tDestination));
            _model.Walk();
            yield return new WaitForSeconds(tWalkTime);
            // Chase or attack may have begun during the walk; leaving here lets them keep control
            // of Velocity.
            if (State != States.Idle) {
                yield break;
            }

            Velocity = Vector3.zero;
            yield return new WaitForSeconds(_model.Idle());
        }
    }
}
