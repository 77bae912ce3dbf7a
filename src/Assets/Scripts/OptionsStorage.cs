/*
 * Static store of player settings, currency, weapon flags, achievements and statistics, backed by
 * Unity PlayerPrefs. The static constructor calls Init, which loads settings into private fields,
 * using defaults for missing keys. The setters of those cached values update the field and write
 * to PlayerPrefs at once. Achievement flags, enemy caps, records and totals are not cached and hit
 * PlayerPrefs on every access; record setters keep only higher values. Some values are fixed or
 * computed instead of stored. Reset deletes the listed settings keys and reloads, ResetStatistic
 * zeroes record and total keys, and ResetProgress deletes every key before reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class OptionsStorage
{
    /// <summary>
    /// На сколько сильно машина реагирует на наклоны телефоны
    /// </summary>
    private static float _tiltModificator;

	/// <summary>
	/// The fields from here through _godmode are filled by Init and written through to PlayerPrefs
	/// by their property setters.
	/// </summary>
	private static int    _ruby;
	private static float _tilt;
	private static bool  _tutorial;
	private static int   _bulletsCount;
	private static float _bulletsDistance;
	private static float _bulletsSize;
	private static HUD.CrosshairType _crosshairType;
	private static float _musicVolume;
	private static float _soundVolume;
	private static bool  _isCustomCrosshair;
	private static bool  _godmode;

	private static int   _bonusFreqLow;
	private static int   _bonusFreqHigh;

	private static float _enemyMultiplier;
	private static float _enemySpeedModifier;
    private static float _zoneChangeDistance;

    /// <summary>
    /// Runs once before any member is first used, so cached fields are always loaded before a
    /// getter reads them.
    /// </summary>
    static OptionsStorage()
    {
        Init();
    }

    private static void Init()
    {
        // Defaults apply only when a key is absent: music 0.8, sound 1.0, tutorial on, tilt 0.5.
        _musicVolume    = PlayerPrefs.GetFloat( Constants.Prefs.MusicValuePref, 0.8f );
        _soundVolume    = PlayerPrefs.GetFloat( Constants.Prefs.SoundValuePref, 1.0f );
        _tutorial       = PlayerPrefs.GetInt( Constants.Prefs.TutorialPref, 1 ) == 1;
        _tilt           = PlayerPrefs.GetFloat( Constants.Prefs.TiltPref, 0.5f );
        // A fixed multiplier that is never stored; the Tilt getter scales the saved value by it,
        // so the default 0.5 reads as 0.6.
        _tiltModificator = 1.2f;

        _ruby              = PlayerPrefs.GetInt( Constants.Prefs.RubyPref, 0 );

        _bulletsCount = PlayerPrefs.GetInt( Constants.Prefs.BulletsCountPref, 10 );
        _bulletsDistance = PlayerPrefs.GetFloat( Constants.Prefs.BulletsDistancePref, 2f );
        _bulletsSize = PlayerPrefs.GetFloat( Constants.Prefs.BulletsSizePref, 1f );

        // The enum is saved as its int value, with 0 as the default.
        _crosshairType = (HUD.CrosshairType)PlayerPrefs.GetInt( Constants.Prefs.CrosshairPref, 0 );
        // Booleans are saved as 0/1 ints; Convert.ToBoolean reads any nonzero value as true.
        _isCustomCrosshair = Convert.ToBoolean( PlayerPrefs.GetInt( Constants.Prefs.IsCustomCrosshair, 0 ) );

        // No default is passed, so a missing key reads as 0 and godmode starts off.
        _godmode = Convert.ToBoolean( PlayerPrefs.GetInt(Constants.Prefs.GodmodePref) );
        IsShowIntroMovie = true;

        _zoneChangeDistance = PlayerPrefs.GetFloat(Constants.Prefs.ZoneChangeDistancePref, 2000f);
    }

    private static void ReportAchievementUnlock( IAchievement achievement, bool result )
    {
        Debug.Log( string.Format(  "{0} achievement unlockment: {1}", achievement.id, result ) );
    }

    private static void ReportLeaderboardScore( IScore score, bool result )
    {
        Debug.Log( string.Format( "{0} scored: {1}", score.leaderboardID, result ) );        
    }

    /// <summary>
    /// Сбрасывает все настройки
    /// </summary>
    public static void Reset()
    {
        // Only these setting keys are deleted; keys outside this list, such as the ruby count,
        // weapon flags, achievements and statistics, are kept. Init then reloads the cache, so the
        // deleted settings return to their defaults.
        foreach ( string key in new[] { Constants.Prefs.MusicValuePref, Constants.Prefs.SoundValuePref, Constants.Prefs.TutorialPref, Constants.Prefs.TiltPref, Constants.Prefs.BulletsCountPref, Constants.Prefs.BulletsDistancePref, Constants.Prefs.BulletsSizePref, Constants.Prefs.CrosshairPref, Constants.Prefs.IsCustomCrosshair, Constants.Prefs.GodmodePref, Constants.Prefs.ZoneChangeDistancePref } )
        {
            PlayerPrefs.DeleteKey( key );
        }
        Init();
    }

    public static bool IsMusicEnabled
    {
        // Derived from the volume, so only a volume of exactly 0 counts as disabled.
        get { return MusicVolume > 0; }
    }

    /// <summary>
    /// Громкость звука. Диапазон значений [0;1]
    /// </summary>
    public static float MusicVolume
    {
        get { return _musicVolume; }
        set
        {
            // Clamped to [0,1] before caching and saving, so for example 1.3 is saved as 1.
            _musicVolume = Mathf.Clamp01( value );
            PlayerPrefs.SetFloat( Constants.Prefs.MusicValuePref, _musicVolume );
        }
    }


    /// <summary>
    /// Рубинов 
    /// </summary>
    public static int Ruby
    {
        get { return _ruby; }
        set
        {
            // Cached by Init; ResetProgress clears it, but Reset leaves it, because its key is not
            // in Reset's list.
            _ruby = value;
            PlayerPrefs.SetInt( Constants.Prefs.RubyPref, value );
        }
    }



    public static bool IsSoundEnabled
    {
        get { return SoundVolume > 0; }
    }

    /// <summary>
    /// Громкость звука. Диапазон значений [0;1]
    /// </summary>
    public static float SoundVolume
    {
        get { return _soundVolume; }
        set
        {
            _soundVolume = Mathf.Clamp01( value );
            PlayerPrefs.SetFloat( Constants.Prefs.SoundValuePref, _soundVolume );
        }
    }

    /// <summary>
    /// На какой угол машина должна наклоняться при наклонах телефоны. 
    /// Значение [0;0.5]
    /// </summary>
    public static float Tilt
    {
        get
        {
            // Returns the saved value times _tiltModificator, while the setter saves its input
            // unscaled. A value read here and assigned back therefore grows by a factor of 1.2 on
            // each round trip, e.g. 0.5, then 0.6, then 0.72.
            return _tilt * _tiltModificator;
        }
        set
        {
            _tilt = value;
            PlayerPrefs.SetFloat( Constants.Prefs.TiltPref, value );
        }
    }

    /// <summary>
    /// Включено ли обучение
    /// </summary>
    public static bool Tutorial
    {
        get { return _tutorial; }
        set
        {
            _tutorial = value;
            PlayerPrefs.SetInt( Constants.Prefs.TutorialPref, value ? 1 : 0 );
        }
    }

    /// <summary>
    /// Not saved to PlayerPrefs; Init sets it to true, so it is true again after static
    /// construction, Reset or ResetProgress.
    /// </summary>
    public static bool IsShowIntroMovie { get; set; }
    public static int FPS
    {
        get
        {
            // Computed on every read from the device type: 60 on tablets, 48 otherwise. MainMenu
            // applies it as Application.targetFrameRate.
            if ( DeviceInfo.IsTablet )
            {
                return 60;
            }

            return 48;
        }
    }

    public static void SetPickedWeapon( WeaponPickup weapon )
    {
        // Builds one key per weapon by putting the weapon's object name into the PickedWeapon
        // format and sets it to 1. Only ResetProgress's DeleteAll clears it here.
        PlayerPrefs.SetInt( string.Format( Constants.Prefs.PickedWeapon, weapon.name ), 1 );
    }

    public static bool GetPickedWeapon( WeaponPickup weapon )
    {
        // A missing key reads as 0, so a weapon never picked returns false. This uses the same key
        // format as the string overload, so both agree when the name matches.
        return PlayerPrefs.GetInt( string.Format( Constants.Prefs.PickedWeapon, weapon.name ) ) == 1;
    }

    public static bool GetPickedWeapon( string name )
    {
        return PlayerPrefs.GetInt( string.Format( Constants.Prefs.PickedWeapon, name ) ) == 1;
    }

    public static IEnumerable<WeaponPickup> GetPickedWeapons()
    {
        // Capacity is the full weapon count; the result keeps AllWeapons order and holds only the
        // picked weapons.
        List<WeaponPickup> weapons = new List<WeaponPickup>( CommonResources.Instance.AllWeapons.Count() );

        foreach ( WeaponPickup weapon in CommonResources.Instance.AllWeapons )
        {
            if ( GetPickedWeapon( weapon ) )
            {
                weapons.Add( weapon );
            }
        }

        return weapons;
    }

    public static void SetRounds(string weapon, int count)
    {
        // One key per weapon name from the RoundCount format; GetRounds returns def until a count
        // has been saved for that weapon.
        PlayerPrefs.SetInt(string.Format(Constants.Prefs.RoundCount, weapon), count);
    }

    public static int GetRounds(string weapon, int def)
    {
        return PlayerPrefs.GetInt(string.Format(Constants.Prefs.RoundCount, weapon), def);
    }

    #region Achievments

    /// <summary>
    /// Achievement flags are read from and written to PlayerPrefs on every access, keyed by the
    /// achievement id constants, and an unset key reads as locked. The same pattern repeats for
    /// each flag below.
    /// </summary>
    public static bool Run10000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.Run10000, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.Run10000, Convert.ToInt32( value ) );
        }
    }

    public static bool Run25000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.Run25000, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.Run25000, Convert.ToInt32( value ) );
        }
    }

    public static bool Run50000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.Run50000, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.Run50000, Convert.ToInt32( value ) );
        }
    }

    public static bool Run100000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.Run100000, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.Run100000, Convert.ToInt32( value ) );
        }
    }

    public static bool Kill100EnemyUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.MonstersKilled100, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.MonstersKilled100, Convert.ToInt32( value ) );
        }
    }

    public static bool Kill10EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.MonstersKilledMachete10, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.MonstersKilledMachete10, Convert.ToInt32( value ) );
        }
    }

    public static bool Kill50EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.MonstersKilledMachete50, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.MonstersKilledMachete50, Convert.ToInt32( value ) );
        }
    }

    public static bool Kill100EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.MonstersKilledMachete100, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.MonstersKilledMachete100, Convert.ToInt32( value ) );
        }
    }

    public static bool ShotgunFoundUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.ShotgunFound, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.ShotgunFound, Convert.ToInt32( value ) );
        }
    }

    public static bool GrenadeLauncherFoundUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( Constants.GameCenter.Achievements.GrenadeLauncherFound, 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( Constants.GameCenter.Achievements.GrenadeLauncherFound, Convert.ToInt32( value ) );
        }
    }

    /// <summary>
    /// Constant values returned on each read; nothing here stores or changes them.
    /// </summary>
    public static int ShotgunDistanceAvailability
    {
        get { return 2000; }
    }

    public static int GrenadeDistanceAvailability
    {
        get { return 4000; }
    }

    #endregion

    #region Bonuses

    public static int MaxEnemiesMines
    {
        // Not cached: each read goes to PlayerPrefs, giving 5 until a value is set.
        get { return PlayerPrefs.GetInt( Constants.Prefs.MaxEnemiesMinesPref, 5 ); }
        set { PlayerPrefs.SetInt( Constants.Prefs.MaxEnemiesMinesPref, value ); }
    }

    public static int MaxEnemiesCanyon
    {
        get { return PlayerPrefs.GetInt( Constants.Prefs.MaxEnemiesCanyonPref, 5 ); }
        set { PlayerPrefs.SetInt( Constants.Prefs.MaxEnemiesCanyonPref, value ); }
    }

    #endregion

    /// <summary>
    /// В начале игры колличество пуль находящейхся в обойме взвода
    /// </summary>
    public static int BulletsCount
    {
        get { return _bulletsCount; }
        set
        {
            _bulletsCount = value;
            PlayerPrefs.SetInt( Constants.Prefs.BulletsCountPref, value );
        }
    }

    public static float BulletsDistance
    {
        get { return _bulletsDistance; }
        set
        {
            _bulletsDistance = value;
            PlayerPrefs.SetFloat( Constants.Prefs.BulletsDistancePref, value );
        }
    }

    public static float BulletsSize
    {
        get { return _bulletsSize; }
        set
        {
            _bulletsSize = value;
            PlayerPrefs.SetFloat( Constants.Prefs.BulletsSizePref, value );
        }
    }

    public static HUD.CrosshairType CrosshairType
    {
        get { return _crosshairType; }
        set
        {
            _crosshairType = value;
            PlayerPrefs.SetInt( Constants.Prefs.CrosshairPref, (int)_crosshairType );
        }
    }

    public static bool IsCustomCrosshair
    {
        get { return _isCustomCrosshair; }
        set
        {
            _isCustomCrosshair = value;
            PlayerPrefs.SetInt( Constants.Prefs.IsCustomCrosshair, Convert.ToInt32( value ) );
        }
    }

    public static bool Godmode
    {
        get { return _godmode; }
        set
        {
            _godmode = value;
            PlayerPrefs.SetInt( Constants.Prefs.GodmodePref, Convert.ToInt32( value ) );
        }
    }

	public static int[] BonusFreq
	{
		// Returns a new two-element array on each read, so a caller that changes it does not
		// affect later reads.
		get { return new[] { 1, 3 }; }
	}

	public static float EnemyMultiplier
	{
		get { return 10f; }
	}

	public static float EnemySpeedModifier
	{
		// Starts at 0.5 and rises by 0.05 per 1000 of Game.Distance, capped at 0.8. A distance of
		// 2000 gives 0.6; 6000 or more gives 0.8.
		get { return Mathf.Clamp( 0.5f + Game.Distance / 1000f * 0.05f, 0.5f, 0.8f ); }
	}

    #region Statistic

    public static float MaxDistance
    {
        get { return PlayerPrefs.GetFloat( Constants.GameCenter.Leaderboards.DistanceRun, 0 ); }
        set
        {
            // Keep-higher rule: a write happens only when the value beats the stored best. With
            // 1200 stored, setting 900 leaves 1200. The three records below follow the same rule.
            if ( value > MaxDistance )
            {
                PlayerPrefs.SetFloat( Constants.GameCenter.Leaderboards.DistanceRun, value );
            }
        }
    }

    public static int MaxEnemiesKilled
    {
        get { return PlayerPrefs.GetInt( Constants.GameCenter.Leaderboards.MonstersKilled, 0 ); }
        set
        {
            if ( value > MaxEnemiesKilled )
            {
                PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.MonstersKilled, value );
            }
        }
    }

    public static int MaxEnemiesKilledMachete
    {
        get { return PlayerPrefs.GetInt( Constants.GameCenter.Leaderboards.MonstersKilledMachete, 0 ); }
        set
        {
            if ( value > MaxEnemiesKilledMachete )
            {
                PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.MonstersKilledMachete, value );
            }
        }
    }

    /// <summary>
    /// Собранно рубинов в течении одного рана
    /// </summary>
    public static int RubiesCollected
    {
        get { return PlayerPrefs.GetInt( Constants.GameCenter.Leaderboards.RubiesCollected, 0 ); }
        set
        {
            if ( value > RubiesCollected )
            {
                PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.RubiesCollected, value );
            }
        }
    }
    #endregion

    /// <summary>
    /// Plain totals with no keep-higher check; assignment replaces the saved value, so accumulating
    /// means reading and adding first.
    /// </summary>
    public static float TotalDistance
    {
        get { return PlayerPrefs.GetFloat( Constants.Prefs.TotalDistancePref, 0 ); }
        set { PlayerPrefs.SetFloat( Constants.Prefs.TotalDistancePref, value ); }
    }

    public static int TotalKills
    {
        get { return PlayerPrefs.GetInt( Constants.Prefs.TotalKillsPref, 0 ); }
        set { PlayerPrefs.SetInt( Constants.Prefs.TotalKillsPref, value ); }
    }

    public static int TotalRuns
    {
        get { return PlayerPrefs.GetInt( Constants.Prefs.TotalRunsPref, 0 ); }
        set { PlayerPrefs.SetInt( Constants.Prefs.TotalRunsPref, value ); }
    }

    public static int TotalRubiesCollected
    {
        get { return PlayerPrefs.GetInt( Constants.Prefs.TotalRubiesCollectedPref, 0 ); }
        set { PlayerPrefs.SetInt( Constants.Prefs.TotalRubiesCollectedPref, value ); }
    }

    public static bool ShowAds
    {
        // Uses a literal key with default 1, so ads are shown until turned off.
        get { return PlayerPrefs.GetInt( "AdsShow", 1 ) == 1; }
        set
        {
            PlayerPrefs.SetInt( "AdsShow", value ? 1 : 0 );

            // Turning ads off also destroys the live AdsManager if there is one; turning them back
            // on does not recreate it here.
            if (!value && AdsManager.Instance != null)
            {
                AdsManager.Instance.Destroy();
            }
        }
    }

    public static float ZoneChangeDistance
    {
        get
        {
            // Cached by Init with default 2000; Reset restores that default because its key is in
            // Reset's list.
            return _zoneChangeDistance;
        }
        set
        {
            _zoneChangeDistance = value;
            PlayerPrefs.SetFloat(Constants.Prefs.ZoneChangeDistancePref, value);
        }
    }

    /// <summary>
    /// Сбрасывает статистику
    /// </summary>
    public static void ResetStatistic()
    {
        // Writes 0 instead of deleting the keys; settings, achievement flags and weapon data are
        // left as they are. No cached field holds these values, so no reload is needed.
        PlayerPrefs.SetFloat( Constants.GameCenter.Leaderboards.DistanceRun, 0 );
        PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.MonstersKilled, 0 );
        PlayerPrefs.SetFloat( Constants.Prefs.TotalDistancePref, 0 );
        PlayerPrefs.SetInt( Constants.Prefs.TotalKillsPref, 0 );
        PlayerPrefs.SetInt( Constants.Prefs.TotalRunsPref, 0 );
        PlayerPrefs.SetInt( Constants.Prefs.TotalRubiesCollectedPref, 0 );
        PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.MonstersKilledMachete, 0 );
        PlayerPrefs.SetInt( Constants.GameCenter.Leaderboards.RubiesCollected, 0 );
    }

    /// <summary>
    /// Сбрасывает прогресс.
    /// </summary>
    public static void ResetProgress()
    {
        // Deletes every PlayerPrefs key, including ruby, weapon, achievement and statistic keys;
        // Init then reloads the cached fields so they hold the defaults again.
        PlayerPrefs.DeleteAll();
        Init();
    }
}
