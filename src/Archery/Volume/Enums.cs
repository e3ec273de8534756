/*
 * Shared enums, the Level scene-index constants and the PlayerPose struct used across the game;
 * most are global, and a few sit inside namespaces. DamageType and WSConfigError are flag sets
 * whose members combine with bitwise OR. The Level constants are scene build indices: LevelLoader
 * loads them, and the wave and world menus compute them by arithmetic.
 */
using UnityEngine;

#region Scene Environment

public enum LoopType
{
    None = 0,
    Loop = 1,
    PingPong = 2,
    Yoyo = 3,
}

public enum RicochetType
{
    None = 0,
    Armor = 1,
    Rock = 2,
    Shield = 3,
    Castle = 4,
}

public enum NullColorType
{
    Error,
    Info,
    Warning,
}

/// <summary>
/// These are scene build indices. Wave selection computes levelIndex + LevelOne, and the world menu
/// indexes hasSeenCutscene with levelIndex - 1 - LevelOne. LevelOne through LevelFour must
/// therefore stay consecutive integers.
/// </summary>
public static class Level
{
	public const int Splash = 0;
	public const int Loading = 1;
	public const int World = 2;
	public const int LevelOne = 3;
	public const int LevelTwo = 4;
	public const int LevelThree = 5;
	public const int LevelFour = 6;
}

#endregion

#region Enums

#region Player

#region Bows

/// <summary>
/// None is -1 so that default(BowType), which is 0, is Standard.
/// </summary>
public enum BowType
{
    None = -1,
    Standard = 0,
}

#endregion

#region Arrows

#region Audio

public enum ArrowAudioType
{
    None = 0,
    Equip = 1,
    Nock = 2,
    Draw = 3,
    Loose = 4,
    WeakIdle = 5,
    StrongIdle = 6
}

#endregion

#endregion

#endregion

#region Effects

/// <summary>
/// None is -1, so a zero-initialised EffectType field reads as Explosion, not None.
/// </summary>
public enum EffectType
{
    None = -1,
    Explosion = 0,
    LightningStrike = 1,
    StandardArrowDust = 2,
    CyclopsFootstepEffect = 3,
    MageFireball = 4,
    CyclopsDeathImpactEffect = 5,
    GruntGroundImpactEffect = 6,
    FrostExplosion = 7,
    ArmorRicochet = 8,
    LongShot = 9,
    FireworkSmoke = 10,
    RockImpact = 11,
    CutsceneExplosion = 12,
    MultishotX10 = 13,
	RicochetEffect = 14,
	FungiMine = 15,
	FungiSpores = 16,
	MultishotX3 = 17,
	MultishotX5 = 18,
}

#endregion

#region Entity

#region Damage Type

/// <summary>
/// Each member is a separate bit, so one value can carry several kinds of damage. For example,
/// Physical | Frost is 1 | 8 = 9, and None (0) is the empty set.
/// </summary>
[System.Flags]
public enum DamageType
{
    None        = 0,
    Physical    = 1 << 0,
    Explosive   = 1 << 1,
    Shock       = 1 << 2,
    Frost       = 1 << 3,
    Poison      = 1 << 4,
}

#endregion

#region Mage

public enum MageAudioType
{
    None = 0,
    Thaw = 1,
    FireballSizzle = 2,
    FireballExplosion = 3,
    Appear = 4,
    Disappear = 5,
    DiscoTaunt = 6,
    KissTaunt = 7,
}


#endregion

#endregion

#region Pool

public enum PoolItemNotificationType
{
    None = 0,
    Interface = 1,
    SendMessage = 2,
    BroadcastMessage = 3,
}

#endregion

#region Stats Recorder

public enum StatsNumber
{
    None = 0,
    GruntKills = 1,
    ArmoredGruntKills = 2,
    DynamiteGruntKills = 3,
    MageKills = 4,
    GhostMageKills = 5,
    CyclopsKills = 6,
    ChargerKills = 7,
    AirKills = 8,
    CriticalHits = 9,
    NormalHits = 10,
    RicochetHits = 11,
    ArrowsDribbled = 12,
    TotalArrowsShot = 13,
    PlayerDeaths = 14,
    LongShots = 15,
	MageFireballKills = 16,

}

#endregion

#region Switches

#region Gesture Switch

public enum HaxxisGesture
{
    Center = 0,
    Left = 1,
    Right = 2
}

#endregion

#region Touchpad Switch

/// <summary>
/// NotPressed is -1, so default(TouchPadRegion) is Top.
/// </summary>
public enum TouchPadRegion
{
    NotPressed = -1,
    Top = 0,
    Bottom = 1,
    Left = 2,
    Right = 3,
    Center = 4
}

#endregion

#region Volume

namespace Archery.Volume
{
    public enum VolumeType
    {
        Rectangular,
        Spherical
    }
}

#endregion

#endregion

#region Wave System

namespace Archery.WaveSystem
{

    /// <summary>
    /// Errors accumulate as bits. A system missing both a spawn volume and a path manager reports 1
    /// | 2 = 3, and None means no error.
    /// </summary>
    [System.Flags]
    public enum WSConfigError
    {
        None                = 0,
        MissingSpawnVolume  = 1 << 0,
        MissingPathManager  = 1 << 1,
    }
}

#endregion

#region Arrow HUD

namespace ArrowHUD
{
    /// <summary>
    /// Values rise from bottom to top, so positions can be compared or stepped numerically.
    /// </summary>
    public enum PanelPosition
    {
        GoneBottom = 0,
        Bottom = 1,
        Middle = 2,
        Top = 3,
        GoneTop = 4,
    }

    /// <summary>
    /// Numbering starts at 1, so default(PanelType), which is 0, matches no named member.
    /// </summary>
    public enum PanelType
    {
        Standard = 1,
        Explosive = 2,
        Frost = 3,
        Poison = 4,
        Lightning = 5
    }
}

#endregion

#region Volume Lookup

/// <summary>
/// Each value equals the edge length in pixels, so (int)Size_512x512 gives 512 directly.
/// </summary>
public enum CubemapSize
{
    Size_2048x2048 = 2048,
    Size_1024x1024 = 1024,
    Size_512x512 = 512,
    Size_256x256 = 256,
    Size_64x64 = 64,
    Size_32x32 = 32,
}

#endregion

#region GVR

#region Api

public enum GvrControllerApiStatus
{
    Error = -1,
    Ok = 0,
    Unsupported = 1,
    NotAuthorized = 2,
    Unavailable = 3,
    ApiServiceObsolete = 4,
    ApiClientObsolete = 5,
    ApiMalfunction = 6
}

#endregion

#region Connection State

public enum GvrConnectionState
{
    Disconnected = 0,
    Scanning = 1,
    Connecting = 2,
    Connected = 3,
    Error = 4
}

#endregion

#endregion

#region Common Unity Enums

#region Quality

/// <summary>
/// A higher number means higher quality, so levels can be compared with &lt; and &gt;.
/// </summary>
public enum QualityLevel
{
    Ultra = 5,
    High = 4,
    Good = 3,
    OK = 2,
    Bad = 1,
    Terrible = 0
}

#endregion

#endregion

#endregion // Enums

#region Structs

/// <summary>
/// Position and rotation travel together as one value.
/// </summary>
public struct PlayerPose
{
	public Vector3 position;
	public Quaternion orientation;
}

#endregion // Structures

namespace CodeStage.AdvancedFPSCounter
{
    // keeping it at byte for better editor inspector appearance
    public enum FPSLevel : byte
    {
        Normal = 0,
        Warning = 1,
        Critical = 2
    }
}
