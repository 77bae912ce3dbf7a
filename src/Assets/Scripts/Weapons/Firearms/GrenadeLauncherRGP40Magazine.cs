/*
 * Builds the launcher magazine from the shared prefab and seats it at the parent's origin with no
 * rotation.
 */
using UnityEngine;

public class GrenadeLauncherRGP40Magazine : FX
{
	public static GrenadeLauncherRGP40Magazine BuildMagazine(Transform parent)
	{
		var magazine = Build<GrenadeLauncherRGP40Magazine>(CommonResources.Instance.GrenadeLauncherRGP40Magazine);
		magazine.transform.parent = parent;
		magazine.transform.localPosition = Vector3.zero;
		magazine.transform.localRotation = Quaternion.identity;

		return magazine;
	}
}
