/*
 * Sets up a level-1 handgun with a default capacity of 8. Each shot keeps only the first target
 * the base class yields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Handgun : Firearms
{
	public int Capacity = 8;
	public float Range = 200;

	protected override void Awake()
	{
		MagazineCapacity = Capacity;
		ActionRange = Range;
		Level = 1;
		Name = "Handgun";

		base.Awake();
	}

	protected override IEnumerable<Enemy> GetTargets(Ray direction)
	{
		return base.GetTargets(direction).Take(1);
	}
}
