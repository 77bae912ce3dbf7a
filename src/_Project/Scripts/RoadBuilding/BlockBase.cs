/*
 * Pooled road blocks are linked into a tree in which each block points back to one Prev and offers
 * one or more exit Transitions, whose Next holds the following block. Builders nested in
 * Transition pull blocks from a factory enumerator supplied by a subclass. They place each block
 * at the current exit anchor through AppendBlock and Add, and a coroutine keeps adding one block
 * per frame until the visible length ahead of the player reaches VisibilityRange. Construct must
 * be called again from outside to recount that length and trim blocks behind the player, or to cut
 * away a dead-end branch the player is not on. Blocks raise static Enter, Exit and PlaceChanged
 * events from their place triggers, and Dispose returns a detached block to the shared cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("Scripts/RoadBuilding/BlockBase")]
public abstract class BlockBase : Cacheable
{
    #region classes
    /// <summary>
    /// Exit of a block: ExitAnchor fixes where and which way the next block is placed, Current is
    /// the owning block, and Next is the block attached there, or null while the exit is free.
    /// </summary>
    public class Transition
    {
        public BlockBase Next;
        #region props
        public Transform ExitAnchor { get; private set; }
        public BlockBase Current { get; private set; }
        #endregion

        public Transition(BlockBase from, Transform exitAnchor)
        {
            Current = from;
            ExitAnchor = exitAnchor;
        }

        public override string ToString()
        {
            return string.Format("(Transition - current: {0}, next: {1})", Current, Next);
        }

        #region classes
        public abstract class RoadBuilderBase
        {
            /// <summary>
            /// Number of blocks behind the player that Construct tolerates before trimming; see the
            /// trace in Construct.
            /// </summary>
            public int KeepAfterPlayer = 2;
            /// <summary>
            /// Summed Visibility of blocks from the newest block back to, but not including, the
            /// player's block; Construct recomputes it and BuildDeferred grows it.
            /// </summary>
            private int _pathVisibility;

            #region variables

            protected IDictionary<string, LevelResources> Areas;
            protected LevelResources _area;
            protected CommonResources Common;
            protected RoadController Controller;
            /// <summary>
            /// Exit where the next appended block attaches. It is null until the first block is
            /// added; Add then moves it to the new block's first exit, and Remove moves it back to
            /// the freed exit.
            /// </summary>
            protected Transition _last;
            /// <summary>
            /// A single enumerator over BlockFactory, created once so that later appends continue
            /// the same sequence.
            /// </summary>
            private IEnumerator<BlockBase> _factory;
            protected bool _disposed;
            private bool _isBuildDeferredActive;
            /// <summary>
            /// Per-builder number taken from the static counter below, used only in ToString.
            /// </summary>
            protected int Id;
            private static int _id;

            #endregion

            #region construction

            /// <summary>
            /// Registers the builder in controller.Builders. Passing a transition continues an
            /// existing road from that exit; without one, the first block goes to the origin.
            /// </summary>
            protected RoadBuilderBase(RoadController controller, int zone, Transition transition = null, int visibilityRange = 100)
            {
                if (controller == null)
                    throw new ArgumentNullException("controller");
                Player = global::Player.Instance;
                Controller = controller;
                Areas = controller.ResourcesDict;
                Common = controller.Common;
                VisibilityRange = visibilityRange;
                Zone = zone;
                _last = transition;
                _factory = BlockFactory().GetEnumerator();
                controller.Builders.Add(this);
                Id = _id++;
            }

            #endregion

            #region static consts defaults

            private static readonly Vector3 StartPosition = Vector3.zero;
            private static readonly Quaternion StartRotation = Quaternion.LookRotation(Vector3.forward);

            #endregion

            #region properties

            public int Zone { get; protected set; }

            public int VisibilityRange { get; protected set; }

            protected Player Player { get; private set; }


            /// <summary>
            /// Root of the chain, reached by following Prev from the newest block; throws once the
            /// newest block has been disabled.
            /// </summary>
            public BlockBase FirstBlock
            {
                get
                {
                    if (_last.Current == null || !_last.Current.Enabled)
                        throw new InvalidOperationException("Road builder hasnt Block");

                    return _last.Current.First;
                }
            }

            public BlockBase LastBlock
            {
                get
                {
                    if (_last.Current == null || !_last.Current.Enabled)
                        throw new InvalidOperationException("Road builder hasnt Block");

                    return _last.Current;
                }
            }

            public int Count { get; private set; }

            #endregion

            /// <summary>
            /// Unless keepThePath is set, trims the whole chain from root to newest block and
            /// disposes every block. The builder then leaves the controller, and every later
            /// guarded call throws.
            /// </summary>
            public virtual void Dispose(bool keepThePath = false)
            {
                if (!keepThePath && _last.Current != null && _last.Current.Enabled)
                {
                    var path = IterateToFirst(_last.Current).ToList();
                    Trim(path.Count, path);
                }
                Controller.Builders.Remove(this);
                _disposed = true;
            }

            protected abstract IEnumerable<BlockBase> BlockFactory();

            #region public methods

            public void Construct()
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");
                // With no block and no starting transition, the coroutine places the first block
                // at StartPosition.
                if (_last == null)
                {
                    Controller.StartCoroutine(BuildDeferred());
                    return;
                }
                // The newest block was disabled elsewhere, so the builder retires and leaves the
                // remaining blocks in place.
                if (!_last.Current.Enabled)
                {
                    Dispose(true);
                    return;
                }

                var path = IterateToFirst(_last.Current).ToList();
                Count = path.Count;
                if (path.Any(b => b == Player.Block))
                {
                    // Counts blocks behind the player. With root, a, b, player, the operator walks
                    // player, b, a and stops at root, giving 3. Since 3 exceeds 2, Trim(2) removes
                    // root and then a, leaving b behind the player.
                    var trimCount = Player.Block - path.Last();
                    if (trimCount > KeepAfterPlayer)
                        Trim((int) trimCount - 1, path);
                    // Recounts the visible length ahead of the player so the coroutine knows how
                    // much to add.
                    _pathVisibility = 0;
                    foreach (var block in path.TakeWhile(b => global::Player.Instance.Block != b))
                        _pathVisibility += block.Visibility;
                    // The coroutine runs for the builder's lifetime, so only one is started.
                    if (!_isBuildDeferredActive)
                        Controller.StartCoroutine(BuildDeferred());
                }
                else
                {
                    // The player is on another branch: this builder's tail is removed back to the
                    // nearest fork still used by another branch, and the builder then retires.
                    var deadend = GetDeadEnd(path);
                    foreach (var block in deadend)
                    {
                        // The path runs newest first, so each block is a leaf by the time Remove
                        // reaches it.
                        Remove(block);
                        block.Dispose();
                    }
                    Dispose(true);
                }
            }

            /// <summary>
            /// Returns nothing when the newest block still has an attached next. Otherwise it
            /// returns the blocks from the newest backward while each has at most one next, so a
            /// fork holding another branch ends the list. The array is taken before any removal, so
            /// the counts reflect the tree as it was.
            /// </summary>
            private IEnumerable<BlockBase> GetDeadEnd(IEnumerable<BlockBase> path)
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");

                if (_last.Current.Nexts.Any())
                    return new BlockBase[0];
                return path.TakeWhile(b => b.Nexts.Count() <= 1).ToArray();
            }

            /// <summary>
            /// Removes count blocks from the root end of path, which is the list's last element;
            /// each following block becomes the new root. Remove detaches a block from its children
            /// before Dispose, which demands a detached block.
            /// </summary>
            private void Trim(int count, IList<BlockBase> path)
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");

                while (count-- > 0)
                {
                    // Debug builds refuse to delete the block the player stands on.
                    if (Debug.isDebugBuild && Player.Block == path.Last())
                        throw new InvalidOperationException("Trying delete block with Player");
                    Remove(path.Last());
                    path.Last().Dispose();
                    path.RemoveAt(path.Count - 1);
                }
            }


            /// <summary>
            /// Synchronous fill: sums Visibility from the newest block back to the player's block,
            /// then appends factory blocks until the sum reaches VisibilityRange.
            /// </summary>
            private void Build(IEnumerable<BlockBase> path)
            {
                var visibility = _last != null ? IterateToFirst(LastBlock).TakeWhile(b => global::Player.Instance.Block != b).Sum(b => b.Visibility) : 0;
                while (visibility < VisibilityRange)
                {
                    _factory.MoveNext();
                    var chunck = _factory.Current;
                    AppendBlock(chunck);
                    visibility += chunck.Visibility;
                }
            }

            /// <summary>
            /// Adds at most one block per frame while _pathVisibility is below VisibilityRange, and
            /// ends when the factory runs out or the builder is disposed.
            /// </summary>
            private IEnumerator BuildDeferred()
            {
                _isBuildDeferredActive = true;
                while (!_disposed)
                {
                    if (_pathVisibility < VisibilityRange)
                    {
                        if (_factory.MoveNext())
                        {
                            var newBlock = _factory.Current;
                            AppendBlock(newBlock);
                            _pathVisibility += newBlock.Visibility;
                        }
                        else
                            yield break;
                    }
                    yield return null;
                }
            }

            /// <summary>
            /// Lazily creates count road blocks without attaching them, so a BlockFactory can yield
            /// them one at a time.
            /// </summary>
            public IEnumerable<BlockBase> BuildSimpleRoad(int count)
            {
                for (int i = 0; i < count; i++)
                {
                    var road = Road.BuildRoad(Common, _area);
                    yield return road;
                }
            }

            /// <summary>
            /// Yields from, then each Prev up to and including the root; a null start yields
            /// nothing.
            /// </summary>
            public IEnumerable<BlockBase> IterateToFirst(BlockBase from)
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");
                if (from == null)
                    yield break;
                var block = from;
                do
                {
                    yield return block;
                    block = block.Prev;
                } while (block != null);
            }

            /// <summary>
            /// With count 0, last stays null and BuildEnemy only logs a warning.
            /// </summary>
            public void BuildSimpleRoadWithEnemyAtTheEnd(int count)
            {
                BlockBase last = null;
                for (int i = 0; i < count; i++)
                {
                    var road = Road.BuildRoad(Common, _area);
                    AppendBlock(road);
                    last = road;
                }
                BuildEnemy(last);
            }

            /// <summary>
            /// Only Straight and Turn blocks take an enemy; any other block logs a warning and
            /// returns null. With isAutoIdle set, the enemy is set to idle right away.
            /// </summary>
            protected Enemy BuildEnemy(BlockBase block, bool isAutoIdle = true)
            {
                if (block is Straight || block is Turn)
                {
                    var enemy = Enemy.BuildEnemy<People>(_area);
                    enemy.SetBlock(block);
                    if (isAutoIdle)
                        enemy.Idle();
                    return enemy;
                }
                Debug.LogWarning("You cannot place enemy at block " + block);
                return null;
            }



            protected BlockBase AppendBlock(BlockBase block)
            {
                return AppendBlock(block, _last);
            }

            /// <summary>
            /// Puts the block at the exit anchor's position, facing along the anchor's forward
            /// axis. With no transition it goes to the origin facing +Z. The block is then linked
            /// and given the builder's zone texture.
            /// </summary>
            protected BlockBase AppendBlock(BlockBase block, Transition transition)
            {
                if (block == null)
                    throw new ArgumentNullException("block");

                block.transform.position = transition == null ? StartPosition : transition.ExitAnchor.position;
                block.transform.rotation = transition == null ? StartRotation : Quaternion.LookRotation(transition.ExitAnchor.forward);
                Add(block, transition);
                block.ZoneTexture = Zone;
                return block;
            }
            #endregion

            #region graph methods
            /// <summary>
            /// Links block under fromParent and makes its first exit the new _last. Debug builds
            /// reject a block already in the chain. A null parent is allowed only for the first
            /// block, the exit must be free, and the block must have no Prev.
            /// </summary>
            protected void Add(BlockBase block, Transition fromParent)
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");

                if (block == null)
                    throw new ArgumentNullException("block");
                if (Debug.isDebugBuild)
                    if (fromParent != null && IterateToFirst(fromParent.Current).Contains(block))
                        throw new InvalidOperationException("Block already in the path: " + block);
                if (fromParent == null && Count > 0)
                    throw new ArgumentException("Missing fromParent transition");
                if (fromParent != null && fromParent.Current.Nexts.Contains(block))
                    throw new InvalidOperationException("Block " + block + " already added to " + fromParent.Current);
                if (fromParent != null && fromParent.Next != null)
                    throw new InvalidOperationException("There is block " + fromParent.Next + " on transition " + fromParent + " already. Failed adding block " + block + ". Builder " + this);
                if (block.Prev != null)
                    throw new InvalidOperationException("There is prev " + block.Prev + " on block " + block);
                if (fromParent != null)
                {
                    fromParent.Next = block;
                    block.Prev = fromParent.Current;
                }
                _last = block.Transfer;

                block.Builder = this;
                Count++;
            }

            /// <summary>
            /// Only ends of the chain can be removed. A root is cut from all its children, which
            /// become roots. A leaf frees the exit of its Prev that holds it, and that exit becomes
            /// _last so the next append refills it. Any other block throws.
            /// </summary>
            protected BlockBase Remove(BlockBase block)
            {
                if (_disposed)
                    throw new InvalidOperationException("Builder " + this + "disposed but used");

                if (block.Prev == null)
                {
                    foreach (var transfer in block.Transfers.Where(t => t.Next != null))
                    {
                        transfer.Next.Prev = null;
                        transfer.Next = null;
                    }
                }
                else if (!block.Nexts.Any())
                {
                    // Exactly one exit of Prev must hold the block; any other count throws.
                    var count = block.Prev.Transfers.Count(t => t.Next == block);
                    if (count != 1)
                        throw new InvalidOperationException("More then one reference " + count + " from " + block.Prev + " to " + block);
                    var transition = block.Prev.Transfers.Single(t => t.Next == block);
                    transition.Next = null;
                    block.Prev = null;
                    _last = transition;
                }
                else
                    throw new InvalidOperationException("Cannot remove block from the middle of the road: " + block);
                Count--;
                return block;
            }


            #endregion
            public override string ToString()
            {
                return string.Format("({0} {2}- Last: {1})", GetType().Name, _last, Id);
            }
        }

        /// <summary>
        /// Adds a typed view of the area resources; the getter casts, so a stored area of another
        /// type throws.
        /// </summary>
        public abstract class RoadBuilder<T> : RoadBuilderBase where T : LevelResources
        {
            protected T Area { get { return (T)_area; } set { _area = value; } }
            protected RoadBuilder(RoadController controller, int zone, Transition transition = null, int visibilityRange = 100) : base(controller, zone, transition, visibilityRange)
            {
            }
        }

        #endregion
    }
    #endregion


    #region variables

    protected const string BoundTriggerName = "Bounds";
    protected const string ModelTransformName = "Model";
    BlockBase _prev;

    LinkedListNode<BlockBase> _node;
    /// <summary>
    /// Build order number from _totalBlocksCount, renewed each time a cached block is built again;
    /// the comparison and subtraction operators rely on it.
    /// </summary>
    protected int _id;
    private static int _totalBlocksCount;
    /// <summary>
    /// Length this block adds toward a builder's VisibilityRange; a value of zero makes Visibility
    /// throw.
    /// </summary>
    public int VisibilityDesigner = 15;
    #endregion

    #region actions

    /// <summary>
    /// Raised when a collider enters the start place; the Mobility argument may be null when none
    /// is found in the collider's parents.
    /// </summary>
    public static event Action<BlockBase, Mobility> Enter;

    /// <summary>
    /// Raised when a collider leaves a finish place.
    /// </summary>
    public static event Action<BlockBase, Mobility> Exit;

    /// <summary>
    /// Raised when a collider enters any place of the block.
    /// </summary>
    public static event Action<BlockBase, Place, Mobility> PlaceChanged;


    #endregion


    #region construction

    protected BlockBase()
    {

    }

    /// <summary>
    /// Pool shared by all block types; BuildBlock takes from it and Dispose returns to it.
    /// </summary>
    protected static InstancesCache Cache = new InstancesCache("Blocks");

    /// <summary>
    /// Readies a block taken from the cache: enables it, runs Init only on first use, demands that
    /// it be unlinked, and gives it a fresh build order id.
    /// </summary>
    protected virtual void Build(CommonResources common, LevelResources level)
    {
        Enabled = true;
        if (!IsInitialized)
            Init(level);
        if (Prev != null || Nexts.Any())
            throw new InvalidOperationException("Block is not clear: " + this);
        _id = _totalBlocksCount++;
    }

    /// <summary>
    /// Takes a pooled instance of the prefab and builds it; the result still needs a builder to
    /// link it into a road.
    /// </summary>
    public static T BuildBlock<T>(T prefab, CommonResources common, LevelResources level) where T : BlockBase
    {
        var block = Cache.Get<T>(prefab);
        block.Build(common, level);
        return block;
    }

    #endregion

    #region properties
    public Vector3 Size { get; protected set; }

    /// <summary>
    /// Middle of the block along local Z; for example, Size.z 20 gives (0, 0, 10).
    /// </summary>
    public Vector3 Center { get { return new Vector3(0, 0, Size.z*0.5f); } }

    /// <summary>
    /// First attached next block, or null when none is attached.
    /// </summary>
    public BlockBase Next { get { return Nexts.FirstOrDefault(); } }

    /// <summary>
    /// First exit; Add makes it the place where a builder continues after adding this block.
    /// </summary>
    public Transition Transfer { get { return Transfers.First(); } }

    public IEnumerable<Transition> Transfers { get; protected set; }

    /// <summary>
    /// Blocks attached on exits, in exit order, skipping free exits.
    /// </summary>
    public IEnumerable<BlockBase> Nexts
    {
        get { return Transfers.Where(t => t.Next != null).Select(t => t.Next); }
    }

    public Transition.RoadBuilderBase Builder { get; private set; }

    /// <summary>
    /// Reading or writing on a disabled, pooled block throws.
    /// </summary>
    public BlockBase Prev
    {
        get
        {
            if (!Enabled)
                throw new InvalidOperationException("Operation on cached Block! Block: " + this);
            return _prev;
        }
        private set
        {
            if (!Enabled)
                throw new InvalidOperationException("Operation on cached Block! Block: " + this);
            _prev = value;
        }
    }

    /// <summary>
    /// Follows the first attached next until it reaches a Fork or an end block, so it stops at the
    /// first branching point.
    /// </summary>
    public BlockBase Last
    {
        get
        {
            if (!Enabled)
                throw new InvalidOperationException("Operation on cached Block!");

            if (this is Fork)
                return this;
            if (Next == null)
                return this;
            return Next.Last;
        }
    }

    /// <summary>
    /// Root of the chain, found by following Prev recursively.
    /// </summary>
    public BlockBase First { get { return Prev != null ? Prev.First : this; } }


    #region zoneTexure
    private int _zoneTexture;
    /// <summary>
    /// SetZoneTexture runs only on a change, so assigning the current value does nothing.
    /// </summary>
    public int ZoneTexture
    {
        get { return _zoneTexture; }
        set
        {
            if (value != _zoneTexture)
            {
                SetZoneTexture(value);
                _zoneTexture = value;
            }
        }
    }

    /// <summary>
    /// Works like the builder's version but without its disposed check, and always yields this
    /// block first.
    /// </summary>
    public IEnumerable<BlockBase> IterateToFirst()
    {
        var block = this;
        do
        {
            yield return block;
            block = block.Prev;
        } while (block != null);
    }

    protected abstract void SetZoneTexture(int index);


    #endregion

    #region places


    public IEnumerable<Place> Places { get; private set; }

    public List<SpawnSpot> SpawnSpots { get; private set; }

    
    /// <summary>
    /// Returns VisibilityDesigner and throws when it is zero; negative values pass through.
    /// </summary>
    public int Visibility { get { if (VisibilityDesigner == 0) throw new ArgumentException("VisibilityDesigner"); return VisibilityDesigner; } }


    #endregion
    #endregion



    #region ToString
    public override string ToString()
    {
        var nextInfo = string.Join(", ", Nexts.Select(n => n.name + " " + n._id).ToArray());
        return string.Format("({0}: id - {1}, prev - {2} {3}, nexts - {4})", name, _id, Enabled && Prev != null ? Prev.name : "null", Enabled && Prev != null ? Prev._id : -1, nextInfo);
    }

    #endregion




    #region unity callbacks
    /// <summary>
    /// Needs at least one start place and one finish place, and at most one start. The start place
    /// gives Size from its BoxCollider and raises Enter; finish places raise Exit; every place
    /// raises PlaceChanged.
    /// </summary>
    protected virtual void Awake()
    {
        Places = GetComponentsInChildren<Place>();
        SpawnSpots = GetComponentsInChildren<SpawnSpot>().ToList();

        #region PLACE config attach triggers
        if (Places.Count(p => p.Start) == 0 || Places.Count(p => p.Finish) == 0)
        {
            throw new InvalidOperationException("Block places configuration failed");
        }
        if (Places.Count(p => p.Start) > 1)
        {
            throw new InvalidOperationException("Multiple start places dont supported for now");
        }

        foreach (var p in Places)
        {
            if (p.Start)
            {
                p.TriggerEnter += OnPlaceOnTriggerEnter;
                Size = ((BoxCollider)p.collider).size;
            }
            if (p.Finish)
            {
                p.TriggerExit += OnPlaceOnTriggerExit;
            }
            p.TriggerEnter += DoPlaceChanged;
        }

        // When the first place's Start and Finish flags match, one exit is made at the far end, at
        // local Z = Size.z. Otherwise each finish place becomes an exit, giving several exits for
        // branching blocks.
        if (Places.ElementAt(0).Start == Places.ElementAt(0).Finish)
        {
            var exit = new GameObject("Exit");
            exit.transform.parent = transform;
            exit.transform.localPosition = new Vector3(0, 0, Size.z);
            exit.transform.rotation = transform.rotation;
            Transfers = new[] { new Transition(this, exit.transform) };
        }
        else
            Transfers = Places.Where(p => p.Finish).Select(p => new Transition(this, p.transform)).ToArray();
        #endregion



    }

    /// <summary>
    /// Runs once per instance, so reused blocks keep their decorations. It decorates a third of the
    /// decoration places plus one, each at a random yaw; for example, 7 places give 3 decorations.
    /// </summary>
    protected virtual void Init(LevelResources level)
    {
        IsInitialized = true;
        var decPlaces = DecorationPlace.GetPlaces(transform);
        if (decPlaces.Count() > 0 && level.Decorations.Count() > 0)
        {
            var used = decPlaces.GetRandomItems(decPlaces.Count() / 3 + 1);
            foreach (var p in used)
            {
                var decoration = Decoration.BuildDecoration(level);
                decoration.SetBlock(this, transform.InverseTransformPoint(p.transform.position), Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up)); Object.Destroy(decoration);
            }
        }
    }

    protected bool IsInitialized { get; private set; }

    void OnDestroy()
    {
    }


    #endregion


    #region place event handers

    private void OnPlaceOnTriggerExit(Place p, Collider collider1)
    {
        DoExit(this, collider1);
    }

    private void OnPlaceOnTriggerEnter(Place p, Collider collider1)
    {
        DoEnter(this, collider1);
    }

    #endregion

    #region block events

    protected void DoEnter(BlockBase block, Collider other)
    {
        if (block == null)
            throw new ArgumentNullException("block");
        if (other == null)
            throw new ArgumentNullException("other");
        if (Enter != null)
            Enter(block, GetMobileEntity(other));
    }

    protected void DoExit(BlockBase block, Collider other)
    {
        if (block == null)
            throw new ArgumentNullException("block");
        if (other == null)
            throw new ArgumentNullException("other");
        if (Exit != null)
            Exit(block, GetMobileEntity(other));
    }

    protected void DoPlaceChanged(Place place, Collider other)
    {
        if (place == null)
            throw new ArgumentNullException("place");
        if (other == null)
            throw new ArgumentNullException("other");
        if (PlaceChanged != null)
            PlaceChanged(this, place, GetMobileEntity(other));
    }

    #endregion


    /// <summary>
    /// Disposes every not-yet-disposed Entity under the block, including inactive ones, then
    /// requires the block to be unlinked, so a builder's Remove must come first. Finally it frees
    /// spawn spots, turns solids into triggers and returns the block to the cache.
    /// </summary>
    public virtual void Dispose()
    {
        foreach (var entity in GetComponentsInChildren<Entity>(true))
        {
            if (!entity.IsDisposed())
                entity.Dispose();
        }
        if (Prev != null || Nexts.Any())
            throw new InvalidOperationException("Block is not clear: " + this);
        foreach (var ss in SpawnSpots)
        {
            ss.Occupied = false;
        }
        SetPhysicalSolids(false);
        Cache.Put(this);
    }

    /// <summary>
    /// Linear scan for the place whose Center is nearest localPosition; it returns null only when
    /// there are no places.
    /// </summary>
    public Place GetClosestPlace(Vector3 localPosition)
    {
        Place outPlace = null;
        float dist = float.MaxValue;
        foreach (var place in Places)
        {
            var d = Vector3.Distance(place.Center, localPosition);
            if (d < dist)
            {
                outPlace = place;
                dist = d;
            }
        }
        return outPlace;
    }

    protected Mobility GetMobileEntity(Collider mobilityCollider)
    {
        return NGUITools.FindInParents<Mobility>(mobilityCollider.gameObject);
    }

    /// <summary>
    /// Passing true makes Solid colliders physical; passing false turns them into triggers.
    /// </summary>
    public void SetPhysicalSolids(bool state)
    {
        foreach (var solid in GetComponentsInChildren<Solid>())
        {
            solid.collider.isTrigger = !state;
        }
    }

    /// <summary>
    /// The base block offers no pick-up positions and a count of zero.
    /// </summary>
    public virtual List<Vector3> GetPickUpPositions(float height, float xPos)
    {
        return new List<Vector3>();
    }

    public virtual int GetPickUpCount()
    {
        return 0;
    }

    /// <summary>
    /// Counts the Prev steps from the newer block, the one with the larger _id, back to the older,
    /// so argument order does not matter. If the older block is three steps behind, the result is
    /// 3. If the older block is not an ancestor, the walk runs to the root and counts the whole
    /// chain.
    /// </summary>
    public static uint operator -(BlockBase first, BlockBase second)
    {
        if (first == null)
            throw new ArgumentNullException("first");
        if (second == null)
            throw new ArgumentNullException("second");

        if (first._id > second._id)
        {
            var t = second;
            second = first;
            first = t;
        }
        return (uint)second.IterateToFirst().TakeWhile(b => b != first).Count();
    }

    /// <summary>
    /// These compare build order, not position along the road.
    /// </summary>
    public static bool operator >(BlockBase first, BlockBase second)
    {
        if (first == null)
            throw new ArgumentNullException("first");
        if (second == null)
            throw new ArgumentNullException("second");

        return first._id > second._id;
    }

    public static bool operator <(BlockBase first, BlockBase second)
    {
        if (first == null)
            throw new ArgumentNullException("first");
        if (second == null)
            throw new ArgumentNullException("second");

        return first._id < second._id;
    }
}
