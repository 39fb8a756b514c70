/*
 * An aircraft ability set: while enabled it holds a permanent resonance-charge bonus, and it runs
 * a crosscurrent state that gives speed and stealth during boosting or rolling. Update counts down
 * the crosscurrent cooldown, then UpdateCrosscurrent starts or stops the state and grants aether
 * each frame while it is active. StartCrosscurrent and StopCrosscurrent share crossActive,
 * crossTimer and the stealth effect reference. Skill 1 damages and slows hostiles in a radius and
 * restores friendly charge. Skill 2 warps forward, stopping short of obstacles, and hits hostiles
 * along the path. The ultimate is a coroutine that buffs, breaks hostile targeting once per second
 * and ends with an ionizing pulse.
 */
using Unity.Netcode;
using UnityEngine;
using System.Collections;

public class TestSRX_3 : TestPlaneAbilitySet, IStatModSource
{
	/// <summary>
	/// Gap kept before the nearest obstacle hit, so the warp ends short of the collider. For
	/// example, a hit at 120 gives a warp of 115.
	/// </summary>
	private const float WarpObstaclePadding = 5f;

	public string SourceId => "TestSRX_3";
	[Header("Passive Settings")]
	public float passiveResonanceChargeBonus = 0.2f; // +20% Resonance Charge

	[Header("Crosscurrent Passive")]
	public float crosscurrentSpeedBonus = 0.15f; // +15% Speed
	public float crosscurrentCooldown = 6f;
	public float crosscurrentAetherPerSecond = 1f;

	[Header("Ability Settings")]
	public float skill1Radius = 200f;
	public int skill1Damage = 10;
	public float skill1SluggishDuration = 6f;
	public float skill1ResonanceRestore = 20f;

	public float skill2WarpDistance = 300f;
	public float skill2SpeedBonus = 0.2f;
	public float skill2BuffDuration = 2f;
	public float skill2InvulDuration = 0.3f;
	public float skill2JamDuration = 5f;
	public float skill2HitRadius = 5f;
	public int skill2Damage = 10;

	public float ultimateDuration = 6f;
	public float ultimateSpeedBonus = 0.5f;
	public float ultimateResonanceChargeBonus = 1f;
	public float ultimatePulseRadius = 500f;
	public float ultimateIonizationDuration = 5f;

	/// <summary>
	/// Crosscurrent cooldown countdown. It is only decremented while positive, and
	/// StartCrosscurrent is allowed only once it reaches zero or below.
	/// </summary>
	private float crossTimer;
	private bool crossActive;
	/// <summary>
	/// Handle to the running ultimate coroutine, or null when none is running.
	/// </summary>
	private Coroutine ultimateRoutine;
	/// <summary>
	/// Fixed buffer for RaycastNonAlloc, so at most four obstacle hits are considered per warp.
	/// </summary>
	private readonly RaycastHit[] obstacleHits = new RaycastHit[4];
	/// <summary>
	/// The stealth instance added by StartCrosscurrent. Keeping it lets StopCrosscurrent remove
	/// exactly that effect.
	/// </summary>
	private TestStealth crosscurrentStealthEffect;

	private string sourcePassive;
	private string sourceSkill1;
	private string sourceSkill2;
	private string sourceUlt;
	private string sourceCrosscurrent;

	/// <summary>
	/// These names are used both as modifier source names and as keys for RemoveByBuffName, so the
	/// two must stay equal.
	/// </summary>
	void Awake()
	{
		sourcePassive = SourceId + "_Passive";
		sourceSkill1 = SourceId + "_S1";
		sourceSkill2 = SourceId + "_S2";
		sourceUlt = SourceId + "_Ult";
		sourceCrosscurrent = SourceId + "_Crosscurrent";
	}

	protected override void Update()
	{
		base.Update();

		// The cooldown and crosscurrent advance only while the passive is enabled. DisablePassive
		// clears enabled.
		if (!enabled) return;

		if (crossTimer > 0f)
		{
			crossTimer -= Time.deltaTime;
		}

		UpdateCrosscurrent();
	}

