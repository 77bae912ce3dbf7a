/*
 * Sets up a level-3 launcher from its inspector capacity and range, then runs the base Awake.
 */
using UnityEngine;

public class GrenadeLauncherM79 : Firearms
{
	public int Capacity = 1;
	public float Range = 200;

	private void Awake()
	{
		MagazineCapacity = Capacity;
		ActionRange = Range;
		Level = 3;
		Name = "GrenadeLauncherM79";
		
		base.Awake();
	}
}
