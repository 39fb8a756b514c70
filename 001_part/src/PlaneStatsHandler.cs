/*
 * Computes a plane's effective stats from its PlaneData and four mod slots. ApplyMods, run in
 * Start and on inspector validation, first copies the base values and zeroes every bonus field.
 * Each equipped mod then writes its bonuses into this component, and the bonuses are folded into
 * the copied stats before planeDisplay is refreshed. Most adjusted stats take only a percent
 * bonus, value × (1 + bonus); storage and resonance drain and recharge also add a flat bonus, and
 * HP and weight go into separate fields. Bonuses written before the reset are lost, and
 * recalculating without a fresh copy would compound them.
 */
using System;
using UnityEngine;

public class PlaneStatsHandler : MonoBehaviour
{
	[Header("Base Config")]
	public PlaneData planeData;

	/// <summary>
	/// Working copies of the PlaneData values; the Recalculate methods change them in place, so
	/// after ApplyMods they hold the modded values.
	/// </summary>
	[Header("Cached Plane Stats")]
	public MinMaxFloat speed;
	public float acceleration;
	public float deceleration;
	public float accelerationLimit;
	public float rollInertia;
	public float pitchInertia;
	public float yawInertia;
	public float rollAccel;
	public float pitchAccel;
	public float yawAccel;
	public float autoLevelSpeed;
	public float barrelRollSpeed;
	public float brakeMultiplier;
	public float quickTurnMultiplier;
	public float lateralForceMultiplier;

	public float resonanceDrain;
	public float resonanceRecharge;
	public float resonanceSpeedMultiplier;
	public float resonanceRechargeDelay;
	public float resonanceTransitionDuration;

	[Header("Weight & Storage")]
	public int baseWeight;
	[Range(0.1f, 1f)] public float weightTolerance;
	public int baseStorage;
	public AudioClip engineSound;

	[Header("Mod Slots")]
	public PlaneMod engineMod;
	public PlaneMod frameMod;
	public PlaneMod storageMod;
	public PlaneMod systemMod;

	private int _cachedBaseStorage;

	[Header("Runtime Mod Stats")]
	public float accelerationLimitBonus;

	/// <summary>
	/// Percent bonuses written by mods, where 0.2 means +20%. All are zeroed at the start of each
	/// ApplyMods.
	/// </summary>
	[Header("Runtime Mod Stats")]
	public float
	speedBonus,
	accelerationBonus, decelerationBonus,
	rollInertiaBonus, pitchInertiaBonus, yawInertiaBonus,
	rollAccelBonus, pitchAccelBonus, yawAccelBonus,
	autoLevelSpeedBonus, barrelRollSpeedBonus, brakeMultiplierBonus,
	quickTurnMultiplierBonus,
	resonanceDrainBonus, resonanceRechargeBonus,
	resonanceRechargeDelayBonus,
	resonanceTransitionBonus,
	weightBonus,
	storageBonus,
	weightToleranceBonus,
	hpBonus,
	hpRegenBonus;

	/// <summary>
	/// Flat bonuses are added after the percent step.
	/// </summary>
	public int flatSpeedBonus;
	public float flatResonanceDrainBonus;
	public float flatResonanceRechargeBonus;
	public int flatWeightBonus;
	public int flatStorageBonus;
	public int flatHPBonus;
	public int flatHPRegenBonus;

	[Header("Stats")]
	public int currentHP;
	public MinMaxFloat currentSpeed;
	public int currentWeight;
	/// <summary>
	/// Extra weight added directly to currentWeight; reset to 0 before mods apply.
	/// </summary>
	public int modWeight = 0;

	public event Action<int> OnBaseStorageChanged;
	public PlaneDisplay planeDisplay;
	void Start() => ApplyMods();
	public void ApplyMods()
	{
		CachePlaneStats();
		ResetAllRuntimeModifiers();

		if (engineMod != null) engineMod.ApplyMod(this);
		if (frameMod != null) frameMod.ApplyMod(this);
		if (storageMod != null) storageMod.ApplyMod(this);
		if (systemMod != null) systemMod.ApplyMod(this);

		RecalculateDynamicStats();

		if (planeDisplay != null) planeDisplay.UpdateDisplayText();
	}

