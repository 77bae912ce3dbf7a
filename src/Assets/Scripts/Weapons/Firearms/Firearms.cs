/*
 * Fires a firearm along a camera ray from a screen point. It collects the enemy targets in front
 * of the first solid, or else takes the solid's hit point, and draws a tweened trail with an
 * optional bullet. Without a Bullet prefab every collected target is hit at once; with one, damage
 * comes from an area explosion when the trail tween completes. Magazine and reserve rounds are
 * tracked here and their sum is stored after each shot. Awake loads that stored sum and finds the
 * fire and shell particle systems that firing and reloading use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public abstract class Firearms : Weapon
{
	protected const int DefaultBulletSpeed = 200;
	public Bullet Bullet;
	public bool HasOwnCartridgesPS;

	private Collider[] _overlapSphere;
	private Animation _fireLightAnimation;

	public bool HasFire = true;
	public bool HasTrail = true;

	public ParticleSystem CartridgesParticleSystem
	{
		get;
		private set;
	}

	public ParticleSystem FireParticleSystem
	{
		get;
		private set;
	}

	protected virtual void Awake()
	{
		// The stored total (default 0) is split between magazine and reserve by AddRounds.
		AddRounds(OptionsStorage.GetRounds(Name, 0));
		Transform fire = transform.FindChildRecursively("Fire");
		if (fire != null)
		{
			FireParticleSystem = fire.GetComponent<ParticleSystem>();
			_fireLightAnimation = FireParticleSystem.GetComponentInChildren<Animation>();
		}

		Transform shells = transform.FindChildRecursively("Shells");
		if (shells != null)
		{
			CartridgesParticleSystem = shells.GetComponent<ParticleSystem>();
		}
	}

	private void TrailTweenComplete(TweenEvent e)
	{
		// The parameters come from the OnComplete call in the path overload of ShowBulletTrail:
		// index 0 is the final path point and index 1 the trail object; a zero end point means
		// nothing was hit, so no explosion.
		Vector3 endPoint = (Vector3)e.parms[0];
		if (endPoint != Vector3.zero && Bullet != null)
		{
			Explode(endPoint);
		}
		var trail = e.parms[1] as GameObject;
		if (trail != null)
		{
			Destroy(trail);
		}
	}

	private void Explode(Vector3 pointOfEntrance)
	{
		_overlapSphere = Physics.OverlapSphere(pointOfEntrance, Bullet.DamageRadius, Constants.EnemyTargetLayerMask);
		foreach (Collider collider in _overlapSphere)
		{
			if (Enemy.IsTargetTrigger(collider))
			{
				var enemy = Entity.GetEntity<Enemy>(collider);
				DoHit(enemy, this);

				// Enemies within half the damage radius are shattered, not just hit: with a radius
				// of 4, only those closer than 2 units make their blocks and neighbours solid and
				// are replaced by launched pieces.
				if (Vector3.Distance(pointOfEntrance, collider.transform.position) < Bullet.DamageRadius * 0.5f &&
					enemy.Pieces != null)
				{
					enemy.Block.SetPhysicalSolids(true);
					if (enemy.Block.Next != null)
					{
						enemy.Block.Next.SetPhysicalSolids(true);
					}
					if (enemy.Block.Prev != null)
					{
						enemy.Block.Prev.SetPhysicalSolids(true);
					}

					var pieces = FX.Build<Pieces>(enemy.Pieces);
					pieces.SetEnemy(enemy);
					enemy.Dispose();

					pieces.Go(DefaultBulletSpeed, pointOfEntrance, Bullet.DamageRadius);
				}
			}
		}
		ShowExplosion(pointOfEntrance);
	}

	protected virtual RaycastHit? GetSolids(Ray direction)
	{
		RaycastHit solidHit;
		if (Physics.Raycast(direction, out solidHit, ActionRange, Constants.SolidLayerMask))
		{
			return solidHit;
		}
		return null;
	}

	protected virtual IEnumerable<Enemy> GetTargets(Ray direction)
	{
		var hits = Physics.RaycastAll(direction, ActionRange, Constants.SolidEnemyTargetLayerMask);
		// RaycastAll does not order its hits; sorting by distance lets the loop stop at the first
		// solid, so enemies behind cover are never returned.
		Array.Sort(hits, (r1, r2) => r1.distance.CompareTo(r2.distance));
		foreach (var hit in hits)
		{
			if (Solid.IsSolid(hit.collider))
			{
				break;
			}
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				yield return Entity.GetEntity<Enemy>(hit.collider);
			}
		}
	}

	private void ShowBulletTrail(Vector3[] path, float trailTime)
	{
		var trail = (GameObject)Instantiate(CommonResources.Instance.BulletTrail, path[0], Quaternion.identity);
		HOTween.To(trail.transform, trailTime, new TweenParms().Prop("position", new PlugVector3Path(path, EaseType.Linear)).
			OnComplete(TrailTweenComplete, path[path.Length - 1], trail));

		if (Bullet != null)
		{
			ShowBullet(path, trailTime);
		}
	}

	/// <summary>
	/// This overload removes the trail with a timed Destroy instead of TrailTweenComplete, so it
	/// never causes an explosion.
	/// </summary>
	private void ShowBulletTrail(Vector3 from, Vector3 to, float trailTime = 0.5f)
	{
		var trail = (GameObject)Instantiate(CommonResources.Instance.BulletTrail, from, Quaternion.identity);
		HOTween.To(trail.transform, trailTime, new TweenParms().Prop("position", to).Ease(EaseType.Linear));
		Destroy(trail, trailTime);

		if (Bullet != null)
		{
			ShowBullet(new[] { from, to }, trailTime);
		}
	}

	private void ShowBullet(Vector3[] path, float time)
	{
		Bullet bullet = (Bullet)Instantiate(Bullet, path[0], Quaternion.identity);
		bullet.transform.LookAt(path[path.Length - 1]);
		HOTween.To(bullet.transform, time, new TweenParms().Prop("position", new PlugVector3Path(path, EaseType.Linear)));
		Destroy(bullet.gameObject, time);
	}

	private void ShowExplosion(Vector3 position)
	{
		var go = (GameObject)Instantiate(CommonResources.Instance.Explosion, position, Quaternion.identity);
		Destroy(go, 1f);
	}

	public override void UseWeapon(Vector2 position, float time = 0)
	{
		if (Magazine == 0)
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(position);

		// ToList runs the lazy iterator once, since the targets are read both here and in the hit
		// loop below.
		List<Enemy> targets = GetTargets(ray).ToList();
		// Vector3.zero doubles as the marker for no target and no solid hit.
		Vector3 hitPoint = Vector3.zero;
		Enemy firstTarget = targets.FirstOrDefault();
		if (firstTarget != null)
		{
			hitPoint = firstTarget.transform.position;
		}
		else
		{
			RaycastHit? solidHit = GetSolids(ray);
			if (solidHit != null)
			{
				GameObject solid = solidHit.Value.transform.gameObject;
				if (solid != null)
				{
					hitPoint = solidHit.Value.point;
				}
			}
		}

		// Travel time is distance over speed: a hit 100 units away at the default speed of 200
		// takes 0.5 seconds.
		float trailTime = Vector3.Distance(transform.position, hitPoint) / (Bullet == null ? DefaultBulletSpeed : Bullet.Speed);
		if (HasTrail)
		{
			if (hitPoint == Vector3.zero)
			{
				// A miss draws the trail to the ray's full action range over a fixed 2 seconds.
				ShowBulletTrail(transform.position, ray.GetPoint(ActionRange), 2f);
			}
			else if (Bullet != null)
			{
				// The middle point is the midpoint raised 3 units, so a bullet travels in an arc.
				var path = new[] {transform.position, (transform.position + hitPoint) * 0.5f + Vector3.up * 3f, hitPoint };
				ShowBulletTrail(path, trailTime);
			}
			else
			{
				ShowBulletTrail(new[] { transform.position, hitPoint }, trailTime);
			}
		}

		if (HasFire)
		{
			FireParticleSystem.Emit(1);
			_fireLightAnimation.Play();
		}

		// With a Bullet prefab, damage is dealt only by Explode when the trail tween completes.
		if (Bullet == null)
		{
			foreach (var target in targets)
			{
				DoHit(target, this);
			}
		}

		Magazine--;
		if (Magazine == 0)
		{
			if (Rounds == 0)
			{
				this.DelayedStart(OnOutOfRounds, 0.5f);
			}
			else
			{
				this.DelayedStart(OnEmptiedMagazine, 0.5f);
			}
		}

		OptionsStorage.SetRounds(Name, Magazine + Rounds);
		base.UseWeapon(position, time);
	}

	public void Reload()
	{
		if (Magazine == MagazineCapacity)
		{
			return;
		}

		// With capacity 30, magazine 10 and reserve 50, the reserve drops to 30 and the magazine
		// fills; with a reserve of 5, the magazine becomes 15 and the reserve 0.
		if (Rounds >= MagazineCapacity - Magazine)
		{
			Rounds -= MagazineCapacity - Magazine;
			Magazine = MagazineCapacity;
		}
		else if (Rounds > 0)
		{
			Magazine += Rounds;
			Rounds = 0;
		}

		if (!HasOwnCartridgesPS)
		{
			CartridgesParticleSystem.Emit(MagazineCapacity);
		}
	}

	public void AddRounds(int amount)
	{
		// New rounds fill the magazine first only when the reserve is empty: with magazine 25 of
		// 30 and an empty reserve, adding 12 gives magazine 30 and reserve 7.
		if (Rounds > 0)
		{
			Rounds += amount;
		}
		else
		{
			int newMagazine = Magazine + amount;
			if (newMagazine <= MagazineCapacity)
			{
				Magazine = newMagazine;
			}
			else
			{
				Rounds += amount - (MagazineCapacity - Magazine);
				Magazine = MagazineCapacity;
			}
		}
	}
}
