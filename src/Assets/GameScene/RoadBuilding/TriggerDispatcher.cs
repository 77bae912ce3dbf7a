/*
 * Re-raises Unity's OnTriggerEnter on its own collider as a C# event, so another object such as
 * Threshold can react to a child trigger.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("Scripts/RoadBuilding/TriggerDispatcher")]
public class TriggerDispatcher : MonoBehaviour
{
    public event Action<Collider> TriggerEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (TriggerEnter != null)
        {
            TriggerEnter(other);
        }
    }
}