	protected override void OnDisable()
	{
		// A stopped coroutine never reaches its own cleanup, so the handle is cleared here. An
		// ultimate interrupted this way never fires its pulse.
		if (ultimateRoutine != null)
		{
			StopCoroutine(ultimateRoutine);
			ultimateRoutine = null;
		}

		base.OnDisable();
	}

	public override void EnablePassive()
	{
		StatusHandler statusHandler = Controller.StatusHandler;

		enabled = true;
		crossTimer = 0f;
		crossActive = false;
		// Drops the reference without removing any effect. StopCrosscurrent only removes stealth
		// when crossActive was set.
		crosscurrentStealthEffect = null;

		if (statusHandler)
		{
			statusHandler.ApplyModifier(new StatModifier(
				StatType.ResonanceCharge,
				baseValue: 0f,
				percentValue: passiveResonanceChargeBonus,
				isInfinite: true,
				sourceName: sourcePassive,
				source: this
			));
		}
	}

	public override void DisablePassive()
	{
		StatusHandler statusHandler = Controller.StatusHandler;

		enabled = false;
		// Runs before the removals below. It returns early when no crosscurrent is active, and
		// otherwise it also starts the cooldown.
		StopCrosscurrent();

		if (!statusHandler) return;

		statusHandler.RemoveByBuffName(sourcePassive);
		statusHandler.RemoveByBuffName(sourceCrosscurrent);
		// Removes every TestStealth on the handler, not only the one the crosscurrent added.
		statusHandler.RemoveStatusEffects<TestStealth>();
	}

	public override bool UseSkill1()
	{
		// Compares squared distances to avoid a square root. A radius of 200 gives 40000, so a
		// target 150 away (22500) is hit.
		float radiusSqr = skill1Radius * skill1Radius;

		foreach (TestHealthComponent target in GetHostileTargets())
		{
			if ((target.transform.position - transform.position).sqrMagnitude > radiusSqr) continue;
			if (!HasLineOfSight(target)) continue;

			target.ModifyHealth(
				HealthModificationType.Damage,
				skill1Damage,
				transform.position,
				Controller,
				sourceSkill1
			);

			if (target.TryGetComponent(out StatusHandler statusHandler))
			{
				// Stealth and any existing sluggish effect are stripped first, so a repeat hit
				// restarts the slow rather than stacking it.
				statusHandler.RemoveStatusEffects<TestStealth>();
				statusHandler.RemoveStatusEffects<TestSluggish>();
				statusHandler.AddStatusEffect(new TestSluggish(
					statusHandler,
					skill1SluggishDuration,
					0.75f
				));
			}
		}

		foreach (TestHealthComponent target in GetFriendlyTargets())
		{
			if ((target.transform.position - transform.position).sqrMagnitude > radiusSqr) continue;
			if (!HasLineOfSight(target)) continue;

			if (target.TryGetComponent(out ResonanceHandler resonanceHandler))
			{
				resonanceHandler.GainCharge(skill1ResonanceRestore);
			}
		}

		// Reports success even when no target was in range.
		return true;
	}

