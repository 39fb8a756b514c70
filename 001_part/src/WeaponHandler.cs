/*
 * Keeps a networked unit's weapons in step across peers. The server adds and removes model names
 * in a synced list and sets a synced selected index. Each peer spawns those names into the weapons
 * list and a matching weaponDataList entry, at the same position. When the index changes, the old
 * weapon is hidden, the new one is shown and initialised, and a weapon-changed event may be
 * raised. Firing runs as one coroutine: it waits the aim time, then fires at the owner's target at
 * the weapon's fire rate until stopped or refused by the gate. OnEnable and OnDisable do nothing
 * until Initialize has run once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public partial class WeaponHandler : NetworkBehaviour
{
    private readonly NetworkList<FixedString32Bytes> syncedWeaponModels = new();
    /// <summary>
    /// weapons and weaponDataList are always added to and removed from together, so one index
    /// refers to the same weapon in both.
    /// </summary>
    public readonly List<Weapon> weapons = new List<Weapon>();
    private readonly List<WeaponData> weaponDataList = new List<WeaponData>();
    /// <summary>
    /// -1 means no weapon is selected. AddWeapon sets it to 0 when the first weapon arrives.
    /// </summary>
    private readonly NetworkVariable<int> selectedWeaponIndex = new(-1);

    [Header("Weapon Positions")]
    [SerializeField] private Transform leftWeaponSlot;
    [SerializeField] private Transform rightWeaponSlot;
    [SerializeField] private Transform centreWeaponSlot;

    [Header("Events")]
    [SerializeField] private GameEvent weaponChangedEvent;

    // Coroutines
    private Coroutine firingCoroutine;

    // For downcasting
    private IWeaponUser owner;
    private IWeaponFireGate fireGate;

    /// <summary>
    /// Set by the first Initialize call. After that, disabling unsubscribes and re-enabling
    /// subscribes again.
    /// </summary>
    private bool hasInitialized = false;

    public event Action OnStartFiring;
    public event Action OnStopFiring;

    private void OnEnable()
    {
        if (!hasInitialized)
            return;

        Initialize();        
    }

    public void Initialize()
    {
        owner = GetComponent<IWeaponUser>();
        fireGate = owner as IWeaponFireGate;
        hasInitialized = true;

        // NetworkVariable Callbacks
        syncedWeaponModels.OnListChanged += HandleWeaponListChanged;
        selectedWeaponIndex.OnValueChanged += OnSelectedWeaponIndexChanged;

        // Restore prefabs if already synced
        for (int i = 0; i < syncedWeaponModels.Count; i++)
        {
            string modelName = syncedWeaponModels[i].ToString();

            // Spawn only if not already loaded
            if (weaponDataList.FindIndex(w => w != null && w.modelName == modelName) == -1)
                SpawnWeaponVisual(modelName);
        }

        // Force selected weapon visibility
        if (selectedWeaponIndex.Value >= 0 && selectedWeaponIndex.Value < weapons.Count)
        {
            // The index may have synced before the callback was attached. Passing -1 as the
            // previous value just shows the current weapon.
            OnSelectedWeaponIndexChanged(-1, selectedWeaponIndex.Value);
        }

        // Don't listen to inputs from inactive objects
        // For player characters
        if (!IsOwner || owner.IsServerControlled) return;

        InputManager.Instance.OnStartFirePrimaryWeapon += OnStartFiringWeapon;
        InputManager.Instance.OnEndFirePrimaryWeapon += OnStopFiringWeapon;
    }

    public override void OnNetworkDespawn() => CleanUp();

    private void OnDisable()
    {
        if (!hasInitialized)
            return;

        CleanUp();
    }

    private void CleanUp()
    {
        syncedWeaponModels.OnListChanged -= HandleWeaponListChanged;
        selectedWeaponIndex.OnValueChanged -= OnSelectedWeaponIndexChanged;

        // Don't listen to inputs from inactive objects
        // For player characters
        if (!IsOwner || owner.IsServerControlled) return;

        InputManager.Instance.OnStartFirePrimaryWeapon -= OnStartFiringWeapon;
        InputManager.Instance.OnEndFirePrimaryWeapon -= OnStopFiringWeapon;
    }

    public void AddWeapon(WeaponData newWeapon)
    {
        if (!IsServer)
            return;

        // A model name already in the list is ignored, so each name appears at most once.
        if (syncedWeaponModels.Contains(newWeapon.modelName))
            return;

        syncedWeaponModels.Add(new FixedString32Bytes(newWeapon.modelName));

        if (selectedWeaponIndex.Value == -1)
            selectedWeaponIndex.Value = 0;
    }

    public void RemoveWeapon(WeaponData weapon)
    {
        if (!IsServer)
            return;

        syncedWeaponModels.Remove(new FixedString32Bytes(weapon.modelName));
    }

    // Instantiate visuals

    private void SpawnWeaponVisual(string modelName)
    {
        var data = AssetUtility.weaponDataMap.GetValueOrDefault(modelName);
        var prefab = AssetUtility.loadedWeapons.GetValueOrDefault(modelName);

        Weapon weaponComponent;

        // A paired weapon puts one copy in each side slot. Only the left copy keeps a Weapon
        // component, and it records the right copy and that copy's spawn point. The right copy is
        // mirrored on X.
        if (data.isPairedWeapon)
        {
            GameObject leftCopy = Instantiate(prefab, leftWeaponSlot);
            GameObject rightCopy = Instantiate(prefab, rightWeaponSlot);

            Weapon leftWeapon = leftCopy.GetComponent<Weapon>();
            Weapon rightWeapon = rightCopy.GetComponent<Weapon>();

            leftWeapon.pairedWeaponObject = rightCopy;
            leftWeapon.pairedWeaponSpawnTransform = rightWeapon.spawnTransform;

            Destroy(rightWeapon);

            // Correct left/right flip
            var scale = rightCopy.transform.localScale;
            scale.x *= -1;
            rightCopy.transform.localScale = scale;

            leftCopy.SetActive(false);
            weaponComponent = leftWeapon;
        }
        else
        {
            GameObject weaponCopy = Instantiate(prefab, centreWeaponSlot);
            weaponComponent = weaponCopy.GetComponent<Weapon>();
            // New visuals start hidden; only the selection callback activates one.
            weaponCopy.SetActive(false);
        }

        weapons.Add(weaponComponent);
        weaponDataList.Add(data);
    }

    private void RemoveWeaponVisual(string modelName)
    {
        int indexToRemove = weaponDataList.FindIndex(w => w.modelName == modelName);
        if (indexToRemove == -1)
            return;

        Destroy(weapons[indexToRemove].gameObject);
        weapons.RemoveAt(indexToRemove);
        weaponDataList.RemoveAt(indexToRemove);

        if (selectedWeaponIndex.Value == indexToRemove)
        {
            // When the selected weapon is removed, selection moves to the previous slot, clamped
            // into range. Removing index 2 of 4 selects 1, removing index 0 of 3 selects 0, and
            // removing the only weapon gives -1.
            int newIndex = weapons.Count > 0 ? Mathf.Clamp(indexToRemove - 1, 0, weapons.Count - 1) : -1;
            // Assigning an unchanged value would not raise OnValueChanged. So the callback is
            // called directly to show the weapon that now sits at that slot.
            if (newIndex == selectedWeaponIndex.Value)
                OnSelectedWeaponIndexChanged(-1, newIndex);
            else
                selectedWeaponIndex.Value = newIndex;
        }
        else if (selectedWeaponIndex.Value > indexToRemove)
            selectedWeaponIndex.Value -= 1;
    }

    // Switching

    private void HandleCycle()
    {
        if (weapons.Count < 2)
            return;

        // Wraps around: with 3 weapons, index 2 goes to 0.
        int next = (selectedWeaponIndex.Value + 1) % weapons.Count;
        RequestWeaponCycleServerRpc(next);
    }

    [ServerRpc]
    private void RequestWeaponCycleServerRpc(int newIndex)
    {
        if (weapons.Count == 0)
            return;

        // The server clamps the requested index to the weapons it holds, so an out-of-range
        // request still selects a valid slot.
        selectedWeaponIndex.Value = Mathf.Clamp(newIndex, 0, weapons.Count - 1);
    }

    private void OnSelectedWeaponIndexChanged(int previous, int current)
    {
        if (previous >= 0 && previous < weapons.Count)
            weapons[previous].gameObject.SetActive(false);

        if (current >= 0 && current < weapons.Count)
        {
            weapons[current].gameObject.SetActive(true);
            weapons[current].Initialize(owner);

            // The event is only raised for users that are not server-controlled, and only when
            // something listens for it.
            if (weaponChangedEvent.HasWeaponSubscribers() && !owner.IsServerControlled)
                weaponChangedEvent.RaiseEvent(weapons[current]);
        }
    }

    public Weapon GetSelectedWeapon()
    {
        if (selectedWeaponIndex.Value < 0 || selectedWeaponIndex.Value >= weapons.Count)
            return null;

        return weapons[selectedWeaponIndex.Value];
    }

    // Firing

    public void OnStartFiringWeapon()
    {
        // Only one firing loop runs at a time; repeated start input is ignored until firing stops.
        if (firingCoroutine != null)
            return;

        OnStartFiring?.Invoke();
        // The weapon is fixed when firing starts, so switching weapons mid-burst keeps firing the
        // old one until firing is restarted.
        firingCoroutine = StartCoroutine(FiringRoutine(GetSelectedWeapon()));
    }

    public bool IsFiringWeapon() => firingCoroutine != null;

    public void OnStopFiringWeapon()
    {
        if (firingCoroutine == null)
            return;

        StopCoroutine(firingCoroutine);

        OnStopFiring?.Invoke();
        firingCoroutine = null;
    }

    private IEnumerator FiringRoutine(Weapon weapon)
    {
        // Aim down sights
        yield return new WaitForSeconds(weapon != null ? weapon.ADSTime : 0f);

        while (true)
        {
            if (!CanFireWeapon(weapon))
            {
                // Going through OnStopFiringWeapon clears firingCoroutine and raises OnStopFiring,
                // so a later start is accepted.
                OnStopFiringWeapon();
                yield break;
            }

            weapon.Fire(owner.GetTargetWorldPosition());
            yield return new WaitForSeconds(weapon.fireRate);
        }
    }

    private void ReloadSelectedWeapon() => GetSelectedWeapon().Reload();

    private bool CanFireWeapon(Weapon weapon)
    {
        if (weapon == null)
            return false;

        // If the owner does not provide a fire gate, any non-null weapon may fire.
        return fireGate == null || fireGate.CanFireWeapon(weapon);
    }
}
