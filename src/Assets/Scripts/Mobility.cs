/*
 * Base for entities that move inside a Place. MoveUpdate advances the local position by Velocity
 * each frame and clamps it to the place's bounds, pinning y to 0 unless the entity is Flying. The
 * class listens to static BlockBase events and adopts a newly announced Place for this instance,
 * except when that place is one of the last two adopted, a branch of a block whose branch was
 * already taken, or an ignored kind. Trigger contacts with any Entity found in the other
 * collider's parents are forwarded through the static Contact event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Mobility : Entity
{
	/// <summary>
	/// Initialised with an empty delegate so raising it needs no null check when nothing is
	/// subscribed.
	/// </summary>
	public static event Action<Mobility, Entity> Contact = delegate { };

	public Vector3 Velocity { get; protected set; }
	protected Place.Type[] IgnoredPlaces { get; private set; }

	private Place _lastBranch;
	/// <summary>
	/// Holds at most the two most recent adopted places; a place announced again while still in
	/// here is ignored.
	/// </summary>
	private readonly Queue<Place> _lastPlaces = new Queue<Place>(2);
	protected Queue<Place> DebugLastPlaces { get { return this._lastPlaces; } }

	protected void MoveUpdate()
	{
		if ( this.Velocity == Vector3.zero ) return;

		Vector3 position = this.Velocity * Time.deltaTime + this.transform.localPosition;
		// Example: Place.Size.x = 10 clamps x to [-5, 5]; a Flying entity in a place with Size.y =
		// 6 keeps y within [1.5, 5.5].
		position.Set(Mathf.Clamp(position.x, -(this.Place.Size.x / 2), this.Place.Size.x / 2), 
			this is Flying ? Mathf.Clamp(position.y, 1.5f, this.Place.Size.y - 0.5f) : 0f,
			position.z);
		
		this.transform.localPosition = position;
	}
	
	protected virtual void Awake(IEnumerable<Place.Type> ignoredPlaces = null)
	{
		// Null means no place kind is ignored.
		this.IgnoredPlaces = ignoredPlaces != null ? ignoredPlaces.ToArray() : null;
		BlockBase.Enter += BlockOnEnter;
		BlockBase.PlaceChanged += this.BlockBaseOnPlaceChanged;
	}

	protected virtual void OnDestroy()
	{
		BlockBase.Enter -= BlockOnEnter;
		BlockBase.PlaceChanged -= this.BlockBaseOnPlaceChanged;
	}

	private void BlockBaseOnPlaceChanged(BlockBase block, Place place, Mobility mobility)
	{
		if ( mobility != this ) return;
		if ( this._lastPlaces.Contains(place) ) return;

		// After one branch of a block is taken, other branch places of that same block are ignored
		// until BlockOnEnter clears _lastBranch.
		if ( place.Branch && this._lastBranch != null && this._lastBranch.Block == place.Block ) return;
		if ( this.IgnoredPlaces != null && this.IgnoredPlaces.Contains( place.Kind ) ) return;

		Place oldPlace = this.Place;
		this.SetPlace( place );
		this.PlaceChanged( block, place, oldPlace );
		
		if ( this._lastPlaces.Count == 2 ) this._lastPlaces.Dequeue();
		this._lastPlaces.Enqueue( place );
		
		if ( place.Branch ) this._lastBranch = place;
	}

	protected virtual void PlaceChanged(BlockBase block, Place place, Place prevPlace) {}
	
	protected virtual void OnDrawGizmosSelected()
	{
		if ( this.Place != null )
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine( this.transform.position, this.Place.transform.TransformPoint( this.transform.localPosition + this.Velocity ) );
		}
	}
	
	protected virtual void BlockOnEnter(BlockBase block, Mobility mobility)
	{
		if ( mobility != this ) return;

		this._lastBranch = null;
	}

	private void OnTriggerEnter( Collider other )
	{
		Entity contact = NGUITools.FindInParents<Entity>( other.gameObject );
		
		if ( contact != null )
		{
			this.DoContact( contact );
		}
	}

	private void DoContact( Entity other )
	{
		Contact( this, other );
	}

	public override void Dispose()
	{
		this.Velocity = Vector3.zero;
		base.Dispose();
	}
}
