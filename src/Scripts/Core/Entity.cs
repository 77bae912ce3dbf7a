/*
 * Binds a poolable entity to a place in an enabled block and returns it to a subclass-supplied
 * cache on disposal. SetPlace stores the block and place and reparents the transform under the
 * place; Dispose disposes nested entities, clears those links, detaches, then hands itself to
 * Cache, which IsDisposed also queries.
 */
using UnityEngine;

public abstract class Entity : Cacheable
{
    public virtual BlockBase Block { get; private set; }
    public Place Place { get; private set; }

    protected abstract InstancesCache Cache { get; }
    
    public virtual void SetPlace(Place place)
    {
        if (place == null) {
            throw new System.ArgumentNullException("place");
        }

        // A disabled block counts as cached here, so attaching to it throws.
        if (!place.Block.Enabled) {
            throw new System.InvalidOperationException(
                "Trying set entity to cached block! Block: " + place.Block + ", Entity: " + this);
        }

        Block = place.Block;
        Place = place;
        transform.parent = place.transform;
    }

    public virtual void SetPlace(Place place, Vector3 position)
    {
        SetPlace(place);
        transform.localPosition = position;
    }

    public virtual void Dispose()
    {
        // Inactive children are included, and the result contains this entity itself, hence the
        // skip.
        var components = GetComponentsInChildren<Entity>(true);
        foreach (var entity in components) {
            if (entity == this) {
                continue;
            }
            
            if (!entity.IsDisposed()) {
                entity.Dispose();
            }
        }

        Place = null;
        Block = null;
        transform.parent = null;

        if (Cache != null) {
            Cache.Put(this);

            if (Enabled) {
                Debug.LogError("Cached entity still enabled!");
            }
        }
    }

    public static T GetEntity<T>(Collider entityCollider) where T : Entity
    {
        return NGUITools.FindInParents<T>(entityCollider.gameObject);
    }

    public bool IsDisposed()
    {
        return Cache.IsCached(this);
    }
}
