using UnityEngine;

[RequireComponent( typeof(Camera) )]
public class MainCameraLOD : MonoBehaviour {
	void Awake() {
		float[] distances = new float[32];
		distances[ (int)LayerMask.NameToLayer("Pickups") ] = 75;
		distances[ (int)LayerMask.NameToLayer("DaylightDecor") ] = distances[ (int)LayerMask.NameToLayer("CavelightDecor") ] = 50;
		distances[ (int)LayerMask.NameToLayer("DynamicLight") ] = 75;

		this.camera.layerCullDistances = distances;
	}
}
