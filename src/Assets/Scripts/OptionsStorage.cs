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

    static OptionsStorage()
    {
        Init();
    }

    private static void Init()
    {
        _musicVolume    = PlayerPrefs.GetFloat( "MusicValue", 0.8f );
        _soundVolume    = PlayerPrefs.GetFloat( "SoundValue", 1.0f );
        _tutorial       = PlayerPrefs.GetInt( "Tutorial", 1 ) == 1;
        _tilt           = PlayerPrefs.GetFloat( "Tilt", 0.5f );
        _tiltModificator = 1.2f;

        _ruby              = PlayerPrefs.GetInt( "Ruby", 0 );

        _bulletsCount = PlayerPrefs.GetInt( "BulletsCount", 10 );
        _bulletsDistance = PlayerPrefs.GetFloat( "BulletsDistance", 2f );
        _bulletsSize = PlayerPrefs.GetFloat( "BulletsSize", 1f );

        _crosshairType = (HUD.CrosshairType)PlayerPrefs.GetInt( "Crosshair", 0 );
        _isCustomCrosshair = Convert.ToBoolean( PlayerPrefs.GetInt( "IsCustomCrosshair", 0 ) );

        _godmode = Convert.ToBoolean( PlayerPrefs.GetInt("Godmode") );
        IsShowIntroMovie = true;

        _zoneChangeDistance = PlayerPrefs.GetFloat("ZoneChangeDistance", 2000f);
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
        foreach ( string key in new[] { "MusicValue", "SoundValue", "Tutorial", "Tilt", "BulletsCount", "BulletsDistance", "BulletsSize", "Crosshair", "IsCustomCrosshair", "Godmode", "ZoneChangeDistance" } )
        {
            PlayerPrefs.DeleteKey( key );
        }
        Init();
    }

    public static bool IsMusicEnabled
    {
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
            _musicVolume = Mathf.Clamp01( value );
            PlayerPrefs.SetFloat( "MusicValue", _musicVolume );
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
            _ruby = value;
            PlayerPrefs.SetInt( "Ruby", value );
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
            PlayerPrefs.SetFloat( "SoundValue", _soundVolume );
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
            return _tilt * _tiltModificator;
        }
        set
        {
            _tilt = value;
            PlayerPrefs.SetFloat( "Tilt", value );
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
            PlayerPrefs.SetInt( "Tutorial", value ? 1 : 0 );
        }
    }

    public static bool IsShowIntroMovie { get; set; }
    public static int FPS
    {
        get
        {
            if ( DeviceInfo.IsTablet )
            {
                return 60;
            }

            return 48;
        }
    }

    public static void SetPickedWeapon( WeaponPickup weapon )
    {
        PlayerPrefs.SetInt( string.Format( "Picked_{0}", weapon.name ), 1 );
    }

    public static bool GetPickedWeapon( WeaponPickup weapon )
    {
        return PlayerPrefs.GetInt( string.Format( "Picked_{0}", weapon.name ) ) == 1;
    }

    public static bool GetPickedWeapon( string name )
    {
        return PlayerPrefs.GetInt( string.Format( "Picked_{0}", name ) ) == 1;
    }

    public static IEnumerable<WeaponPickup> GetPickedWeapons()
    {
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
        PlayerPrefs.SetInt(string.Format("RoundCount_{0}", weapon), count);
    }

    public static int GetRounds(string weapon, int def)
    {
        return PlayerPrefs.GetInt(string.Format("RoundCount_{0}", weapon), def);
    }

    #region Achievments

    public static bool Run10000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "10000m_Run", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "10000m_Run", Convert.ToInt32( value ) );
        }
    }

    public static bool Run25000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "25000m_Distance_Run", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "25000m_Distance_Run", Convert.ToInt32( value ) );
        }
    }

    public static bool Run50000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "50000m_Distance_Run", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "50000m_Distance_Run", Convert.ToInt32( value ) );
        }
    }

    public static bool Run100000Unlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "100000m_Distance_Run", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "100000m_Distance_Run", Convert.ToInt32( value ) );
        }
    }

    public static bool Kill100EnemyUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "100_Monsters_Killed", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "100_Monsters_Killed", Convert.ToInt32( value ) );
        }
    }

    public static bool Kill10EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "10_Monsters_Killed_with_Machete", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "10_Monsters_Killed_with_Machete", Convert.ToInt32( value ) );
        }
    }

    public static bool Kill50EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "50_Monsters_Killed_with_Machete", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "50_Monsters_Killed_with_Machete", Convert.ToInt32( value ) );
        }
    }

    public static bool Kill100EnemyMacheteUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "100_Monsters_Killed_with_Machete", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "100_Monsters_Killed_with_Machete", Convert.ToInt32( value ) );
        }
    }

    public static bool ShotgunFoundUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "Shotgun_Found", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "Shotgun_Found", Convert.ToInt32( value ) );
        }
    }

    public static bool GrenadeLauncherFoundUnlocked
    {
        get { return Convert.ToBoolean( PlayerPrefs.GetInt( "Grenade_Launcher_Found", 0 ) ); }
        set
        {
            PlayerPrefs.SetInt( "Grenade_Launcher_Found", Convert.ToInt32( value ) );
        }
    }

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
        get { return PlayerPrefs.GetInt( "MaxEnemiesMines", 5 ); }
        set { PlayerPrefs.SetInt( "MaxEnemiesMines", value ); }
    }

    public static int MaxEnemiesCanyon
    {
        get { return PlayerPrefs.GetInt( "MaxEnemiesCanyon", 5 ); }
        set { PlayerPrefs.SetInt( "MaxEnemiesCanyon", value ); }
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
            PlayerPrefs.SetInt( "BulletsCount", value );
        }
    }

    public static float BulletsDistance
    {
        get { return _bulletsDistance; }
        set
        {
            _bulletsDistance = value;
            PlayerPrefs.SetFloat( "BulletsDistance", value );
        }
    }

    public static float BulletsSize
    {
        get { return _bulletsSize; }
        set
        {
            _bulletsSize = value;
            PlayerPrefs.SetFloat( "BulletsSize", value );
        }
    }

    public static HUD.CrosshairType CrosshairType
    {
        get { return _crosshairType; }
        set
        {
            _crosshairType = value;
            PlayerPrefs.SetInt( "Crosshair", (int)_crosshairType );
        }
    }

    public static bool IsCustomCrosshair
    {
        get { return _isCustomCrosshair; }
        set
        {
            _isCustomCrosshair = value;
            PlayerPrefs.SetInt( "IsCustomCrosshair", Convert.ToInt32( value ) );
        }
    }

    public static bool Godmode
    {
        get { return _godmode; }
        set
        {
            _godmode = value;
            PlayerPrefs.SetInt( "Godmode", Convert.ToInt32( value ) );
        }
    }

	public static int[] BonusFreq
	{
		get { return new[] { 1, 3 }; }
	}

	public static float EnemyMultiplier
	{
		get { return 10f; }
	}

	public static float EnemySpeedModifier
	{
		get { return Mathf.Clamp( 0.5f + Game.Distance / 1000f * 0.05f, 0.5f, 0.8f ); }
	}

    #region Statistic

    public static float MaxDistance
    {
        get { return PlayerPrefs.GetFloat( "Distance_Run", 0 ); }
        set
        {
            if ( value > MaxDistance )
            {
                PlayerPrefs.SetFloat( "Distance_Run", value );
            }
        }
    }

    public static int MaxEnemiesKilled
    {
        get { return PlayerPrefs.GetInt( "Monsters_Killed", 0 ); }
        set
        {
            if ( value > MaxEnemiesKilled )
            {
                PlayerPrefs.SetInt( "Monsters_Killed", value );
            }
        }
    }

    public static int MaxEnemiesKilledMachete
    {
        get { return PlayerPrefs.GetInt( "Monsters_Killed_with_Machete", 0 ); }
        set
        {
            if ( value > MaxEnemiesKilledMachete )
            {
                PlayerPrefs.SetInt( "Monsters_Killed_with_Machete", value );
            }
        }
    }

    /// <summary>
    /// Собранно рубинов в течении одного рана
    /// </summary>
    public static int RubiesCollected
    {
        get { return PlayerPrefs.GetInt( "Rubies_Collected ", 0 ); }
        set
        {
            if ( value > RubiesCollected )
            {
                PlayerPrefs.SetInt( "Rubies_Collected ", value );
            }
        }
    }
    #endregion

    public static float TotalDistance
    {
        get { return PlayerPrefs.GetFloat( "TotalDistance", 0 ); }
        set { PlayerPrefs.SetFloat( "TotalDistance", value ); }
    }

    public static int TotalKills
    {
        get { return PlayerPrefs.GetInt( "TotalKills", 0 ); }
        set { PlayerPrefs.SetInt( "TotalKills", value ); }
    }

    public static int TotalRuns
    {
        get { return PlayerPrefs.GetInt( "TotalRuns", 0 ); }
        set { PlayerPrefs.SetInt( "TotalRuns", value ); }
    }

    public static int TotalRubiesCollected
    {
        get { return PlayerPrefs.GetInt( "TotalRubiesCollected", 0 ); }
        set { PlayerPrefs.SetInt( "TotalRubiesCollected", value ); }
    }

    public static bool ShowAds
    {
        get { return PlayerPrefs.GetInt( "AdsShow", 1 ) == 1; }
        set
        {
            PlayerPrefs.SetInt( "AdsShow", value ? 1 : 0 );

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
            return _zoneChangeDistance;
        }
        set
        {
            _zoneChangeDistance = value;
            PlayerPrefs.SetFloat("ZoneChangeDistance", value);
        }
    }

    /// <summary>
    /// Сбрасывает статистику
    /// </summary>
    public static void ResetStatistic()
    {
        PlayerPrefs.SetFloat( "Distance_Run", 0 );
        PlayerPrefs.SetInt( "Monsters_Killed", 0 );
        PlayerPrefs.SetFloat( "TotalDistance", 0 );
        PlayerPrefs.SetInt( "TotalKills", 0 );
        PlayerPrefs.SetInt( "TotalRuns", 0 );
        PlayerPrefs.SetInt( "TotalRubiesCollected", 0 );
        PlayerPrefs.SetInt( "Monsters_Killed_with_Machete", 0 );
        PlayerPrefs.SetInt( "Rubies_Collected ", 0 );
    }

    /// <summary>
    /// Сбрасывает прогресс.
    /// </summary>
    public static void ResetProgress()
    {
        PlayerPrefs.DeleteAll();
        Init();
    }
}
