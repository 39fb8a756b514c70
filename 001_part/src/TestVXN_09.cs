/*
 * An aircraft ability set built around emplacements. Each skill spawns an emplacement prefab into
 * an escort slot, subject to a per-owner deploy limit, and records the new emplacement's
 * StatusHandler for tethering. While the passive is enabled, Update tethers tracked emplacements
 * in range with fire-rate and heal modifiers and grants aether at intervals from the team's
 * emplacement count. It also heals friendlies once per second after passiveHPDelay seconds without
 * firing. Weapon firing events, subscribed in EnablePassive and removed in DisablePassive, reset
 * those timers. Aether overflow is passed on to team emplacements as sync charge.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestVXN_09 : TestPlaneAbilitySet, IStatModSource
{
	/// <summary>
	/// Lifetime of the ultimate's fire-rate and range modifiers on emplacements.
	/// </summary>
	private const float UltimateBuffDuration = 20f;

	public string SourceId => "TestVXN_09";

	[Header("Prefabs")]
	public GameObject discardedMasterpiecePrefab;
	public GameObject uncertainRefugePrefab;
	public GameObject arkAngelPrototypePrefab;

	[Header("Timers")]
	public float passiveHPDelay = 5f;
	/// <summary>
	/// Both timers are reset whenever firing starts.
	/// </summary>
	private float timeSinceLastAttack = 0f;
	private float passiveTickTimer = 0f;

	[Header("Tether Bloom Passive")]
	public float tetherRange = 400f;
	public float tetherFireRateBonus = 0.10f;
	public float tetherHealBonus = 0.15f;

	[Header("Overclock Feedback Passive")]
	public float overclockAetherInterval = 5f;
	public int maxAetherPerTick = 15;

	private float overclockTickTimer = 0f;
	private bool passiveEnabled = false;
	private bool isShooting = false;

	/// <summary>
	/// Handlers of emplacements spawned by this set. Destroyed ones are pruned in
	/// UpdateTetherBloom.
	/// </summary>
	private readonly List<StatusHandler> trackedEmplacements = new List<StatusHandler>();
	/// <summary>
	/// Emplacements currently buffed. The value holds only the fire-rate modifier; removal goes by
	/// buff name, which also takes off the heal modifier.
	/// </summary>
	private readonly Dictionary<StatusHandler, StatModifier> tetheredEmplacements = new Dictionary<StatusHandler, StatModifier>();
	private static readonly Vector3Int HunterSpawnSlot = new Vector3Int(0, 1, 1);
	private static readonly Vector3Int ArkAngelEscortSlot = new Vector3Int(0, -1, 1);
	private static readonly IReadOnlyList<Vector3Int> RefugeEscortSlots = new[]
	{
		new Vector3Int(-1, 1, 0), new Vector3Int(-1, 0, 0), new Vector3Int(-1, -1, 0),
		new Vector3Int(1, 1, 0), new Vector3Int(1, 0, 0), new Vector3Int(1, -1, 0),
	};

	private string sourcePassive;
	private string sourceS1;
	private string sourceS2;
	private string sourceUltFireRate;
	private string sourceUltRange;

	void Awake()
	{
		sourcePassive = SourceId + "_Passive";
		sourceS1 = SourceId + "_S1";
		sourceS2 = SourceId + "_S2";
		sourceUltFireRate = SourceId + "_Ult_FireRate";
		sourceUltRange = SourceId + "_Ult_Range";
	}

	protected override void Update()
	{
		base.Update();

		// With the passive disabled, no tether, overclock or heal work runs.
		if (!passiveEnabled) return;

		UpdateTetherBloom();
		UpdateOverclockFeedback();

		// The heal timers pause while firing; the tether and overclock updates above keep running.
		if (isShooting) return;

		timeSinceLastAttack += Time.deltaTime;
		passiveTickTimer    += Time.deltaTime;

		// The heal is checked once a second. With a delay of 5, the first heal lands at the first
		// tick after 5 seconds without firing, then 1 per target each second.
		if (passiveTickTimer < 1f) return;
		passiveTickTimer = 0f;

		if (timeSinceLastAttack < passiveHPDelay) return;

		foreach (TestHealthComponent target in GetFriendlyTargets(true))
		{
			target.ModifyHealth(HealthModificationType.Heal, 1, transform.position, Controller, sourcePassive);
		}
	}

	public override void EnablePassive()
	{
		TestWeaponHandler weaponHandler = Controller.WeaponHandler;

		passiveEnabled = true;
		timeSinceLastAttack = 0f;
		passiveTickTimer = 0f;
		overclockTickTimer = 0f;
		// Cleared so a firing state from before enabling does not block heals.
		isShooting = false;

		if (!weaponHandler) return;

		weaponHandler.OnStartFiring += StartedShooting;
		weaponHandler.OnStopFiring += StoppedShooting;
	}

	public override void DisablePassive()
	{
		TestWeaponHandler weaponHandler = Controller.WeaponHandler;

		passiveEnabled = false;
		timeSinceLastAttack = 0f;
		passiveTickTimer = 0f;
		overclockTickTimer = 0f;

		// Removing by buff name strips both tether modifiers; destroyed handlers are skipped.
		// trackedEmplacements is kept, so tethers reapply after re-enabling.
		foreach (KeyValuePair<StatusHandler, StatModifier> pair in tetheredEmplacements)
		{
			if (!pair.Key) continue;
			pair.Key.RemoveByBuffName(sourcePassive);
		}

		tetheredEmplacements.Clear();

		if (!weaponHandler) return;

		weaponHandler.OnStartFiring -= StartedShooting;
		weaponHandler.OnStopFiring -= StoppedShooting;
	}

	void StartedShooting()
	{
		timeSinceLastAttack = 0f;
		passiveTickTimer = 0f;
		overclockTickTimer = 0f;
		isShooting = true;
	}

	void StoppedShooting()
	{
		isShooting = false;
	}

	void UpdateTetherBloom()
	{
		float rangeSqr = tetherRange * tetherRange;

		// Iterates backwards so RemoveAt does not skip the next entry.
		for (int i = trackedEmplacements.Count - 1; i >= 0; i--)
		{
			StatusHandler emplacementStatus = trackedEmplacements[i];
			if (!emplacementStatus)
			{
				trackedEmplacements.RemoveAt(i);
				continue;
			}

			float distSqr = (transform.position - emplacementStatus.transform.position).sqrMagnitude;
			bool isInRange = distSqr <= rangeSqr;

			if (isInRange)
			{
				// Already tethered emplacements are skipped so the modifiers do not stack.
				if (tetheredEmplacements.ContainsKey(emplacementStatus)) continue;

				StatModifier frModifier = new StatModifier(StatType.FireRate, 0f, tetherFireRateBonus, 0f, true, sourcePassive, this);
				StatModifier healModifier = new StatModifier(StatType.Heal, 0f, tetherHealBonus, 0f, true, sourcePassive, this);

				emplacementStatus.ApplyModifier(frModifier);
				emplacementStatus.ApplyModifier(healModifier);
				tetheredEmplacements[emplacementStatus] = frModifier;
			}
			else
			{
				if (!tetheredEmplacements.ContainsKey(emplacementStatus)) continue;
				emplacementStatus.RemoveByBuffName(sourcePassive);
				tetheredEmplacements.Remove(emplacementStatus);
			}
		}
	}

	void UpdateOverclockFeedback()
	{
		overclockTickTimer += Time.deltaTime;

		// With an interval of 5, every 5 seconds the team's emplacements are counted. Three
		// emplacements grant 3 aether, capped at maxAetherPerTick.
		if (overclockTickTimer < overclockAetherInterval) return;
		// Resetting to zero discards any time past the interval.
		overclockTickTimer = 0f;

		GrantOverclockAether();
	}

	void GrantOverclockAether()
	{
		int ownedEmplacementCount = 0;
		// Counts by team, so allied emplacements not spawned by this set also count.
		foreach (TestEmplacement emp in FindObjectsByType<TestEmplacement>())
		{
			if (emp && emp.EntityTeam == Controller.Team)
				ownedEmplacementCount++;
		}

		int grantedAether = Mathf.Min(ownedEmplacementCount, maxAetherPerTick);
		if (grantedAether > 0) GainAether(grantedAether);
	}

	public override bool UseSkill1()
	{
		// The limit is checked before spawning, and the self buff is applied only when the spawn
		// succeeds.
		if (IsAtDeployLimit(discardedMasterpiecePrefab)) return false;
		if (!TrySpawnTrackedEmplacement(discardedMasterpiecePrefab, HunterSpawnSlot)) return false;

		StatusHandler statusHandler = Controller.StatusHandler;
		if (statusHandler) statusHandler.ApplyModifier(new StatModifier(StatType.DamageDealt, 0f, 1f, 5f, true, sourceS1, this));

		return true;
	}

	public override bool UseSkill2()
	{
		if (IsAtDeployLimit(uncertainRefugePrefab)) return false;
		if (!TrySpawnTrackedEmplacement(uncertainRefugePrefab, RefugeEscortSlots)) return false;

		StatusHandler statusHandler = Controller.StatusHandler;
		if (statusHandler) statusHandler.ApplyModifier(new StatModifier(StatType.Heal, 0f, 1f, 5f, true, sourceS2, this));

		return true;
	}

	public override bool UseUltimate()
	{
		if (IsAtDeployLimit(arkAngelPrototypePrefab)) return false;
		if (!TrySpawnTrackedEmplacement(arkAngelPrototypePrefab, ArkAngelEscortSlot)) return false;

		// The same two modifier objects are passed to every team emplacement's handler, including
		// the one just spawned.
		StatModifier frModifier = new StatModifier(StatType.FireRate, 0f, 0.5f, UltimateBuffDuration, true, sourceUltFireRate, this);
		StatModifier rangeModifier = new StatModifier(StatType.Range, 200f, 0f, UltimateBuffDuration, true, sourceUltRange, this);

		foreach (TestEmplacement emp in FindObjectsByType<TestEmplacement>())
		{
			if (!emp || emp.EntityTeam != Controller.Team) continue;
			if (!emp.TryGetComponent(out StatusHandler statusHandler)) continue;

			statusHandler.ApplyModifier(frModifier);
			statusHandler.ApplyModifier(rangeModifier);
		}

		return true;
	}

	private bool IsAtDeployLimit(GameObject prefab)
	{
		// Prefabs without emplacement data, or with maxDeployCount of zero or below, have no
		// limit.
		if (!TryGetEmplacementData(prefab, out EmplacementData emplacementData)) return false;
		if (emplacementData.maxDeployCount <= 0) return false;

		int ownedCount = 0;
		foreach (TestEmplacement emp in FindObjectsByType<TestEmplacement>())
		{
			if (!emp || emp.Owner != Controller) continue;
			// Dead emplacements are not counted. With a maximum of 2, two live owned emplacements
			// with the same data return true.
			if (emp.HealthComponent && emp.HealthComponent.IsDead) continue;
			if (emp.EmplacementData != emplacementData) continue;

			ownedCount++;
			if (ownedCount >= emplacementData.maxDeployCount) return true;
		}

		return false;
	}

	private static bool TryGetEmplacementData(GameObject prefab, out EmplacementData emplacementData)
	{
		emplacementData = null;
		if (!prefab) return false;
		if (!prefab.TryGetComponent(out TestEmplacement emplacementPrefab)) return false;

		emplacementData = emplacementPrefab.EmplacementData;
		// Converted to bool, so missing data yields false.
		return emplacementData;
	}

	private bool TrySpawnTrackedEmplacement(GameObject prefab, Vector3Int slotCoordinate)
	{
		if (!TrySpawnEmplacement(prefab, slotCoordinate, out TestEmplacement spawnedEmplacement)) return false;
		// A spawn reported as successful without an instance still counts as success, with nothing
		// to track.
		if (!spawnedEmplacement) return true;

		// The Contains check keeps each handler in the list once.
		if (spawnedEmplacement.TryGetComponent(out StatusHandler emplacementStatus)
			&& !trackedEmplacements.Contains(emplacementStatus))
		{
			trackedEmplacements.Add(emplacementStatus);
		}

		return true;
	}

	/// <summary>
	/// Overload taking a list of candidate slots, used by skill 2.
	/// </summary>
	private bool TrySpawnTrackedEmplacement(GameObject prefab, IReadOnlyList<Vector3Int> slotCoordinates)
	{
		if (!TrySpawnEmplacement(prefab, slotCoordinates, out TestEmplacement spawnedEmplacement)) return false;
		if (!spawnedEmplacement) return true;

		if (spawnedEmplacement.TryGetComponent(out StatusHandler emplacementStatus)
			&& !trackedEmplacements.Contains(emplacementStatus))
		{
			trackedEmplacements.Add(emplacementStatus);
		}

		return true;
	}

	protected override void HandleAetherOverflow(float overflowAmount)
	{
		// Nothing is passed on for non-positive overflow or without a controller.
		if (overflowAmount <= 0f || Controller == null)
			return;

		foreach (TestEmplacement emp in FindObjectsByType<TestEmplacement>())
		{
			if (!emp || emp.EntityTeam != Controller.Team) continue;
			// Each team emplacement receives the full amount rather than a share. An overflow of
			// 10 with three emplacements gives each one 10.
			emp.GainSyncCharge(overflowAmount);
		}
	}
}
