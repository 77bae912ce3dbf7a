/*
 * Marks a box-collider region of a block with a surface kind and flags. It forwards Unity trigger
 * callbacks to TriggerEnter and TriggerExit subscribers, and offers geometry helpers in its own
 * space and its block's space.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/RoadBuilding/Place")]
public class Place : MonoBehaviour
{
    public enum Type
    {
        Runnable, Slippery, Swimmable, FreeFall
    }

    public Type Kind;
    public bool Start;
    public bool Finish;
    public bool Branch;
    public bool Smooth;
    public event Action<Place, Collider> TriggerEnter;
    public event Action<Place, Collider> TriggerExit;

    private BlockBase _block;

    public BlockBase Block
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed block as missing; the parent
            // search runs again until a BlockBase is found, and the result is then cached.
            if (!_block)
            {
                _block = NGUITools.FindInParents<BlockBase>(gameObject);
            }
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if(Debug.isDebugBuild && !_block)
            {
                throw new InvalidOperationException("Place dont belongs to BlockBase!");
            }
            return _block;
        }
    }

    private static int _id;
    private int Id;
    private void Awake()
    {
        // A static counter gives each instance a sequential Id on Awake, which ToString prints.
        Id = _id++;
    }

    public float GroundOffset;

    /// <summary>
    /// Drops the point onto the place's local y = 0 plane: local (1, 2.5, 3) becomes (1, 0, 3) and
    /// is converted back to world space.
    /// </summary>
    public Vector3 GetProjection(Vector3 position)
    {
        var localPos = transform.InverseTransformPoint(position);
        localPos.Set(localPos.x, 0, localPos.z);
        var worldPos = transform.TransformPoint(localPos);
        return worldPos;
    }

    public Vector3 Size
    {
        get
        {
            // The cast holds because RequireComponent guarantees a BoxCollider; the size is in the
            // collider's local units.
            return ((BoxCollider)collider).size;
        }
    }

    public Vector3 Center
    {
        get
        {
            // Returns the collider's world bounds centre in the owning block's local space.
            return Block.transform.InverseTransformPoint(collider.bounds.center);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter events are dropped while the object is inactive, but exit events are not.
        if (!gameObject.active) return;
        DoTriggerEnter(other);
    }

    private void DoTriggerEnter(Collider other)
    {
        if (TriggerEnter != null)
        {
            TriggerEnter(this, other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        DoTriggerExit(other);
    }

    private void DoTriggerExit(Collider other)
    {
        if (TriggerExit != null)
        {
            TriggerExit(this, other);
        }
    }

    public override string ToString()
    {
        return string.Format("Place: id={0}, type={1}", Id, Kind);
    }
}
