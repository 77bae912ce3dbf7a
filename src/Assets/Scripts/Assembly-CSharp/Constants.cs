/*
 * Groups the game's fixed strings into nested classes: scene names, preference keys, tags,
 * leaderboard and achievement identifiers, and analytics event names with their parameter enums.
 * It also holds two global flags. The layer-mask properties at the end build their masks from
 * layer names on first read, cache them in private static fields, and return the cached value
 * afterward.
 */
using UnityEngine;

public class Constants
{
    /// <summary>
    /// int.MinValue marks a mask that has not been computed yet; LayerMask converts implicitly from
    /// int, so each getter below fills its field on first read and returns the cached value after
    /// that.
    /// </summary>
    private static LayerMask _solidLayerMask = int.MinValue;
    private static LayerMask _enemyTargetLayerMask = int.MinValue;
    private static LayerMask _playerLayerMask = int.MinValue;

    /// <summary>
    /// A plain static auto-property: it is false until set, and nothing in this class saves it.
    /// </summary>
    public static bool IsGodMode { get; set; }

    public static bool HighQuality
    {
        // Fixed at false; there is no setter.
        get { return false; }
    }

    public class Scenes
    {
        public const string Level = "Level";
        public const string MainMenu = "MainMenu";
        public const string Options = "Options";
        public const string Store = "Store";
    }

    public class Prefs
    {
        /// <summary>
        /// Keys for stored preferences. PickedWeapon and RoundCount contain a {0} placeholder, so
        /// they are format templates that give one key per filled-in value, e.g. RoundCount with 2
        /// gives "RoundCount_2".
        /// </summary>
        public const string ShotgunDistanceAvailabilityPref = "ShotgunDistanceAvailability";
        public const string GrenadeDistanceAvailabilityPref = "GrenadeDistanceAvailability";
        public const string BulletsCountPref = "BulletsCount";
        public const string MaxEnemiesMinesPref = "MaxEnemiesMines";
        public const string MaxEnemiesCanyonPref = "MaxEnemiesCanyon";
        public const string BulletsDistancePref = "BulletsDistance";
        public const string BulletsSizePref = "BulletsSize";
        public const string EnemyMultiplierPref = "EnemyMultiplier";
        public const string CrosshairPref = "Crosshair";
        public const string IsCustomCrosshair = "IsCustomCrosshair";
        public const string MusicValuePref = "MusicValue";
        public const string PickedWeapon = "Picked_{0}";
        public const string RoundCount = "RoundCount_{0}";
        public const string RubyPref = "Ruby";
        public const string SoundValuePref = "SoundValue";
        public const string TiltPref = "Tilt";
        public const string TutorialPref = "Tutorial";
        public const string GodmodePref = "Godmode";
        public const string BonusFreqLow = "BonusFreqLow";
        public const string BonusFreqHigh = "BonusFreqHigh";
        public const string EnemySpeedModifierPref = "EnemySpeedModifierPref";
        public const string ZoneChangeDistancePref = "ZoneChangeDistance";
        public const string TotalDistancePref = "TotalDistance";
        public const string TotalKillsPref = "TotalKills";
        public const string TotalRunsPref = "TotalRuns";
        public const string TotalRubiesCollectedPref = "TotalRubiesCollected";
        public const string FPSPref = "FPS";
        public const string AdsShowPref = "AdsShow";
    }

    public class Tags
    {
        /// <summary>
        /// Tag strings; Unity compares tags by exact text, so these must match the tags defined in
        /// the project.
        /// </summary>
        public const string Enemy = "Enemy";
        public const string TargetTrigger = "TargetTrigger";
    }

    public class GameCenter
    {
        /// <summary>
        /// Leaderboard and achievement identifiers kept as plain string constants.
        /// </summary>
        public class Leaderboards
        {
            public const string DistanceRun = "Distance_Run";
            public const string MonstersKilled = "Monsters_Killed";
            public const string MonstersKilledMachete = "Monsters_Killed_with_Machete";
            public const string RubiesCollected = "Rubies_Collected ";
        }

