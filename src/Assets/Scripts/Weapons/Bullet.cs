/*
 * Holds a bullet's travel speed and damage radius as editable public defaults.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int Speed = 40;
    public int DamageRadius = 6;
}
