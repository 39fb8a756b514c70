using System;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Server-authoritative health of a networked destructible (plane, lifeline or emplacement).
/// Damage empties the shield before HP; at zero HP the owner dies. Every change is synced through
/// NetworkVariables, so bars and listeners on every peer follow the server.
/// </summary>
[DisallowMultipleComponent]
public class HealthComponent : NetworkBehaviour
{
    /// <summary>
    /// How long a damage source still counts towards an assist after its last hit.
    /// </summary>
    private const float AssistWindow = 10f;

    [Header("Base Stats")]
    public DestructibleData destructible;

    [Header("Events")]
    [Tooltip("Raised on every health modification of this component")]
    public GameEvent healthEvent;

    #region Network State
    public NetworkVariable<int> CurrentHP = new NetworkVariable<int>(0,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> MaxHP = new NetworkVariable<int>(0,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> CurrentShield = new NetworkVariable<int>(0,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<int> MaxShield = new NetworkVariable<int>(0,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Dead until the server first initializes the health.
    /// </summary>
    public NetworkVariable<bool> IsDead = new NetworkVariable<bool>(true,
        NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    #endregion

    /// <summary>
    /// Raised on every peer when the server (re)initializes the health.
    /// </summary>
    public event Action OnSpawn;

    /// <summary>
    /// Raised on every peer when the health reaches zero or the object is force-killed.
    /// </summary>
    public event Action OnDeath;

    private StatusHandler statusHandler;
    private HealthBar healthBar;

    // Server-side bookkeeping of who hurt this object, for kills, assists and the feed.
    private Controller lastDamageSource;
    private string lastDamageWeapon;
    private readonly Dictionary<Controller, float> recentAttackers = new Dictionary<Controller, float>();

    #region Network Behaviour
    private void Awake() => statusHandler = GetComponent<StatusHandler>();

    public override void OnNetworkSpawn() => IsDead.OnValueChanged += OnDeadStateChanged;

    public override void OnNetworkDespawn() => IsDead.OnValueChanged -= OnDeadStateChanged;

    private void OnDeadStateChanged(bool wasDead, bool isDead)
    {
        if (wasDead == isDead) return;

        if (isDead) OnDeath?.Invoke();
        else OnSpawn?.Invoke();
    }
    #endregion

    #region UI
    /// <summary>
    /// Binds the world-space health bar under this object, if it has one. Structures such as
    /// lifelines show theirs to everyone; a plane's bar is hidden from its own owner, who reads the HUD.
    /// </summary>
    public void RegisterTeamUIToggles(bool visibleToOwner)
    {
        healthBar = GetComponentInChildren<HealthBar>(true);
        if (!healthBar) return;

        healthBar.InitializeHealthBar(this);
        healthBar.gameObject.SetActive(visibleToOwner || !IsOwner);
    }
    #endregion

    #region Initialization
    /// <summary>
    /// Restores full health and shield and marks the object alive. Planes take their maximum from
    /// PlaneStatsHandler (base HP with mod bonuses); everything else from its DestructibleData.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void InitializeHealthServerRpc()
    {
        int baseMaxHP = destructible ? destructible.maxHP : 100;
        if (TryGetComponent(out PlaneStatsHandler stats) && stats.currentHP > 0)
            baseMaxHP = stats.currentHP;

        MaxHP.Value = Mathf.Max(1, ApplyStat(baseMaxHP, StatType.MaxHP));
        CurrentHP.Value = MaxHP.Value;
        MaxShield.Value = destructible ? destructible.maxShield : 0;
        CurrentShield.Value = MaxShield.Value;

        lastDamageSource = null;
        lastDamageWeapon = null;
        recentAttackers.Clear();

        IsDead.Value = false;
    }
    #endregion

    #region Health Modification
    /// <summary>
    /// Applies a health change. Only the server applies it; other peers forward it to the server.
    /// </summary>
    /// <param name="type">What kind of change this is</param>
    /// <param name="amount">Size of the change (its sign is ignored, except for SetHP)</param>
    /// <param name="source">The controller responsible, or null for the environment and pickups</param>
    /// <param name="weaponName">Weapon, ability or item that caused the change</param>
    public void ModifyHealth(HealthModificationType type, int amount, Controller source, string weaponName)
    {
        if (!IsServer)
        {
            ModifyHealthServerRpc(type, amount, source ? source.NetworkObjectId : ulong.MaxValue, weaponName ?? string.Empty);
            return;
        }

        ApplyHealthModification(type, amount, source, weaponName);
    }

    [ServerRpc(RequireOwnership = false)]
    private void ModifyHealthServerRpc(HealthModificationType type, int amount, ulong sourceId, string weaponName)
    {
        Controller source = null;
        if (NetworkManager.SpawnManager.SpawnedObjects.TryGetValue(sourceId, out NetworkObject sourceObject))
            source = sourceObject.GetComponent<Controller>();

        ApplyHealthModification(type, amount, source, weaponName);
    }

    private void ApplyHealthModification(HealthModificationType type, int amount, Controller source, string weaponName)
    {
        if (IsDead.Value) return;

        int previousHP = CurrentHP.Value;
        int previousShield = CurrentShield.Value;
        int value = Mathf.Abs(amount);

        switch (type)
        {
            case HealthModificationType.Damage:
                value = ApplyStat(ApplySourceStat(value, source, StatType.DamageDealt), StatType.DamageTaken);
                int absorbed = Mathf.Min(CurrentShield.Value, value);
                CurrentShield.Value -= absorbed;
                CurrentHP.Value = Mathf.Max(0, CurrentHP.Value - (value - absorbed));
                break;
            case HealthModificationType.TrueDamage:
                CurrentHP.Value = Mathf.Max(0, CurrentHP.Value - value);
                break;
            case HealthModificationType.Heal:
                CurrentHP.Value = Mathf.Clamp(CurrentHP.Value + ApplyStat(value, StatType.Heal), 0, MaxHP.Value);
                break;
            case HealthModificationType.MaxHPIncrease:
                MaxHP.Value += value;
                CurrentHP.Value = Mathf.Clamp(CurrentHP.Value + value, 0, MaxHP.Value);
                break;
            case HealthModificationType.MaxHPDecrease:
                MaxHP.Value = Mathf.Max(1, MaxHP.Value - value);
                CurrentHP.Value = Mathf.Clamp(CurrentHP.Value, 0, MaxHP.Value);
                break;
            case HealthModificationType.SetHP:
                CurrentHP.Value = Mathf.Clamp(amount, 0, MaxHP.Value);
                break;
            case HealthModificationType.ShieldRegen:
                CurrentShield.Value = Mathf.Clamp(CurrentShield.Value + value, 0, MaxShield.Value);
                break;
            case HealthModificationType.MaxShieldIncrease:
                MaxShield.Value += value;
                CurrentShield.Value = Mathf.Clamp(CurrentShield.Value + value, 0, MaxShield.Value);
                break;
            case HealthModificationType.MaxShieldDecrease:
                MaxShield.Value = Mathf.Max(0, MaxShield.Value - value);
                CurrentShield.Value = Mathf.Clamp(CurrentShield.Value, 0, MaxShield.Value);
                break;
        }

        int lost = previousHP + previousShield - CurrentHP.Value - CurrentShield.Value;
        int healed = CurrentHP.Value - previousHP;
        RecordScores(type, source, weaponName, lost, healed);

        if (healthEvent) healthEvent.RaiseEvent(this, type, value, previousHP, source, weaponName);
        if (DestructibleNetworkManager.Instance && DestructibleNetworkManager.Instance.HealthModificationEvent)
            DestructibleNetworkManager.Instance.HealthModificationEvent.RaiseEvent(this, type, value, previousHP, source, weaponName);

        if (CurrentHP.Value <= 0)
            Die(lastDamageSource, lastDamageWeapon);
    }

    /// <summary>
    /// Replaces the shield values, e.g. when an overshield pickup raises the current shield.
    /// </summary>
    public void HandleShieldUpdate(int newShield, int maxShield)
    {
        if (!IsServer || IsDead.Value) return;

        MaxShield.Value = Mathf.Max(0, maxShield);
        CurrentShield.Value = Mathf.Clamp(newShield, 0, MaxShield.Value);
    }

    /// <summary>
    /// Kills the object outright with no damage source (crashes, depleted emplacements).
    /// </summary>
    public void ForceKill()
    {
        if (!IsServer || IsDead.Value) return;

        CurrentHP.Value = 0;
        Die(null, null);
    }
    #endregion

    #region Death & Scoring
    private void Die(Controller killer, string weaponName)
    {
        CurrentShield.Value = 0;
        IsDead.Value = true;

        Controller victim = GetComponent<Controller>();
        if (TeamManager.Instance)
        {
            if (victim) PlayerScoreUtility.RegisterDeath(victim.NetworkObjectId);

            if (killer && killer != victim)
            {
                PlayerScoreUtility.RegisterKill(killer.NetworkObjectId);
                if (TryGetComponent(out Lifeline _))
                    PlayerScoreUtility.RegisterLifelineDestroyed(killer.NetworkObjectId);
            }

            foreach (var attacker in recentAttackers)
                if (attacker.Key && attacker.Key != killer && attacker.Key != victim && Time.time - attacker.Value <= AssistWindow)
                    PlayerScoreUtility.RegisterAssist(attacker.Key.NetworkObjectId);
        }
        recentAttackers.Clear();

        BroadcastDeath(killer, weaponName);

        if (DestructibleNetworkManager.Instance)
            DestructibleNetworkManager.Instance.HandleDestructibleDeath(this);
    }

    private void BroadcastDeath(Controller killer, string weaponName)
    {
        if (!MessageFeedManager.Instance) return;
        if (!TryGetComponent(out Controller _) && !TryGetComponent(out Lifeline _)) return;

        Team victimTeam = TryGetComponent(out ITeamEntity entity) ? entity.EntityTeam : Team.Undefined;
        if (killer)
            MessageFeedManager.Instance.RequestKillFeedBroadcastAtServerRpc(killer.name, killer.EntityTeam, name, victimTeam, weaponName ?? string.Empty);
        else
            MessageFeedManager.Instance.RequestEnvironmentDeathFeedBroadcastAtServerRpc(name, victimTeam);
    }

    private void RecordScores(HealthModificationType type, Controller source, string weaponName, int lost, int healed)
    {
        bool isDamage = type == HealthModificationType.Damage || type == HealthModificationType.TrueDamage;
        if (isDamage && source)
        {
            lastDamageSource = source;
            lastDamageWeapon = weaponName;
            recentAttackers[source] = Time.time;
        }

        if (!TeamManager.Instance) return;

        Controller self = GetComponent<Controller>();
        if (isDamage && lost > 0)
        {
            if (source) PlayerScoreUtility.AddDamageDone(source.NetworkObjectId, lost);
            if (self) PlayerScoreUtility.AddDamageReceived(self.NetworkObjectId, lost);
        }
        else if (type == HealthModificationType.Heal && healed > 0)
        {
            if (source) PlayerScoreUtility.AddHealingDone(source.NetworkObjectId, healed);
            if (self) PlayerScoreUtility.AddHealingReceived(self.NetworkObjectId, healed);
        }
    }
    #endregion

    #region Stats
    private int ApplyStat(int baseValue, StatType type)
    {
        if (baseValue <= 0 || statusHandler == null) return baseValue;
        return StatUtility.CalculateModifiedInt(baseValue, statusHandler.GetTotals(type));
    }

    private static int ApplySourceStat(int baseValue, Controller source, StatType type)
    {
        if (baseValue <= 0 || !source || !source.TryGetComponent(out StatusHandler sourceStatus)) return baseValue;
        return StatUtility.CalculateModifiedInt(baseValue, sourceStatus.GetTotals(type));
    }
    #endregion
}
