/*
 * Sets up a level-4 launcher whose magazine is a separate object built under the child transform
 * named Magazine. The magazine can be moved into a hand, dropped into the player's block, replaced
 * and seated again.
 */
using UnityEngine;

public class GrenadeLauncherRGP40 : Firearms
{
	public int Capacity = 6;
	public float Range = 200;

	private Transform _magazineHolder;

	public GrenadeLauncherRGP40Magazine MagazineGO
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		MagazineCapacity = Capacity;
		ActionRange = Range;
		Level = 4;
		Name = "GrenadeLauncherRGP40";
		
		// The holder must be found before the magazine is built, because BuildMagazine parents the
		// new object to it.
		_magazineHolder = transform.FindChildRecursively("Magazine");
		MagazineGO = GrenadeLauncherRGP40Magazine.BuildMagazine(_magazineHolder);

		base.Awake();
	}

	public void DetachMagazine(Transform hand)
	{
		MagazineGO.transform.parent = hand;
	}

	public void ThrowMagazine()
	{
		MagazineGO.transform.parent = Player.Instance.Block.transform;
	}

	/// <summary>
	/// This only swaps the reference, so AttachMagazine must follow to seat the new magazine under
	/// the holder.
	/// </summary>
	public void SetNewMagazine(GrenadeLauncherRGP40Magazine magazine)
	{
		MagazineGO = magazine ;
	}

	public void AttachMagazine()
	{
		MagazineGO.transform.parent = _magazineHolder;
		MagazineGO.transform.localPosition = Vector3.zero;
		MagazineGO.transform.localRotation = Quaternion.identity;
	}
}