        public class Achievements
        {
            public const string Run10000 = "10000m_Run";
            public const string Run25000 = "25000m_Distance_Run";
            public const string Run50000 = "50000m_Distance_Run";
            public const string Run100000 = "100000m_Distance_Run";
            public const string MonstersKilled100 = "100_Monsters_Killed";
            public const string MonstersKilled1000 = "1000_Monsters_Killed";
            public const string MonstersKilledMachete10 = "10_Monsters_Killed_with_Machete";
            public const string MonstersKilledMachete50 = "50_Monsters_Killed_with_Machete";
            public const string MonstersKilledMachete100 = "100_Monsters_Killed_with_Machete";
            public const string ShotgunFound = "Shotgun_Found";
            public const string GrenadeLauncherFound = "Grenade_Launcher_Found";
        }
    }

    public class Flurry
    {
        /// <summary>
        /// Analytics event names; most events are followed by an enum that lists the values for one
        /// of their parameters.
        /// </summary>
        public const string PlayClick = "Play button in main menu clicked";
        public const string StoreClick = "Store button in main menu clicked";
        public const string OptionsClick = "Options button in main menu clicked";
        public const string StatsClick = "Stats button in main menu clicked";
        public const string GameCenterClick = "GameCenter button in main menu clicked";
        public const string InAppClick = "InApp clicked";

        public const string Tutorial = "Tutorial";

        /// <summary>
        /// Enum values convert to their names through ToString, e.g. TutorialParam.Started gives
        /// "Started", and they convert to ints starting at 0.
        /// </summary>
        public enum TutorialParam
        {
            Started,
            Completed
        }

        public const string WeaponFound = "Weapon Found";

        public enum WeaponFoundParam
        {
            Shotgun,
            GrenadeLauncher
        }

        public const string DistanceRun = "Distance Run";

        public enum DistanceRunParam
        {
            Replay,
            MainMenu,
            Appbackground
        }

        public const string DeathStatistics = "Death Statistics";

        /// <summary>
        /// Nine causes: as ints, Orc is 0 and Overhang is 8.
        /// </summary>
        public enum DeathStatisticsCause
        {
            Orc,
            Werewolf,
            Zombie,
            Bat,
            Pit,
            Waterfall,
            Boulder,
            Threshold,
            Overhang
        }
		
		public const string StoreBuy = "Store Buy";
		
		public enum StoreBuyParam
		{
			HealthPack,
			Handgun,
			Shotgun,
			Grenade
		}
		
		public const string StorePurchase = "Store Purchase";
		
		public enum StorePurchaseParam
		{
			RubiesN,
			Rubies5N,
			Rubies25N,
			RemoveAds
		}

        /// <summary>
        /// Its name ties it to InAppClick at the top of this class, not to StorePurchase above it.
        /// </summary>
        public enum InAppClickSourceParam
        {
            HUD,
            RubiesPlus,
            GetMoreRubies,
            Dialog
        }
    }

    /// <summary>
    /// Example: if NameToLayer("Solid") returns 8, the mask is 1 &lt;&lt; 8 = 256, a single set
    /// bit, so a raycast that uses it hits only that layer.
    /// </summary>
    public static LayerMask SolidLayerMask
    {
        get
        {
            if (_solidLayerMask == int.MinValue)
            {
                _solidLayerMask = 1 << LayerMask.NameToLayer("Solid");
            }

            return _solidLayerMask;
        }
    }

    public static LayerMask EnemyTargetLayerMask
    {
        get
        {
            if (_enemyTargetLayerMask == int.MinValue)
            {
                _enemyTargetLayerMask = 1 << LayerMask.NameToLayer("EnemyTarget");
            }

            return _enemyTargetLayerMask;
        }
    }

    /// <summary>
    /// This mask is not cached itself; each call ORs the two cached masks, e.g. layers 8 and 9 give
    /// 256 | 512 = 768, which matches either layer.
    /// </summary>
    public static LayerMask SolidEnemyTargetLayerMask
    {
        get { return SolidLayerMask | EnemyTargetLayerMask; }
    }

    /// <summary>
    /// Uses the same lazy pattern, for the layer named PlayerMob.
    /// </summary>
    public static LayerMask PlayerLayerMask
    {
        get
        {
            if (_playerLayerMask == int.MinValue)
            {
                _playerLayerMask = 1 << LayerMask.NameToLayer("PlayerMob");
            }

            return _playerLayerMask;
        }
    }
}
