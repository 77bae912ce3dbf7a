/*
 * Debris builds a pooled debris effect from a shared prefab at a given position. Dust forwards
 * emit, play and stop calls to its own particle system.
 */
using UnityEngine;

public class Debris : FX
{
    public static Debris BuildDebris(Vector3 position)
    {
        var debris = Build(CommonResources.Instance.Debris);
        debris.transform.position = position;
        return debris;
    }

    public void Play()
    {
        particleSystem.Play();
    }
}

public class Dust : MonoBehaviour
{
    public void Emit(int count)
    {
        particleSystem.Emit(count);
    }

    public void Play()
    {
        particleSystem.Play();
    }

    public void Stop()
    {
        particleSystem.Stop();
    }
}