	public void CachePlaneStats()
	{
		// planeData must be assigned, since every field here is read from it.
		speed = planeData.speed;
		acceleration = planeData.acceleration;
		deceleration = planeData.deceleration;
		accelerationLimit = planeData.accelerationLimit;
		rollInertia = planeData.rollInertia;
		pitchInertia = planeData.pitchInertia;
		yawInertia = planeData.yawInertia;
		rollAccel = planeData.rollAccel;
		pitchAccel = planeData.pitchAccel;
		yawAccel = planeData.yawAccel;
		autoLevelSpeed = planeData.autoLevelSpeed;
		barrelRollSpeed = planeData.barrelRollSpeed;
		brakeMultiplier = planeData.brakeMultiplier;
		quickTurnMultiplier = planeData.quickTurnMultiplier;
		lateralForceMultiplier = planeData.lateralForceMultiplier;
		resonanceDrain = planeData.resonanceDrainRate;
		resonanceRecharge = planeData.resonanceRechargeRate;
		resonanceRechargeDelay = planeData.resonanceRechargeDelay;
		resonanceTransitionDuration = planeData.resonanceTransitionDuration;
		resonanceSpeedMultiplier = planeData.resonanceSpeedMultiplier;
		baseWeight = planeData.baseWeight;
		weightTolerance = planeData.weightTolerance;
		baseStorage = planeData.baseStorageCapacity;
		_cachedBaseStorage = baseStorage;
		engineSound = planeData.engineSound;
	}

	public void ResetAllRuntimeModifiers()
	{
		flatSpeedBonus = 0;
		speedBonus = accelerationBonus = decelerationBonus = accelerationLimitBonus = 0f;
		yawAccelBonus = pitchAccelBonus = rollAccelBonus = 0f;
		yawInertiaBonus = pitchInertiaBonus = rollInertiaBonus = 0f;
		quickTurnMultiplierBonus = brakeMultiplierBonus = barrelRollSpeedBonus = autoLevelSpeedBonus = 0f;
		resonanceTransitionBonus = resonanceRechargeDelayBonus = flatResonanceRechargeBonus = resonanceRechargeBonus = flatResonanceDrainBonus = resonanceDrainBonus = 0f;
		weightToleranceBonus = storageBonus = weightBonus = 0f;
		flatStorageBonus = flatWeightBonus = 0;
		modWeight = 0;
		hpBonus = hpRegenBonus = 0f;
		flatHPBonus = flatHPRegenBonus = 0;
	}

	void RecalculateDynamicStats()
	{
		RecalculateSpeedAndAccelerationStats();
		RecalculateInertiaAndAxisAcceleration();
		RecalculateManeuvers();
		RecalculateBoostStats();
		RecalculateWeightAndStorageStats();
		if (TryGetComponent(out HealthComponent hp))
		{
			// HP scales the HealthComponent's destructible.maxHP: 100 with hpBonus 0.25 and
			// flatHPBonus 10 gives 135. Without a HealthComponent, currentHP keeps its previous
			// value.
			int baseHP = hp.destructible.maxHP;
			currentHP = Mathf.RoundToInt(baseHP * (1 + hpBonus) + flatHPBonus);
		}
		// currentSpeed takes the speed range as copied from PlaneData, with no bonus applied.
		currentSpeed.min = speed.min;
		currentSpeed.max = speed.max;
	}

	void RecalculateWeightAndStorageStats()
	{
		int previousStorage = baseStorage;
		// Storage 10 with storageBonus 0.25 and flat 2 gives RoundToInt(12.5) + 2 = 12 + 2 = 14,
		// because a .5 rounds to the even number. The event fires only when the result differs
		// from the copied PlaneData value.
		ApplyStat(ref baseStorage, storageBonus, flatStorageBonus);
		if (baseStorage != previousStorage)
		{
			_cachedBaseStorage = baseStorage;
			OnBaseStorageChanged?.Invoke(baseStorage);
		}
		ApplyStatPercentOnly(ref weightTolerance, weightToleranceBonus);
		// Base 50 with weightBonus 0.1, flat 5 and modWeight 3 gives 55 + 5 + 3 = 63.
		currentWeight = Mathf.RoundToInt(baseWeight * (1 + weightBonus) + flatWeightBonus + modWeight);
	}

