/*
 * Pooled stone that drops onto a road block. Create places it at a random spot over the block at
 * Height with a random rotation, and Fall arms a delay after which Update accelerates it downward
 * until it rests at local y 0. Instances come from and return to one shared cache.
 */
using UnityEngine;

[AddComponentMenu("Scripts/RoadBuilding/FallingStone")]

public class FallingStone : Entity
{
    private const float Gravity = 9.8f;
    private static readonly InstancesCache _cache = new InstancesCache("FallingStones");

    public float Height = 6f;

    private float _delay;
    private float _speed;
    private bool _isWaiting;
    private bool _isFalling;

    public static FallingStone Create(FallingStone prefab, BlockBase block)
    {
        var stone = _cache.Get<FallingStone>(prefab);
        stone.Enabled = true;
        stone.transform.parent = block.transform;
        // x spans the block's width centred on 0, and z runs along its length from 0.
        stone.transform.localPosition = new Vector3(Random.Range(-block.Size.x / 2, block.Size.x / 2), stone.Height, Random.Range(0, block.Size.z));
        stone.transform.localRotation = Random.rotation;
        stone._isWaiting = false;
        stone._isFalling = false;
        return stone;
    }

    public void Fall(float delay)
    {
        _delay = delay;
        _speed = 0;
        _isWaiting = true;
        _isFalling = false;
    }

    private void Update()
    {
        if (_isWaiting)
        {
            _delay -= Time.deltaTime;
            if (_delay > 0)
            {
                return;
            }
            _isWaiting = false;
            _isFalling = true;
        }

        if (!_isFalling)
        {
            return;
        }

        // Speed grows before the move, so the first falling frame already moves: at 0.02 s a frame
        // the speed is 0.196 and the stone drops about 0.004.
        _speed += Gravity * Time.deltaTime;
        var position = transform.localPosition;
        position.y -= _speed * Time.deltaTime;
        if (position.y <= 0)
        {
            position.y = 0;
            _isFalling = false;
        }
        transform.localPosition = position;
    }

    protected override InstancesCache Cache
    {
        get { return _cache; }
    }
}
