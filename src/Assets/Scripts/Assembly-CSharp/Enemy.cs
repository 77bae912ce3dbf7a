/*
 * Base for enemies: a state machine of Idle, Chase, Attack and Die, where each state starts its
 * own coroutine from the subclass and Update moves the enemy in every state but Die. Instances
 * come from a shared cache through BuildEnemy, which enables them and assigns increasing ids. A
 * child collider named AttackRange turns a chase into an attack when the player enters it, and the
 * player's death sends enabled enemies back to Idle. Attacked and Died are static events that
 * subclasses raise through DoAttacked and DoDied.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Enemy : Mobility
{
    public Pieces Pieces;
    public List<AudioClip> AttackSound;
    public List<AudioClip> DieSound;

    protected Collider TargetTrigger;
    protected Collider AttackRangeTrigger;

    /// <summary>
    /// Static counter shared by every enemy type; each build takes the next value.
    /// </summary>
    private static int _id;
    protected int Id;
    private float _maxRunSpeed;

    protected static readonly Vector3 TargetTriggerScale = Vector3.one * 3;
    protected static readonly InstancesCache _cache = new InstancesCache("Enemies");

    public static event System.Action<Enemy> Attacked;
    public static event System.Action<Enemy> Died;

    protected override void Awake(IEnumerable<Place.Type> ignoredPlaces = null)
    {
        base.Awake(ignoredPlaces);

        // Both child objects must exist with colliders or Awake fails; TargetTrigger is only
        // stored here.
        AttackRangeTrigger = transform.FindChildRecursively("AttackRange").GetComponent<Collider>();
        AttackRangeTrigger.GetComponent<TriggerDispatcher>().TriggerEnter += OnAttackRangeEnter;

        TargetTrigger = transform.FindChildRecursively("TargetTrigger").GetComponent<Collider>();
    }

    protected virtual void Update()
    {
        if (State == States.Chase || State == States.Attack || State == States.Idle)
        {
            MoveUpdate();
        }
    }

    protected override void OnDestroy()
    {
        Player.Died -= PlayerOnDied;

        base.OnDestroy();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a destroyed enemy no longer reacts to
        // the player's death.
        Player.Died += PlayerOnDied;
    }

    public static bool IsTargetTrigger(Collider collider)
    {
        return collider.CompareTag(Constants.Tags.TargetTrigger);
    }

    public enum States
    {
        Idle,
        Chase,
        Attack,
        Die
    }

    protected abstract System.Collections.IEnumerator ChaseCoroutine();
    protected abstract System.Collections.IEnumerator IdleCoroutine();
    protected abstract System.Collections.IEnumerator AttackCoroutine();

    protected Player Player
    {
        get { return Player.Instance; }
    }

    public float MaxRunSpeed
    {
        // The option is applied on each read, so changing it affects enemies already built; a
        // stored 8 with a modifier of 1.5 reads as 12.
        get { return _maxRunSpeed*OptionsStorage.EnemySpeedModifier; }
        protected set { _maxRunSpeed = value; }
    }

    public float MaxWalkSpeed { get; protected set; }
    public float SightRange { get; protected set; }
    public States State { get; protected set; }

    public virtual void Attack()
    {
        State = States.Attack;
        StartCoroutine(AttackCoroutine());
    }

    public virtual void Idle()
    {
        State = States.Idle;
        Velocity = Vector3.zero;
        StartCoroutine(IdleCoroutine());
    }

    public virtual void Chase()
    {
        State = States.Chase;
        StartCoroutine(ChaseCoroutine());
    }

    public static T BuildEnemy<T>(LevelResources level) where T : Enemy
    {
        // Picks a random prefab of type T from the level's enemy list.
        return BuildEnemy(level.Enemies.OfType<T>().GetRandomItem());
    }

    public static T BuildEnemy<T>(T enemyPrefab) where T : Enemy
    {
        var enemy = _cache.Get<T>(enemyPrefab);

        enemy.Enabled = true;
        enemy.Id = _id++;

        return enemy;
    }

    public virtual void Die(Weapon weapon)
    {
        // Repeated calls return here, so the die sound plays once.
        if (State == States.Die)
        {
            return;
        }

        // Stops whatever state coroutine is running, since Die starts none of its own.
        StopAllCoroutines();

        State = States.Die;

        if (DieSound.Count > 0)
        {
            audio.volume = OptionsStorage.SoundVolume;
            audio.PlayOneShot(DieSound.GetRandomItem());
        }
    }

    protected void DoAttacked()
    {
        if (Attacked != null)
        {
            Attacked(this);
        }
    }

    protected void DoDied()
    {
        if (Died != null)
        {
            Died(this);
        }
    }

    private void OnAttackRangeEnter(Collider col)
    {
        // Only a chasing enemy switches to Attack; an idle or already attacking one ignores the
        // entry.
        if (State == States.Chase && Entity.GetEntity<Player>(col) != null)
        {
            Attack();
        }
    }

    protected virtual void PlayerOnDied()
    {
        if (Enabled)
        {
            Idle();
        }
    }

    protected override InstancesCache Cache
    {
        get
        {
            return _cache;
        }
    }

    public override string ToString()
    {
        return string.Format("(Enemy: name {0}, id {1})", name, Id);
    }

    public virtual Enemy SetBlock(BlockBase block)
    {
        return this;
    }
}
