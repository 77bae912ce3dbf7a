/*
 * Sets the machete up as a level-0 cold weapon with no magazine and range 6.
 */
using UnityEngine;

public class Machete : Coldarms
{
	protected void Awake()
	{
		MagazineCapacity = 0;
		Level = 0;
		ActionRange = 6;
		Name = "Machete";
	}
}
