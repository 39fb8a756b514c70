/*
 * Holds the registered TestWeapons of an IWeaponUser, tracks the selected one, and turns a held
 * fire button into repeated Fire calls through a coroutine, while FireAt fires single shots.
 * Switching weapons is either immediate or delayed by a coroutine, and firing is refused during
 * the delay. A shared AudioSource loops the fire clip while the button is held, plays one-shots
 * for single shots and overheats, and resumes the loop when the weapon cools down, through events
 * subscribed on each weapon. An optional fire gate on the owner can refuse any shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestWeaponHandler : MonoBehaviour
{
    [Header("Starting Loadout")]
    [SerializeField] List<TestWeapon> startingWeapons = new List<TestWeapon>();

    [Header("Switching")]
    [SerializeField] float weaponSwitchDelay = 0.35f;

    /// <summary>
    /// Filled through RegisterWeapon, which rejects nulls and duplicates.
    /// </summary>
    public readonly List<TestWeapon> weapons = new List<TestWeapon>();
    public ParticleSystem cooldownSteam;

    [Header("Audio")]
    public AudioSource weaponAudio;
    [Header("Events")]
    public GameEvent onWeaponChangeEvent;

    /// <summary>
    /// Handed to weapons only when the owner is a TestPlayerController.
    /// </summary>
    Image overheatFillImage;

    Coroutine firingRoutine;
    Coroutine weaponSwitchRoutine;
    bool isSwitchingWeapon;
    IWeaponUser owner;
    /// <summary>
    /// The owner cast to the gate interface; null means no shot is refused.
    /// </summary>
    ITestWeaponFireGate fireGate;

    /// <summary>
    /// -1 means no weapon is selected.
    /// </summary>
    public int SelectedWeaponIndex { get; private set; } = -1;
    public event Action OnStartFiring;
    public event Action OnStopFiring;
    public bool IsFiringWeapon { get; private set; }
    public TestWeapon SelectedWeapon =>
        SelectedWeaponIndex >= 0 && SelectedWeaponIndex < weapons.Count ? weapons[SelectedWeaponIndex] : null;
    public Transform CurrentWeaponMuzzle => SelectedWeapon != null ? SelectedWeapon.CurrentSpawnTransform : null;

    /// <summary>
    /// Must run before firing, because FiringRoutine queries the owner for targets. Null loadout
    /// entries are removed, and weapon 0 is selected with no delay.
    /// </summary>
    public void Initialize(IWeaponUser controller, Image overheatBar = null)
    {
        owner = controller;
        fireGate = controller as ITestWeaponFireGate;
        overheatFillImage = overheatBar;

        if (startingWeapons != null)
        {
            for (int i = startingWeapons.Count - 1; i >= 0; i--)
                if (startingWeapons[i] == null) startingWeapons.RemoveAt(i);

            foreach (TestWeapon weapon in startingWeapons)
                RegisterWeapon(weapon);
        }

        RefreshRegisteredWeapons();
        SelectWeapon(0, true);
    }

    /// <summary>
    /// Reapplies the owner, tracer pools and bar to the weapons already registered.
    /// </summary>
    public void SetOwner(IWeaponUser controller)
    {
        owner = controller;
        fireGate = controller as ITestWeaponFireGate;
        RefreshRegisteredWeapons();
    }

    private void OnDisable()
    {
        OnStopFiringWeapon();
        CancelWeaponSwitch();
    }

    /// <summary>
    /// The Contains check keeps each weapon's events from being subscribed twice.
    /// </summary>
    private void RegisterWeapon(TestWeapon weapon)
    {
        if (weapon == null || weapons.Contains(weapon)) return;
        weapons.Add(weapon);
        ApplyWeaponOwner(weapon);
        weapon.OnOverheated += HandleCooldown;
        weapon.OnCooledDown += ResumeWeaponAudio;
    }

    private void RefreshRegisteredWeapons()
    {
        foreach (TestWeapon weapon in weapons)
            ApplyWeaponOwner(weapon);
    }

    private void ApplyWeaponOwner(TestWeapon weapon)
    {
        if (weapon == null || owner == null) return;
        weapon.owner = owner;
        // The arcade scene provides its pool manager, while the demo manager is passed directly.
        if (owner.DemoFlightManager != null) weapon.InitializeTracerPool(owner.DemoFlightManager);
        if (owner.ArcadeSceneManager != null) weapon.InitializeTracerPool(owner.ArcadeSceneManager.poolManager);
        if (owner is TestPlayerController == false) return;
        weapon.overheatFillImage = overheatFillImage;
    }

    public void SelectWeapon(int index, bool skipDelay = false)
    {
        if (weapons.Count == 0)
        {
            SelectedWeaponIndex = -1;
            return;
        }

        // Example: index 5 with three weapons selects weapon 2.
        index = Mathf.Clamp(index, 0, weapons.Count - 1);
        if (skipDelay || weaponSwitchDelay <= 0f)
        {
            CancelWeaponSwitch();
            OnStopFiringWeapon();
            ApplyWeaponSelection(index);
            return;
        }

        // A delayed switch is ignored while another is pending; an immediate one cancels it.
        if (isSwitchingWeapon) return;

        weaponSwitchRoutine = StartCoroutine(WeaponSwitchRoutine(index));
    }

    /// <summary>
    /// Your main input hook: call this when the player is holding the "fire" button.
    /// </summary>
    public void OnStartFiringWeapon()
    {
        // A weapon in the warning stage can still start firing; only a locked one is refused.
        if (IsFiringWeapon || isSwitchingWeapon || SelectedWeapon == null || SelectedWeapon.Readiness == WeaponReadiness.NotReady)
            return;

        IsFiringWeapon = true;
        OnStartFiring?.Invoke();
        if (SelectedWeapon.fireSFX != null && weaponAudio != null)
        {
            weaponAudio.clip = SelectedWeapon.fireSFX;
            PlayLoop();
        }
        firingRoutine = StartCoroutine(FiringRoutine());
    }

    /// <summary>
    /// Call this when the player releases the fire button.
    /// </summary>
    public void OnStopFiringWeapon()
    {
        if (!IsFiringWeapon)
            return;

        StopLoop();
        IsFiringWeapon = false;

        if (firingRoutine != null)
        {
            StopCoroutine(firingRoutine);
            firingRoutine = null;
        }
        OnStopFiring?.Invoke();
    }

    private IEnumerator WeaponSwitchRoutine(int index)
    {
        isSwitchingWeapon = true;
        OnStopFiringWeapon();

        // Brief delay before the new weapon comes online.
        yield return new WaitForSeconds(weaponSwitchDelay);

        ApplyWeaponSelection(index);

        isSwitchingWeapon = false;
        weaponSwitchRoutine = null;
    }

    /// <summary>
    /// Handles continuous firing while the player holds fire.
    /// </summary>
    private IEnumerator FiringRoutine()
    {
        // Fire refuses shots during overheat, so holding fire through an overheat keeps this loop
        // waiting without firing. It ends only when the gate refuses or firing is stopped.
        while (IsFiringWeapon)
        {
            if (!CanFireWeapon(SelectedWeapon))
            {
                OnStopFiringWeapon();
                yield break;
            }

            owner.TryGetTarget(out Vector3 targetPosition, out TestHealthComponent targetHealth);
            SelectedWeapon.Fire(targetPosition, targetHealth);

            // Waits one fire interval of the current selection between attempts.
            yield return new WaitForSeconds(SelectedWeapon.fireRate);
        }

        firingRoutine = null;
    }

    public void FireAt(Vector3 targetPosition, TestHealthComponent targetHealth = null)
    {
        if (SelectedWeapon == null || isSwitchingWeapon)
            return;
        if (!CanFireWeapon(SelectedWeapon))
            return;
        if (!SelectedWeapon.Fire(targetPosition, targetHealth))
            return;

        // The one-shot sound plays only for a shot that was actually fired.
        if (SelectedWeapon.fireSFX != null)
            HandleOneShotState(SelectedWeapon.fireSFX);
    }

    private void ApplyWeaponSelection(int index)
    {
        SelectedWeaponIndex = index;
        if (SelectedWeapon != null && weaponAudio != null)
            weaponAudio.clip = SelectedWeapon.fireSFX;

        // Only the player raises the weapon-change event.
        if (owner is TestPlayerController)
            onWeaponChangeEvent.RaiseEvent(SelectedWeapon);
    }

    private void CancelWeaponSwitch()
    {
        if (weaponSwitchRoutine != null)
        {
            StopCoroutine(weaponSwitchRoutine);
            weaponSwitchRoutine = null;
        }

        isSwitchingWeapon = false;
    }

    private void PlayLoop()
    {
        if (weaponAudio == null) return;
        weaponAudio.loop = true;
        weaponAudio.Play();
    }

    private void StopLoop()
    {
        if (weaponAudio == null) return;
        weaponAudio.loop = false;
        weaponAudio.Stop();
    }

    /// <summary>
    /// Subscribed on every registered weapon, but plays the selected weapon's overheat clip.
    /// </summary>
    void HandleCooldown()
    {
        if (cooldownSteam != null)
            cooldownSteam.Play();
        HandleOneShotState(SelectedWeapon.overheatSFX);
    }

    void HandleOneShotState(AudioClip clip)
    {
        // Stops the looping fire sound even when there is no clip to play.
        StopLoop();

        if (weaponAudio == null || clip == null) return;
        weaponAudio.PlayOneShot(clip);
    }

    void ResumeWeaponAudio()
    {
        // Restarts the loop only if fire is still held and the selected weapon is usable again.
        if (!IsFiringWeapon || isSwitchingWeapon || SelectedWeapon == null || SelectedWeapon.Readiness == WeaponReadiness.NotReady || SelectedWeapon.fireSFX == null || weaponAudio == null)
            return;

        weaponAudio.clip = SelectedWeapon.fireSFX;
        PlayLoop();
    }

    private bool CanFireWeapon(TestWeapon weapon)
    {
        if (weapon == null)
            return false;

        return fireGate == null || fireGate.CanFireWeapon(weapon);
    }

}
