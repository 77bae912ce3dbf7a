/*
 * Chooses at wake time between a projector shadow and a plane shadow, and destroys the child it
 * does not use. A player in high quality keeps the projector. Everything else keeps the plane, and
 * a player's plane is hidden while jumping, falling or swimming.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
     Projector _projector;
     Renderer _renderer;
    Mobility _host;

    void Awake()
    {
        // If no Mobility parent is found, the player is null and the plane shadow is kept
        // permanently.
        _host = NGUITools.FindInParents<Mobility>(gameObject);
        _renderer = transform.FindChild("Plane").GetComponent<Renderer>();
        var player = _host as Player;
        if (Constants.HighQuality && player != null) {
            Destroy(_renderer.gameObject);
        }
        else {
            Destroy(transform.FindChild("Projector").gameObject);
            if (player != null) {
                player.JumpBegin += DisableShadow;
                player.JumpEnd += EnableShadow;
                player.Falling += DisableShadow;
                player.Falled += EnableShadow;
                player.Swimming += DisableShadow;
                player.Swimmed += EnableShadow;
            }
        }
    }

    void EnableShadow()
    {
        _renderer.enabled = true;
    }

    void DisableShadow()
    {
        _renderer.enabled = false;
    }
}
