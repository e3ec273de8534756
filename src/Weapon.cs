using System.Collections;
using UnityEngine;

/// <summary>
/// Weapon is a base class for the recommended ammunition based weapons design pattern.
/// </summary>
public class Weapon : MonoBehaviour
{
    #region Events / Delegates

    public delegate void WeaponAction();

    /// <summary>
    /// Called whenever the weapon has attempted to fire and has magazine left to fire.
    /// </summary>
    public event WeaponAction OnFired;

    /// <summary>
    /// Called when this weapon has begun the firing cycle.
    /// </summary>
    public event WeaponAction OnCycle;

    /// <summary>
    /// Called when this weapon is attempting to cycle but currently has an empty magazine.
    /// </summary>
    public event WeaponAction OnCycleOutOfRounds;

    /// <summary>
    /// Called when the weapon is ready to fire again.
    /// </summary>
    public event WeaponAction OnCycled;

    /// <summary>
    /// Called whenever the weapon is reloaded, be that a full reload or a partial reload with limited ammo.
    /// </summary>
    public event WeaponAction OnReload;

    /// <summary>
    /// Called whenever the weapon attempted to reload but does not have a supply capacity.
    /// </summary>
    public event WeaponAction OnReloadOutOfAmmo;

    /// <summary>
    /// Called whenever the weapon attempts to reload but the magazine is already full.
    /// </summary>
    public event WeaponAction OnReloadMagazineFull;

    /// <summary>
    /// Called whenever the weapon is ready to use again.
    /// </summary>
    public event WeaponAction OnReloaded;

    #endregion

    #region Inspector

    public string WeaponName = string.Empty;

    [Multiline]
    public string WeaponDescription = string.Empty;

    /// <summary>
    /// How many rounds of ammunition the weapon has per magazine.
    /// </summary>
    [Tooltip("How many rounds this weapon can fire before needing to be reloaded.")]
    [Header("Weapon Attributes")]
    public uint MagazineCapacity = 1;

    /// <summary>
    /// With infinite magazine capacity the weapon will never need to reload and will always fire. See MagazineCapacity for more information.
    /// </summary>
    [Tooltip("With infinite magazine capacity the weapon will never need to reload and can always fire.")]
    public bool InfiniteMagazine = false;

    /// <summary>
    /// How many rounds of ammunition the weapon has held in reserve.
    /// </summary>
    [Tooltip("How many rounds of ammunition can be held in supply for this weapon.")]
    public uint SupplyCapacity = 0;

    /// <summary>
    /// With infinite supply capacity the weapon will always be able to reload to full ammunition. See SupplyCapacity for more information.
    /// </summary>
    [Tooltip("With infinite supply capacity the weapon will always be able to reload to a full magazine.")]
    public bool InfiniteSupply = true;

    /// <summary>
    /// How many times per second the weapon can cycle, or "fire".
    /// </summary>
    [Tooltip("This is the mechanical rate of fire, or how fast the weapon \"cycles\" (loads, locks, fires, unlocks, ejects). Set to 0 (zero) for immediate cycles, set to \"Infinity\" to never cycle.")]
    public float CyclicRate = 1;

    /// <summary>
    /// How long the reload takes.
    /// </summary>
    [Tooltip("This is the rate of reload, or how fast the weapon converts supply to magazine. Set to 0 (zero) for immediate reloads, set to \"Infinity\" to never reload.")]
    public float ReloadRate = 1;

    #endregion

    #region Properties

    public bool IsCycling
    {
        get { return m_IsCycling; }
    }

    public bool IsReloading
    {
        get { return m_IsReloading; }
    }

    public uint CurrentSupply
    {
        get { return m_CurrentSupply; }
    }

    public uint CurrentMagazine
    {
        get { return m_CurrentMagazine; }
    }
    #endregion

    //------------------------------------//
    //          Protected Members         //
    //------------------------------------//
    #region Cache

    /// <summary>
    /// How many rounds the weapon currently has in its magazine.
    /// </summary>
    protected uint m_CurrentMagazine;

    /// <summary>
    /// How many rounds of ammunitions the weapon currently has held in reserve.
    /// </summary>
    protected uint m_CurrentSupply;

    /// <summary>
    /// Whether or not the weapon is currently ready for another fire cycle.
    /// </summary>
    protected bool m_IsCycling;

    /// <summary>
    /// Whether or not the weapon is currently reloading.
    /// </summary>
    protected bool m_IsReloading;

    #endregion

    #region Unity Implements