	public override bool UseSkill2()
	{
		StatusHandler statusHandler = Controller.StatusHandler;
		Vector3 start = transform.position;
		Vector3 direction = transform.forward.normalized;
		Vector3 destination = ResolveWarpDestination(start, direction, skill2WarpDistance);

		// A destination outside the terrain box fails the cast without moving.
		if (!IsWithinMapBounds(destination))
		{
			return false;
		}

		// Fails when the padding leaves no room to move. An obstacle 3 ahead gives Max(0, 3 - 5) =
		// 0, so the destination equals the start.
		if ((destination - start).sqrMagnitude <= 0.0001f)
		{
			return false;
		}

		float warpDistance = Vector3.Distance(start, destination);
		float hitRadiusSqr = skill2HitRadius * skill2HitRadius;

		foreach (TestHealthComponent target in GetHostileTargets())
		{
			Vector3 offsetFromStart = target.transform.position - start;
			// The direction is normalized, so the dot product is the distance along the path. With
			// a warp of 300, a target 100 ahead and 4 off the line passes both tests against a hit
			// radius of 5.
			float projectedDistance = Vector3.Dot(offsetFromStart, direction);
			if (projectedDistance < 0f || projectedDistance > warpDistance) continue;

			Vector3 closestPoint = start + direction * projectedDistance;
			if ((target.transform.position - closestPoint).sqrMagnitude > hitRadiusSqr) continue;
			if (!HasLineOfSight(target)) continue;

			// Hits are resolved before the move, so the damage origin is still the start point.
			target.ModifyHealth(
				HealthModificationType.Damage,
				skill2Damage,
				transform.position,
				Controller,
				sourceSkill2
			);

			if (target.TryGetComponent(out StatusHandler targetStatus))
			{
				targetStatus.AddStatusEffect(new TestRadarJam(
					targetStatus,
					skill2JamDuration
				));
			}
		}

		// Both the rigidbody and the transform are moved, so physics and rendering agree on the
		// new position.
		if (Controller && Controller.PlaneRigidbody)
		{
			Controller.PlaneRigidbody.position = destination;
		}

		transform.position = destination;

		// The warp still counts as used without a status handler; only the buffs are skipped.
		if (!statusHandler) return true;

		statusHandler.ApplyModifier(new StatModifier(
			StatType.Speed,
			baseValue: 0f,
			percentValue: skill2SpeedBonus,
			duration: skill2BuffDuration,
			sourceName: sourceSkill2,
			source: this
		));

		// Apply Invul via DamageTaken reduction
		statusHandler.ApplyModifier(new StatModifier(
			StatType.DamageTaken,
			0f,
			-1f,
			skill2InvulDuration,
			true,
			sourceSkill2,
			this
		));

		return true;
	}

	public override bool UseUltimate()
	{
		// Recasting restarts the routine, and the earlier run's pulse never fires.
		if (ultimateRoutine != null)
		{
			StopCoroutine(ultimateRoutine);
		}

		ultimateRoutine = StartCoroutine(UltimateRoutine());

		return true;
	}

	IEnumerator UltimateRoutine()
	{
		StatusHandler statusHandler = Controller.StatusHandler;

		if (!statusHandler)
		{
			ultimateRoutine = null;
			yield break;
		}

		statusHandler.ApplyModifier(new StatModifier(
			StatType.Speed,
			baseValue: 0f,
			percentValue: ultimateSpeedBonus,
			duration: ultimateDuration,
			sourceName: sourceUlt,
			source: this
		));
		statusHandler.ApplyModifier(new StatModifier(
			StatType.ResonanceCharge,
			0,
			ultimateResonanceChargeBonus,
			ultimateDuration,
			true,
			sourceUlt,
			this
		));

		float elapsed = 0f;
		float nextBreakTime = 0f;

		// nextBreakTime starts at 0, so targeting breaks on the first frame and then at elapsed 1,
		// 2, and so on. A 6-second duration gives breaks near 0 through 5, six in all.
		while (elapsed < ultimateDuration)
		{
			if (elapsed >= nextBreakTime)
			{
				BreakHostileTargeting();
				nextBreakTime += 1f;
			}

			yield return null;
			// Elapsed grows after the yield, so the first pass sees 0. If a frame skips past two
			// thresholds, the missed break runs on the next frame.
			elapsed += Time.deltaTime;
		}

		// The pulse is centred on the position at the end of the duration, not the cast position.
		ApplyUltimatePulse();
		ultimateRoutine = null;
	}

	void UpdateCrosscurrent()
	{
		ResonanceHandler resonanceHandler = Controller.ResonanceHandler;

		// A missing resonance handler counts as no movement, which ends any active crosscurrent.
		bool resonanceMovementActive = resonanceHandler && (resonanceHandler.IsBoosting || resonanceHandler.IsRolling);
		if (resonanceMovementActive)
		{
			if (!crossActive && crossTimer <= 0f)
			{
				StartCrosscurrent();
			}
		}
		else if (crossActive)
		{
			StopCrosscurrent();
		}

		if (crossActive)
		{
			// The per-second rate is scaled by frame time. At 60 fps a rate of 1 gives about
			// 0.0167 aether per frame.
			GainAether(crosscurrentAetherPerSecond * Time.deltaTime);
		}
	}

