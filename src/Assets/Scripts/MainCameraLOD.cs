/*
 * At Awake, limits how far this camera draws four named layers (50 or 75 units); layers left at
 * zero use the far clip plane.
 */
using UnityEngine;

[RequireComponent( typeof(Camera) )]
public class MainCameraLOD : MonoBehaviour {
	void Awake() {
		float[] distances = new float[32];
		distances[ LayerMask.NameToLayer("Pickups") ] = 75;
		distances[ LayerMask.NameToLayer("DaylightDecor") ] = distances[ LayerMask.NameToLayer("CavelightDecor") ] = 50;
		distances[ LayerMask.NameToLayer("DynamicLight") ] = 75;

		this.camera.layerCullDistances = distances;
	}
}
