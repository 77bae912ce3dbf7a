/*
 * Debris effect made of child rigidbodies. Awake records each piece's local pose, and Go throws
 * the pieces with an explosion impulse and spin. OnDisable puts them back and turns gravity off,
 * so the effect can be shown again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Scripts/FX/Piece")]
public class Pieces : FX {
    IEnumerable<Rigidbody> _rigidbodies;
    Vector3[] _positions;
    Quaternion[] _rotations;

    void Awake() {
        _rigidbodies = GetComponentsInChildren<Rigidbody>();

        _positions = new Vector3[_rigidbodies.Count()];
        _rotations = new Quaternion[_positions.Length];
        for (int i = 0; i < _positions.Length; i++) {
            _positions[i] = _rigidbodies.ElementAt(i).transform.localPosition;
            _rotations[i] = _rigidbodies.ElementAt(i).transform.localRotation;
        }
    }

    void OnDisable() {
        for (int i = 0; i < _positions.Length; i++) {
            // Skips pieces whose object has been destroyed.
            if (_rigidbodies.ElementAt(i)) {
                _rigidbodies.ElementAt(i).transform.localPosition = _positions[i];
                _rigidbodies.ElementAt(i).transform.localRotation = _rotations[i];
                _rigidbodies.ElementAt(i).useGravity = false;
            }
        }
    }


    public void SetEnemy(Enemy enemy) {
        SetPlace(enemy.Place, enemy.transform.localPosition + Vector3.up);
    }

    public void Go(float power, Vector3 position, float radius) {
        foreach (var rigidbody in _rigidbodies) {
            rigidbody.useGravity = true;
            // Impulse strength is random between power and 1.5 times power, so 10 gives 10 to 15;
            // the upward modifier is 0.
            rigidbody.AddExplosionForce(Random.Range(power, power * 1.5f), position, radius, 0, ForceMode.Impulse);
            rigidbody.AddTorque(Random.insideUnitSphere * 10, ForceMode.Impulse);
        }
    }
}