	void StartCrosscurrent()
	{
		StatusHandler statusHandler = Controller.StatusHandler;
		if (crossActive || !statusHandler) return;

		crossActive = true;

		statusHandler.ApplyModifier(new StatModifier(
			StatType.Speed,
			baseValue: 0f,
			percentValue: crosscurrentSpeedBonus,
			duration: 0f, // Infinite duration
			sourceName: sourceCrosscurrent,
			source: this
		));

		crosscurrentStealthEffect = new TestStealth(statusHandler);
		statusHandler.AddStatusEffect(crosscurrentStealthEffect);
	}

	void StopCrosscurrent()
	{
		StatusHandler statusHandler = Controller.StatusHandler;
		if (!crossActive || !statusHandler) return;

		statusHandler.RemoveByBuffName(sourceCrosscurrent);

		if (crosscurrentStealthEffect != null)
		{
			statusHandler.RemoveStatusEffect(crosscurrentStealthEffect);
			crosscurrentStealthEffect = null;
		}

		crossActive = false;
		// The cooldown starts when the crosscurrent ends, so a new one can begin 6 seconds after
		// the boost or roll stops.
		crossTimer = crosscurrentCooldown;
	}

	Vector3 ResolveWarpDestination(Vector3 start, Vector3 direction, float desiredDistance)
	{
		float maxDistance = desiredDistance;

		// An empty obstacle mask skips the raycast, and the full distance is used.
		if (Controller && Controller.obstacleLayerMask.value != 0)
		{
			int hitCount = Physics.RaycastNonAlloc(
				start,
				direction,
				obstacleHits,
				desiredDistance,
				Controller.obstacleLayerMask,
				QueryTriggerInteraction.Ignore
			);

			float nearestSolidDistance = float.MaxValue;
			for (int i = 0; i < hitCount; i++)
			{
				RaycastHit hit = obstacleHits[i];
				// Hits are not assumed to be sorted, so the loop keeps the smallest distance among
				// hits with a collider.
				if (!hit.collider || hit.distance >= nearestSolidDistance) continue;

				nearestSolidDistance = hit.distance;
			}

			if (nearestSolidDistance < float.MaxValue)
			{
				maxDistance = Mathf.Max(0f, nearestSolidDistance - WarpObstaclePadding);
			}
		}

		return start + direction * maxDistance;
	}

	bool IsWithinMapBounds(Vector3 point)
	{
		// Without an active terrain, every point counts as inside the map.
		if (Terrain.activeTerrain == null) return true;

		Terrain terrain = Terrain.activeTerrain;
		// Bounds takes a centre, and the terrain position is its corner, hence the half-size
		// offset. The vertical extent is the terrain data height, so points above it fail.
		Bounds terrainBounds = new Bounds(
			terrain.transform.position + terrain.terrainData.size * 0.5f,
			terrain.terrainData.size
		);

		return terrainBounds.Contains(point);
	}

	void ApplyUltimatePulse()
	{
		float radiusSqr = ultimatePulseRadius * ultimatePulseRadius;

		foreach (TestHealthComponent target in GetHostileTargets())
		{
			if ((target.transform.position - transform.position).sqrMagnitude > radiusSqr) continue;
			if (!HasLineOfSight(target)) continue;

			if (target.TryGetComponent(out StatusHandler statusHandler))
			{
				// Stealth is stripped before ionization is applied.
				statusHandler.RemoveStatusEffects<TestStealth>();
				statusHandler.AddStatusEffect(new TestIonization(
					statusHandler,
					ultimateIonizationDuration
				));
			}
		}
	}

	void BreakHostileTargeting()
	{
		// Does nothing without a controller or scene manager.
		if (!Controller || Controller.ArcadeSceneManager == null) return;

		Controller.ArcadeSceneManager.BreakHostileTargeting(transform.position, ultimatePulseRadius);
	}
}
