/*
 * Singleton that owns the player's arrow quiver and bow list and drives the equipped bow from
 * player input. Input events only set flags; a coroutine started in Start reads them each frame
 * and, in priority order, switches bow, switches arrow type or reloads, waiting on nested arm and
 * bow routines, then feeds the charge and fire state to the bow. Selection queues an index that
 * the loop later applies, so current and queued indices differ until a switch finishes. Counts and
 * unlocks are saved and restored for every quiver slot after the first, and shots reported by the
 * bow decrement the matching slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponController : MonoBehaviour
{
    public float swapDelay = 0.5f;

    /// <summary>
    /// Prefixed to this class's error and warning messages.
    /// </summary>
    public const string logPrefix = "<color=#AA6633>Weapon Controller:</color> ";
    /// <summary>
    /// These names are hashed once in Awake; the arm animations always play on layer 0.
    /// </summary>
    public const string armSpeedParameterName = "ArmSpeed";
    public const string putArmUpStateName = "PutArmUp";
    public const string putArmDownStateName = "PutArmDown";
    public const int armDefaultLayer = 0;

    /// <summary>
    /// The weapon controller has loaded a type of arrow from the quiver.
    /// </summary>
    public static Action<Arrow.Type> LoadedArrow;
    /// <summary>
    /// Raised after a shot from the equipped bow has taken one arrow from a slot whose count was
    /// above zero.
    /// </summary>
    public static Action OnArrowShot;


    /// <summary>
    /// Set in Awake from whether the active scene's build index equals Level.World; CheatArrows
    /// does nothing while it is true.
    /// </summary>
    public bool isInWorld { get; private set; }

    /// <summary>
    /// The first controller to awake; any later one destroys its own game object.
    /// </summary>
    public static WeaponController Instance { get; private set; }

    public Animator armAnimator;

    /// <summary>
    /// Used both as the wait and, inverted, as the animator speed: 0.5 gives speed 2 and a
    /// half-second wait.
    /// </summary>
    [SerializeField]
    private float armUpTime = 1;
    [SerializeField]
    private float armDownTime = 1;

    /// <summary>
    /// How many different types and counts of ammo the player has.
    /// </summary>
    [SerializeField]
    private List<ArrowInfo> m_Quiver;

    [SerializeField]
    private List<BowInfo> m_Bows;

    public List<ArrowInfo> quiver
    {
        get
        {
            return m_Quiver;
        }
    }

    public List<BowInfo> bows
    {
        get
        {
            return m_Bows;
        }
    }

    /// <summary>
    /// -1 means nothing applied yet; since the queued indices start at 0, the first passes of the
    /// update loop switch to bow 0 and then to quiver slot 0.
    /// </summary>
    private int m_CurrentArrowIndex = -1;
    private int m_CurrentBowIndex = -1;

    /// <summary>
    /// An easy lookup for the index of an arrow in the quiver.
    /// </summary>
    private readonly Dictionary<Arrow.Type, int> m_QuiverIndices = new Dictionary<Arrow.Type, int>();
    /// <summary>
    /// Maps each bow type to the first list index holding it, built in Awake.
    /// </summary>
    private readonly Dictionary<BowType, int> m_BowIndices = new Dictionary<BowType, int>();

    /// <summary>
    /// Input from the player.
    /// </summary>
    [SerializeField]
    private WeaponInput m_WeaponInput;

    /// <summary>
    /// Index of the queued arrow type in the quiver.
    /// </summary>
    private int m_QueuedArrowIndex;

    /// <summary>
    /// Index of the queued bow in the bows list.
    /// </summary>
    private int m_QueuedBowIndex;

    /// <summary>
    /// The actively used bow.
    /// </summary>
    private BowBase m_CurrentBow;

    private int m_ArmSpeedParameterHash;
    private int m_PutArmUpStateHash;
    private int m_PutArmDownStateHash;

    /// <summary>
    /// Set by input events and read by UpdateRoutine; m_Fire stays true until the next press clears
    /// it, and m_NextArrow is cleared by SelectNextArrow.
    /// </summary>
    private bool m_Charging;
    private bool m_Fire;
    private bool m_NextArrow;

    /// <summary>
    /// Passed inverted to the bow as its permission to shoot, while charging still runs.
    /// </summary>
    public bool shootingDisabled
    {
        get;
        set;
    }

    /// <summary>
    /// Returns null and logs an error for a type absent from the quiver.
    /// </summary>
    public ArrowInfo GetArrowInfo(Arrow.Type type)
    {
        int arrowIndex;
        if (m_QuiverIndices.TryGetValue(type, out arrowIndex) == true)
        {
            return quiver[arrowIndex];
        }
        else
        {
            Debug.LogError(logPrefix + "No index for arrow type " + type);
            return null;
        }
    }

    /// <summary>
    /// Goes through the Count setter, so change listeners fire; on an infinite slot the getter
    /// reads 10, so the stored count becomes 11 until its next read.
    /// </summary>
    public void AddArrowOfType(Arrow.Type type)
    {
        int arrowIndex;
        if (m_QuiverIndices.TryGetValue(type, out arrowIndex) == true)
        {
            quiver[arrowIndex].Count++;
        }
        else
        {
            Debug.LogError(logPrefix + "No index for arrow type " + type);
        }
    }

    /// <summary>
    /// Reports the queued type, not the loaded one; an out-of-range index such as -1 yields None.
    /// </summary>
    public Arrow.Type GetCurrentType()
    {
        if (m_QueuedArrowIndex < 0 ||
            m_QueuedArrowIndex >= quiver.Count)
        {
            return Arrow.Type.None;
        }

        return quiver[m_QueuedArrowIndex].type;
    }

    #region Unity Implements

    /// <summary>
    /// Later instances stop here before building the lookups. For duplicate types the first slot
    /// keeps the index, so later slots of that type cannot be reached by type.
    /// </summary>
    private void Awake()
    {
        // FUNCTIONALITY
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        if (SceneManager.GetActiveScene().buildIndex == Level.World)
        {
            isInWorld = true;
        }
        else
        {
            isInWorld = false;
        }

        m_ArmSpeedParameterHash = Animator.StringToHash(armSpeedParameterName);
        m_PutArmUpStateHash = Animator.StringToHash(putArmUpStateName);
        m_PutArmDownStateHash = Animator.StringToHash(putArmDownStateName);

        for (int i = 0; i < quiver.Count; i++)
        {
            ArrowInfo quiverSlot = quiver[i];
            if (m_QuiverIndices.ContainsKey(quiverSlot.type) == true)
            {
                Debug.LogWarning(logPrefix + "Quiver has duplicate arrow types");
                continue;
            }

            m_QuiverIndices.Add(quiverSlot.type, i);
        }

        for (int i = 0; i < bows.Count; i++)
        {
            BowInfo bowSlot = bows[i];
            if (m_BowIndices.ContainsKey(bowSlot.type) == true)
            {
                Debug.LogWarning(logPrefix + "Bows has duplicate bow types");
                continue;
            }

            m_BowIndices.Add(bowSlot.type, i);
        }
    }

    /// <summary>
    /// m_WeaponInput must be assigned, since it is dereferenced here; BowShot is static, so shots
    /// from any bow arrive and OnBowShot filters them.
    /// </summary>
    private void OnEnable()
    {
        BowBase.BowShot += OnBowShot;

        m_WeaponInput.OnNextArrow += OnNextArrow;
        m_WeaponInput.OnDown += OnDown;
        m_WeaponInput.OnUp += OnUp;
        m_WeaponInput.OnFire += OnFire;
    }

    private void OnBowShot(BowBase bow, Arrow arrow)
    {
        // Shots from a bow other than the equipped one are rejected.
        if (arrow == null || bow != m_CurrentBow)
        {
            Debug.LogError(logPrefix + "Invalid OnBowShot recieved");
            return;
        }

        int arrowIndex;
        // A zero count is not decremented, so the unsigned count never wraps; an infinite slot
        // reads 10, is written back as 9, then reads 10 again.
        if (m_QuiverIndices.TryGetValue(arrow.arrowType, out arrowIndex) == true &&
            quiver[arrowIndex].Count > 0)
        {
            quiver[arrowIndex].Count--;

            if (OnArrowShot != null)
            {
                OnArrowShot();
            }
        }
    }

    private void OnDisable()
    {
        // Must mirror OnEnable, or the static BowShot event keeps calling into a disabled
        // controller.
        BowBase.BowShot -= OnBowShot;

        m_WeaponInput.OnNextArrow -= OnNextArrow;
        m_WeaponInput.OnUp -= OnUp;
        m_WeaponInput.OnDown -= OnDown;
        m_WeaponInput.OnFire -= OnFire;
    }

    private void Start()
    {
        StartCoroutine(UpdateRoutine());
    }

    private void OnNextArrow()
    {
        m_NextArrow = true;
    }

    /// <summary>
    /// A new press clears any fire request left from the previous release.
    /// </summary>
    private void OnDown()
    {
        m_Charging = true;
        m_Fire = false;
    }

    private void OnUp()
    {
        m_Charging = false;
    }

    private void OnFire()
    {
        m_Fire = true;
    }
    #endregion

    /// <summary>
    /// Unlocks the type, then adds one arrow per second, passing the number still to award to the
    /// optional displays: for count 3 they receive 2, 1, then 0.
    /// </summary>
    public IEnumerator UpdateArrowCount(Arrow.Type arrowType, uint count, NewArrowSign newArrowController = null, InventoryUpdate inventory = null)
    {
        if (count > 0)
        {
            GetArrowInfo(arrowType).IsUnlocked = true;
            for (int i = 0; i < count; i++)
            {
                AddArrowOfType(arrowType);
                uint currentcount = (uint)(count - (i + 1));
                if (newArrowController != null)
                {
                    newArrowController.SetContent(arrowType, currentcount);
                }
                if (inventory != null)
                {
                    inventory.UpdateContent(arrowType, currentcount);
                }
                InventoryCues.Instance.PlayAward(arrowType);
                yield return new WaitForSeconds(1);
            }
        }
    }

    private IEnumerator UpdateRoutine()
    {
        // frame out late start
        yield return null;

        // The charge target is only ever 1 while the button is held, or 0 otherwise.
        float currentCharge = 0;
        while (true)
        {
            if (m_NextArrow == true)
            {
                SelectNextArrow();
            }

            if (m_Charging == true)
            {
                currentCharge = 1;
            }
            else
            {
                currentCharge = 0;
            }

            // Only one of bow switch, arrow switch or reload runs per pass, in that priority; a
            // bow switch sets the current arrow index to -1, so the next pass performs an arrow
            // switch.
            if (m_CurrentBowIndex != m_QueuedBowIndex)
            {
                if (m_CurrentBow != null)
                {
                    // Yielding an IEnumerator makes Unity run it as a nested coroutine and wait
                    // until it finishes.
                    yield return m_CurrentBow.UnchargeRoutine();
                }

                yield return SwitchBowRoutine();

                // Dropped so the bow gets no charge right after a switch, even if the button is
                // still held.
                currentCharge = 0;
            }
            else if (m_CurrentArrowIndex != m_QueuedArrowIndex)
            {
                if (m_CurrentBow != null)
                {
                    if (LoadedArrow != null)
                    {
                        // Announces the queued type before the old arrow is uncharged.
                        LoadedArrow(GetArrowInfo(GetCurrentType()).type);
                    }
                    yield return m_CurrentBow.UnchargeRoutine();
                }

                yield return SwitchArrowRoutine();

                currentCharge = 0;
            }
            else if (m_CurrentBow != null && m_CurrentBow.bowArrowState != BowBase.BowArrowState.Loaded)
            {
                if (m_CurrentBow != null)
                {
                    yield return m_CurrentBow.UnchargeRoutine();
                }

                yield return TryToLoadCurrentArrowTypeRoutine();

                currentCharge = 0;
            }

            if (m_CurrentBow != null)
            {
                // Called every pass, with the fire flag as last set by input.
                m_CurrentBow.UpdateCharge(currentCharge, m_Fire, shootingDisabled == false);
            }

            yield return null;
        }
    }

    /// <summary>
    /// With no animator there is no wait at all.
    /// </summary>
    private IEnumerator PutArmDownRoutine()
    {
        if (armAnimator != null)
        {
            armAnimator.SetFloat(m_ArmSpeedParameterHash, 1f / armDownTime);
            armAnimator.Play(m_PutArmDownStateHash, armDefaultLayer);

            yield return new WaitForSeconds(armDownTime);
        }
    }

    private IEnumerator PutArmUpRoutine()
    {
        if (armAnimator != null)
        {
            armAnimator.SetFloat(m_ArmSpeedParameterHash, 1f / armUpTime);
            armAnimator.Play(m_PutArmUpStateHash, armDefaultLayer);

            yield return new WaitForSeconds(armUpTime);
        }
    }

    /// <summary>
    /// Order matters: arm down, stash the old bow, take the queued bow only if its index is in
    /// range and unlocked, equip it, record the index, then arm up. An index of -1 from
    /// SelectBow(None) leaves no bow equipped.
    /// </summary>
    private IEnumerator SwitchBowRoutine()
    {
        if (m_CurrentBow != null)
        {
            // bow play "put down" anim
            yield return PutArmDownRoutine();
        }

        // cache
        int bowIndexCache = m_QueuedBowIndex;

        // goodbye old friend
        if (m_CurrentBow != null)
        {
            m_CurrentBow.StashBow();
            m_CurrentBow = null;
        }

        // only set a new bow if it's a real index
        if (bowIndexCache >= 0 &&
            bowIndexCache < bows.Count)
        {
            BowInfo bowInfo = bows[bowIndexCache];
            if (bowInfo.isUnlocked == true)
            {
                m_CurrentBow = bowInfo.bowInstance;
            }
        }

        if (m_CurrentBow != null)
        {
            m_CurrentBow.EquipBow();
        }

        // we've now derefereced the old bow, so the index of the old bow is no longer valid
        m_CurrentBowIndex = bowIndexCache;

        // reset the arrow index
        m_CurrentArrowIndex = -1;

        if (m_CurrentBow != null)
        {
            // play bw "put up" anim
            yield return PutArmUpRoutine();
        }
    }

    /// <summary>
    /// Unloads whatever is on the bow, then loads the queued type if it reads unlocked and has
    /// arrows, pointing the trajectory preview at that type's renderer and marker; otherwise loads
    /// None. The index is recorded even with no bow, so the switch is not retried.
    /// </summary>
    private IEnumerator SwitchArrowRoutine()
    {
        if (m_CurrentBow != null)
        {
            // bow play "put down" anim if its loaded
            if (m_CurrentBow.bowArrowState != BowBase.BowArrowState.Unloaded)
            {
                yield return m_CurrentBow.UnloadArrowRoutine();
            }

            // load new arrow from the quiver
            ArrowInfo arrowInfo = GetArrowInfo(GetCurrentType());
            if (arrowInfo != null &&
                arrowInfo.IsUnlocked == true &&
                arrowInfo.Count > 0)
            {
                yield return m_CurrentBow.LoadArrowRoutine(arrowInfo.type);

                m_CurrentBow.bowTrajectory.SetTarget(arrowInfo.aimPointHolder);
                m_CurrentBow.bowTrajectory.SetTrajectoryLineRenderer(arrowInfo.trajectoryRenderer);
            }
            else
            {
                yield return m_CurrentBow.LoadArrowRoutine(Arrow.Type.None);
            }
        }

        m_CurrentArrowIndex = m_QueuedArrowIndex;
    }

    /// <summary>
    /// With a valid current slot that still has arrows it reloads the same type; otherwise it
    /// queues Standard, which the next loop pass applies as an arrow switch. An index of -1 does
    /// nothing.
    /// </summary>
    private IEnumerator TryToLoadCurrentArrowTypeRoutine()
    {
        int arrowIndexCache = m_CurrentArrowIndex;
        if (arrowIndexCache >= 0 && arrowIndexCache < quiver.Count)
        {
            ArrowInfo arrowInfo = null;
            arrowInfo = quiver[arrowIndexCache];

            if (arrowInfo != null &&
                arrowInfo.IsUnlocked == true &&
                arrowInfo.Count > 0)
            {
                // there is still remaining ammo, so reload
                yield return m_CurrentBow.LoadArrowRoutine(arrowInfo.type);
                m_CurrentArrowIndex = arrowIndexCache;
            }
            else
            {
                // no remaining ammo, select next arrow
                SelectArrow(Arrow.Type.Standard);
            }
        }
    }

    /// <summary>
    /// Walks forward from the queued slot, wrapping around, for at most quiver.Count steps until a
    /// slot reads unlocked and non-empty. With 4 slots, queued 1 and slots 2 and 3 locked, it
    /// checks 2, 3, then stops at 0. If none qualifies the scan ends back on the start slot and
    /// only the empty sound plays.
    /// </summary>
    private void SelectNextArrow()
    {
        // find an arrow that is unlocked and non-zero. If all else fails give the player a standard arrow
        int initialArrowIndex = m_QueuedArrowIndex;
        int currentArrowIndex = m_QueuedArrowIndex;

        ArrowInfo arrowSelection;
        int attempts = 0;
        do
        {
            currentArrowIndex = (currentArrowIndex + 1) % quiver.Count;
            arrowSelection = quiver[currentArrowIndex];
            attempts++;
        }
        while ((arrowSelection.IsUnlocked == false || arrowSelection.Count == 0) && attempts < quiver.Count);

        if (initialArrowIndex != currentArrowIndex)
        {
            arrowSelection.IsSelected = true;

            ArrowInfo originalSelection = quiver[initialArrowIndex];
            originalSelection.IsSelected = false;

            InventoryCues.Instance.PlaySwap();
            m_QueuedArrowIndex = currentArrowIndex;
        }
        else
        {
            AudioEffectsPlayer.Instance.PlayEmptyInventory();
        }

        // The log is skipped while the profiler is recording.
        if (Debug.isDebugBuild && Profiler.enabled == false)
        {
            Debug.Log("Final arrow asset is " + m_QueuedArrowIndex);
        }

        m_NextArrow = false;
    }

    /// <summary>
    /// Counts are restored before unlocks.
    /// </summary>
    public void DeserializeArrows()
    {
        Save currentSave = SaveController.GetCurrentSave();
        DeserializeCounts(currentSave.arrows);
        DeserializeUnlocks(currentSave.unlockedArrows);
    }

    /// <summary>
    /// An unknown type is ignored and the queue stays as it was.
    /// </summary>
    public void SelectArrow(Arrow.Type arrowType)
    {
        int arrowIndex;
        if (m_QuiverIndices.TryGetValue(arrowType, out arrowIndex) == true)
        {
            // cache
            int originalArrowIndex = m_QueuedArrowIndex;

            // new
            m_QueuedArrowIndex = arrowIndex;
            ArrowInfo newArrow = quiver[m_QueuedArrowIndex];
            newArrow.IsSelected = true;

            // old
            ArrowInfo oldArrow = quiver[originalArrowIndex];
            oldArrow.IsSelected = false;
        }
    }

    /// <summary>
    /// None queues index -1, which unequips; a type missing from the list leaves the queue
    /// unchanged.
    /// </summary>
    public void SelectBow(BowType bowType)
    {
        if (bowType == BowType.None)
        {
            m_QueuedBowIndex = -1;
        }
        else
        {
            int bowIndex;
            if (m_BowIndices.TryGetValue(bowType, out bowIndex) == true)
            {
                m_QueuedBowIndex = bowIndex;
            }
        }
    }

    /// <summary>
    /// Works only outside the world scene; infinite slots then always read a count of 10.
    /// </summary>
    public void CheatArrows()
    {
        if (isInWorld == true)
        {
            return;
        }

        quiver.ForEach((ArrowInfo info) =>
        {
            info.IsUnlocked = true;
            info.IsInfinite = true;
        });
    }

    /// <summary>
    /// Slot 0 is excluded: slot i goes to element i - 1, so a 5-slot quiver fills all 4 entries. It
    /// stores the raw unlock flag, not IsUnlocked, which also reads false for greyed-out slots.
    /// </summary>
    public bool[] GetSerializableUnlockStates()
    {
        bool[] states = new bool[4];
        for (int i = 1; i < quiver.Count; i++)
        {
            states[i - 1] = quiver[i].isUnlocked;
        }
        return states;
    }

    /// <summary>
    /// Same slot mapping as the unlock states; an infinite slot is saved as 10.
    /// </summary>
    public uint[] GetSerializableArrowCounts()
    {
        uint[] counts = new uint[4];
        for (int i = 1; i < quiver.Count; i++)
        {
            counts[i - 1] = quiver[i].Count;
        }
        return counts;
    }

    /// <summary>
    /// Inverse of the save mapping: element i is written to slot i + 1, leaving slot 0 unchanged.
    /// </summary>
    private void DeserializeCounts(uint[] counts)
    {
        for (int i = 0; i < counts.Length; i++)
        {
            quiver[i + 1].Count = counts[i];
        }
    }

    /// <summary>
    /// Writes through IsUnlocked, so change listeners fire for each restored slot.
    /// </summary>
    private void DeserializeUnlocks(bool[] unlocks)
    {
        for (int i = 0; i < unlocks.Length; i++)
        {
            quiver[i + 1].IsUnlocked = unlocks[i];
        }
    }

    /// <summary>
    /// Per-type quiver slot; every setter notifies OnArrowInfoChanged with the raw unlock flag,
    /// greyed-out state, selected flag and count, in that order.
    /// </summary>
    [System.Serializable]
    public class ArrowInfo
    {
        public Action<bool, bool, bool, uint> OnArrowInfoChanged;

        [SerializeField]
        private Arrow.Type m_Type;
        [SerializeField]
        private LineRenderer m_TrajectoryRenderer;

        [SerializeField]
        private GameObject m_AimPointHolder;

        [SerializeField]
        private bool m_IsInfinite;

        // Whether or not the player has even procured this arrow
        [SerializeField]
        private bool m_IsUnlocked;

        // Whether this arrow is currently the top of the loadout but cannot be loaded (such as when out of ammo)
        [SerializeField]
        private bool m_IsSelected;

        /// <summary>
        /// Stored as an obscured unsigned integer rather than a plain uint.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt count = 0;

        /// <summary>
        /// Shared by every slot.
        /// </summary>
        private static bool standardOnly = false;

        public Arrow.Type type
        {
            get { return m_Type; }
        }

        public LineRenderer trajectoryRenderer { get { return m_TrajectoryRenderer; } }

        public GameObject aimPointHolder { get { return m_AimPointHolder; } }

        /// <summary>
        /// Raw unlock flag; the public IsUnlocked combines it with the greyed-out state.
        /// </summary>
        public bool isUnlocked {
            get 
            { 
                return m_IsUnlocked; 
            }
            private set
            {
                m_IsUnlocked = value;
            }
        }

        /// <summary>
        /// True in standard-only mode for any non-standard type, or whenever the count reads 0.
        /// </summary>
        private bool isGreyedOut
        {
            get { return (StandardOnly && (this.type != Arrow.Type.Standard)) || this.Count == 0; }
        }

        /// <summary>
        /// The setter re-notifies every slot in the singleton's quiver, so
        /// WeaponController.Instance must exist.
        /// </summary>
        public static bool StandardOnly
        {
            get { return standardOnly; }
            set
            {
                standardOnly = value;
                for (int i = 0; i < WeaponController.Instance.quiver.Count; i++) {
                    ArrowInfo info = WeaponController.Instance.quiver[i];
                    if (info.OnArrowInfoChanged != null)
                    {
                        info.OnArrowInfoChanged(info.isUnlocked, info.isGreyedOut, info.m_IsSelected, info.Count);
                    }
                }
            }
        }
        /// <summary>
        /// Reads false for greyed-out slots, so an empty arrow counts as locked to the selection
        /// and loading checks; the setter writes only the raw flag.
        /// </summary>
        public bool IsUnlocked
        {
            get { return this.isUnlocked && !this.isGreyedOut; }
            set
            {
                this.isUnlocked = value;
                if (OnArrowInfoChanged != null)
                {
                    OnArrowInfoChanged(this.isUnlocked, this.isGreyedOut, this.m_IsSelected, this.Count);
                }
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                if (OnArrowInfoChanged != null)
                {
                    OnArrowInfoChanged(this.isUnlocked, this.isGreyedOut, this.m_IsSelected, this.Count);
                }
            }
        }

        /// <summary>
        /// How many of this type do they currently have.
        /// </summary>
        public uint Count
        {
            get
            {
                // An infinite slot overwrites its stored count with 10 on every read, so spending
                // one leaves 9 only until the next read.
                if (m_IsInfinite)
                {
                    this.count = 10;
                }
                return this.count;
            }
            set
            {
				this.count = value;
                if (OnArrowInfoChanged != null)
                {
                    OnArrowInfoChanged(this.isUnlocked, this.isGreyedOut, this.m_IsSelected, this.Count);
                }
            }
        }

        /// <summary>
        /// Write-only; its effect shows through Count.
        /// </summary>
        public bool IsInfinite
        {
            set
            {
                m_IsInfinite = value;
                if (OnArrowInfoChanged != null)
                {
                    OnArrowInfoChanged(this.isUnlocked, this.isGreyedOut, this.m_IsSelected, this.Count);
                }
            }
        }
    }

    /// <summary>
    /// A bow type and whether or not its unlocked.
    /// </summary>
    [Serializable]
    public class BowInfo
    {
        /// <summary>
        /// Serialized bow slot holding the type, the bow component to equip and the unlock flag,
        /// all read-only from code.
        /// </summary>
        [SerializeField]
        private BowType m_Type;

        [SerializeField]
        private BowBase m_BowInstance;

        [SerializeField]
        private bool m_IsUnlocked;

        public BowType type
        {
            get { return m_Type; }
        }

        public BowBase bowInstance
        {
            get
            {
                return m_BowInstance;
            }
        }

        public bool isUnlocked
        {
            get { return m_IsUnlocked; }
        }
    }
}