	void RecalculateBoostStats()
	{
		ApplyStat(ref resonanceDrain, resonanceDrainBonus, flatResonanceDrainBonus);
		ApplyStat(ref resonanceRecharge, resonanceRechargeBonus, flatResonanceRechargeBonus);
		ApplyStatPercentOnly(ref resonanceRechargeDelay, resonanceRechargeDelayBonus);
		ApplyStatPercentOnly(ref resonanceTransitionDuration, resonanceTransitionBonus);
	}

	void RecalculateManeuvers()
	{
		ApplyStatPercentOnly(ref autoLevelSpeed, autoLevelSpeedBonus);
		ApplyStatPercentOnly(ref barrelRollSpeed, barrelRollSpeedBonus);
		ApplyStatPercentOnly(ref brakeMultiplier, brakeMultiplierBonus);
		ApplyStatPercentOnly(ref quickTurnMultiplier, quickTurnMultiplierBonus);
	}

	void RecalculateInertiaAndAxisAcceleration()
	{
		ApplyStatPercentOnly(ref rollInertia, rollInertiaBonus);
		ApplyStatPercentOnly(ref pitchInertia, pitchInertiaBonus);
		ApplyStatPercentOnly(ref yawInertia, yawInertiaBonus);
		ApplyStatPercentOnly(ref rollAccel, rollAccelBonus);
		ApplyStatPercentOnly(ref pitchAccel, pitchAccelBonus);
		ApplyStatPercentOnly(ref yawAccel, yawAccelBonus);
	}

	void RecalculateSpeedAndAccelerationStats()
	{
		ApplyStatPercentOnly(ref acceleration, accelerationBonus);
		ApplyStatPercentOnly(ref deceleration, decelerationBonus);
		ApplyStatPercentOnly(ref accelerationLimit, accelerationLimitBonus);
	}

	/// <summary>
	/// Runs on inspector changes in the editor. A mod that IsValidForSlot rejects is removed from
	/// its slot, and each ValidateSlot call reruns ApplyMods, so a single validation applies the
	/// mods four times.
	/// </summary>
	void OnValidate()
	{
		ValidateSlot(engineMod, PlaneModSlotType.Engine, "Engine");
		ValidateSlot(frameMod, PlaneModSlotType.Frame, "Frame");
		ValidateSlot(storageMod, PlaneModSlotType.Storage, "Storage");
		ValidateSlot(systemMod, PlaneModSlotType.System, "System");
	}

	void ValidateSlot(PlaneMod mod, PlaneModSlotType expectedSlot, string label)
	{
		if (mod != null && !mod.IsValidForSlot(expectedSlot))
		{
			Debug.LogWarning($"{mod.name} is not valid for {label} slot. Removing.");
			// The label chooses which field to clear, so it must match one of these four cases.
			switch (label)
			{
				case "Engine": engineMod = null; break;
				case "Frame": frameMod = null; break;
				case "Storage": storageMod = null; break;
				case "System": systemMod = null; break;
			}
		}
		ApplyMods();
	}

	void ApplyStat(ref float baseValue, float percentBonus, float flatBonus)
	{
		// Percent first, then flat: 2 with percent 0.5 and flat 1 gives 4.
		baseValue = (baseValue * (1 + percentBonus)) + flatBonus;
	}

	void ApplyStat(ref int baseValue, float percentBonus, int flatBonus)
	{
		// Rounds after the percent step and before adding the flat integer.
		baseValue = (Mathf.RoundToInt(baseValue * (1 + percentBonus))) + flatBonus;
	}

	void ApplyStatPercentOnly(ref float baseValue, float percentBonus)
	{
		baseValue = (baseValue * (1 + percentBonus));
	}

	void ApplyStatPercentOnly(ref int baseValue, float percentBonus)
	{
		baseValue = Mathf.RoundToInt(baseValue * (1 + percentBonus));
	}
}
