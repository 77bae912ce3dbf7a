/*
 * Moves a pooled blood effect to a hit ray's origin and faces it along the ray. It can also align
 * a child floor piece to a given transform, then plays the particles and schedules disposal.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/Blood")]
public class Blood : FX
{
    ParticleSystem _particle;
    Transform _floor;

    protected void Awake()
    {
        _particle = transform.GetComponentInChildren<ParticleSystem>();
        _floor = transform.FindChild("Floor");
    }

    public void Splash(Ray location, Transform place = null)
    {
        transform.position = location.origin;
        transform.rotation = Quaternion.LookRotation(location.direction);
        // Both the Floor child and a place transform must exist; otherwise the floor keeps its
        // pose.
        if (_floor && place) {
            _floor.position = place.position;
            _floor.rotation = place.rotation;
        }
        _particle.Play();
        // Waits one particle start lifetime so the splash can finish before Dispose runs.
        this.DelayedStart(Dispose, _particle.startLifetime);
    }
}
