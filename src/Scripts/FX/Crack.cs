/*
 * Places a crack projector at a random place of a block with random size and tilt, and shows the
 * projector only in high quality.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/Crack")]
public class Crack : FX
{
    Projector _projector;
    
    void Awake()
    {
        _projector = GetComponentInChildren<Projector>();
    }

    public void SetBlock(BlockBase block)
    {
        Place place = block.Places.GetRandomItem();
        SetPlace(place);
        _projector.fieldOfView = Random.Range(30, 60);
        transform.localRotation = Quaternion.Euler(Random.Range(-20, 20), Random.Range(0, 359), Random.Range(-10, 10));
        // Height is fixed at 5, and z falls within the place's depth.
        transform.localPosition = new Vector3(0, 5.0f, Random.Range(0, place.Size.z));
        if (!Enabled) {
            Enabled = true;
        }

        _projector.gameObject.active = Constants.HighQuality;
    }
}
