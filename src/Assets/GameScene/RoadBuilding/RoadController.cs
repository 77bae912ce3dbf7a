/*
 * Holds the live road builders and a lookup of level resources by object name. Init must run
 * before Builder is read, and Clear must run before Init can be called again. ZoneIndex maps the
 * player's distance onto one of five zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ReSharper disable once CheckNamespace
public class RoadController : MonoBehaviour
{
    public LevelResources[] Resources;
    public CommonResources Common;
    public readonly List<BlockBase.Transition.RoadBuilderBase> Builders = new List<BlockBase.Transition.RoadBuilderBase>();

    private void Awake()
    {
        ResourcesDict = new Dictionary<string, LevelResources>(Resources.Length);
        foreach (var res in Resources)
        {
            // Dictionary.Add throws on duplicates, so every LevelResources object needs a distinct
            // name.
            ResourcesDict.Add(res.name, res);
        }
        ChangeZoneDistance = OptionsStorage.ZoneChangeDistance;
    }

    public BlockBase.Transition.RoadBuilderBase Builder
    {
        // First throws when no builder is registered, so this is valid only after Init has
        // constructed one.
        get { return Builders.First(); }
    }

    public void Init(bool continueMode = false)
    {
        if (Builders.Any())
        {
            // Init throws while any builder exists; call Clear first to restart.
            throw new InvalidOperationException("RoadController already initialized");
        }

        BlockBase.Transition.RoadBuilderBase builder;

        if (continueMode)
        {
            builder = new CanyonBuilder(this, 0);
        }
        else if (Application.loadedLevelName == "TestLevel")
        {
            builder = new TestRoadBuilder(this, 0);
        }
        else
        {
            builder = new StartRoadBuilder(this, 0);
        }
        builder.Construct();
    }

    public void Clear()
    {
        // Iterates a copy, so the loop still works if disposing a builder changes Builders.
        var builders = Builders.ToArray();
        foreach (var builder in builders)
        {
            builder.Dispose(false);
        }
        Builders.Clear();
    }

    public Dictionary<string, LevelResources> ResourcesDict { get; private set; }
    public float ChangeZoneDistance { get; set; }
    /// <summary>
    /// For example, distance 2300 with ZoneChangeDistance 500 gives 4.6 % 5 = 4.6 → zone 4, and
    /// 2600 gives 0.2 → zone 0. This reads OptionsStorage directly, not the ChangeZoneDistance
    /// property.
    /// </summary>
    public int ZoneIndex { get { return (int)(Player.Instance.Distance / OptionsStorage.ZoneChangeDistance % 5); } }
}