    /// <summary>
    /// Starts the weapon up in a working state.
    /// </summary>
    public virtual void Awake()
    {
        // default to a loaded magazine
        m_CurrentMagazine = MagazineCapacity;

        // default to as much room left as there is reserve. 
        m_CurrentSupply = SupplyCapacity;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Attempts to fire the weapon, triggering the "Fired" event.
    /// </summary>
    public virtual void Fire()
    {
        // Fire is ignored while a cycle or reload is running, which is how CyclicRate and
        // ReloadRate limit firing.
        if (m_IsCycling == true ||
            m_IsReloading == true)
        {
            return;
        }

        // An infinite magazine is refilled before firing, so CurrentMagazine stays at capacity.
        if (InfiniteMagazine == true)
        {
            m_CurrentMagazine = MagazineCapacity;

            if (OnFired != null)
            {
                OnFired();
            }
        }
        else if (m_CurrentMagazine > 0)
        {
            // The > 0 check keeps this unsigned count from wrapping. An empty finite magazine
            // raises no OnFired but still starts a reload below.
            m_CurrentMagazine -= 1;

            if (OnFired != null)
            {
                OnFired();
            }
        }

        // attempt to cycle if there are any rounds left, else immediately call the out of ammo event
        if (InfiniteMagazine == false &&
            m_CurrentMagazine == 0)
        {
            // Firing the last round starts a reload instead of a cycle.
            StartCoroutine(Reload());
        }
        else
        {
            StartCoroutine(CycleRound());
        }
    }

    /// <summary>
    /// Attempts to reload the weapon, triggering the "Reload" event.
    /// </summary>
    public virtual IEnumerator Reload()
    {
        // A ReloadRate of Infinity disables reloading entirely.
        if (m_IsReloading == true ||
            ReloadRate == Mathf.Infinity)
        {
            yield break;
        }

        if (InfiniteSupply == false &&
            m_CurrentSupply == 0)
        {
            if (OnReloadOutOfAmmo != null)
            {
                OnReloadOutOfAmmo();
            }

            yield break;
        }

        // This is checked after the supply check, so an empty supply reports out of ammo even when
        // the magazine is full.
        if (m_CurrentMagazine == MagazineCapacity)
        {
            if (OnReloadMagazineFull != null)
            {
                OnReloadMagazineFull();
            }

            yield break;
        }

        // attempt reload, start the timer
        m_IsReloading = true;
        // Rounds left in the magazine are discarded when a reload starts; they are not returned to
        // supply.
        m_CurrentMagazine = 0;

        if (OnReload != null)
        {
            OnReload();
        }

        // A rate of zero still waits until the next frame.
        yield return new WaitForSeconds(ReloadRate);

        // reload complete
        if (InfiniteSupply == true)
        {
            // Infinite supply refills both counts.
            m_CurrentSupply = SupplyCapacity;
            m_CurrentMagazine = MagazineCapacity;
        }
        else if (InfiniteSupply == true ||
            m_CurrentSupply > MagazineCapacity)
        {
            // Only reached when supply exceeds capacity, so the unsigned subtraction cannot go
            // below zero. Supply 10 with capacity 4 leaves 6.
            m_CurrentSupply -= MagazineCapacity;
            m_CurrentMagazine = MagazineCapacity;
        }
        else
        {
            // Supply at or below capacity moves entirely into the magazine. Supply 3 with capacity
            // 4 gives a magazine of 3.
            m_CurrentMagazine = m_CurrentSupply;
            m_CurrentSupply = 0;
        }

        m_IsReloading = false;

        if (OnReloaded != null)
        {
            OnReloaded();
        }
    }

    /// <summary>
    /// Attempts to trigger the weapon's fire cycle, triggering the "Cycle" event.
    /// </summary>
    public virtual IEnumerator CycleRound()
    {
        // With a CyclicRate of Infinity the weapon never enters cycling, so Fire is never blocked
        // by a cycle.
        if (m_IsCycling == true ||
            CyclicRate == Mathf.Infinity)
        {
            yield break;
        }

        if (InfiniteMagazine == false &&
            m_CurrentMagazine == 0)
        {
            if (OnCycleOutOfRounds != null)
            {
                OnCycleOutOfRounds();
            }

            yield break;
        }

        // attempt to fire the weapon
        m_IsCycling = true;

        if (OnCycle != null)
        {
            OnCycle();
        }

        // m_IsCycling stays true for CyclicRate seconds, blocking Fire meanwhile.
        yield return new WaitForSeconds(CyclicRate);

        m_IsCycling = false;
        if (OnCycled != null)
        {
            OnCycled();
        }
    }

    #endregion
}
