/*
 * Sets up a level-2 shotgun with a default capacity of 2. Each shot keeps only the first two
 * targets the base class yields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shotgun : Firearms
{
	public int Capacity = 2;
	public float Range = 200;

	private void Awake()
	{
		MagazineCapacity = Capacity;
		ActionRange = Range;
		Level = 2;
		Name = "Shotgun";

		base.Awake();
	}

	protected override IEnumerable<Enemy> GetTargets(Ray direction)
	{
		return base.GetTargets(direction).Take(2);
	}
}
