/*
 * Tracks hit points and shield for one object and applies typed health requests to them.
 * Initialise, or one of its overloads, sets the base stats, fills HP and shield and clears IsDead.
 * Until then ModifyHealth ignores every request, because IsDead starts true. ModifyHealth routes
 * each request by type and runs damage and heal amounts through an optional StatusHandler's
 * totals. It pushes changes through private setters that raise the per-value change events, then
 * raises HealthModified and AnyHealthModified, and calls Die once HP reaches zero. MaxHP is the
 * base maxHP field passed through the MaxHP stat totals, and it is recomputed whenever that stat
 * changes.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class TestHealthComponent : MonoBehaviour
{
    [Header("Base Stats")]
    [Min(1)]
    [SerializeField] private int maxHP = 100;
    [Min(0)]
    [SerializeField] private int maxShield = 0;

    [Header("Optional Status System")]
    [SerializeField] private StatusHandler statusHandler;

    [Header("Optional Damage VFX Event (For Player Health Only)")]
    [SerializeField] private GameEvent damageVFXEvent;

    [Header("Optional Heal VFX")]
    [SerializeField] private ParticleSystem healVfx;

    [Header("Optional Shield Gain VFX")]
    [SerializeField] private ParticleSystem shieldGainVfx;

    /// <summary>
    /// Set only by the enemy overload of Initialise. When present, it is told about lethal damage
    /// before Die runs.
    /// </summary>
    private ArcadeEnemyController enemyOwner;

    // -------------------------------------------------------
    // STATE
    // -------------------------------------------------------
    public bool IsDead { get; private set; } = true;
    public int BaseMaxHP => maxHP;
    public int MaxHP { get; private set; }
    public int MaxShield => maxShield;
    public int CurrentHP { get; private set; }
    public int CurrentShield { get; private set; }

    // -------------------------------------------------------
    // EVENTS
    // -------------------------------------------------------
    public event Action OnSpawn;
    public event Action OnDeath;
    public event Action<int, int> MaxHPChanged;
    public event Action<int, int> CurrentHPChanged;
    public event Action<int, int> MaxShieldChanged;
    public event Action<int, int> CurrentShieldChanged;
    /// <summary>
    /// Arguments are the component, the request, and the HP and shield values from before the
    /// request was applied.
    /// </summary>
    public event Action<TestHealthComponent, TestHealthModificationRequest, int, int> HealthModified;
    /// <summary>
    /// Static, so one subscription receives the requests applied to every instance.
    /// </summary>
    public static event Action<TestHealthComponent, TestHealthModificationRequest, int, int> AnyHealthModified;
    public TestController LastDamageSource { get; private set; }
    public string LastDamageWeaponKey { get; private set; }
    public Sprite LastDamageWeaponIcon { get; private set; }

    public StatusHandler StatusHandler => statusHandler;

    // -------------------------------------------------------
    // UNITY LIFECYCLE
    // -------------------------------------------------------
    private void Awake()
    {
        EnsureStatusHandler();
        SubscribeToStatusHandler();
        // MaxHP starts at zero and the computed value is at least 1, so this first refresh always
        // assigns it and raises MaxHPChanged. CurrentHP is left alone because Initialise fills it.
        RefreshMaxHpFromStats(adjustCurrentHp: false);
    }

    private void OnDestroy() => UnsubscribeFromStatusHandler();

    // -------------------------------------------------------
    // INITIALIZATION API
    // -------------------------------------------------------
    public void Initialise()
    {
        EnsureStatusHandler();
        RefreshMaxHpFromStats(adjustCurrentHp: false);
        // Passing the field's own value makes this call a no-op, since the overloads have already
        // applied their shield value.
        SetMaxShield(maxShield);
        SetCurrentHP(MaxHP);
        SetCurrentShield(maxShield);
        IsDead = false;
        LastDamageSource = null;
        LastDamageWeaponKey = null;
        LastDamageWeaponIcon = null;
        OnSpawn?.Invoke();
    }

    public void Initialise(ArcadeEnemyController owner)
    {
        enemyOwner = owner;
        // Assigned straight to the field rather than through SetMaxHP. The Initialise call below
        // refreshes MaxHP from it.
        maxHP = owner.Archetype.MaxHP;
        SetMaxShield(owner.Archetype.MaxShield);
        Initialise();
    }

    public void Initialise(int hp, int shield = 0)
    {
        maxHP = hp;
        SetMaxShield(shield);
        Initialise();
    }

    // -------------------------------------------------------
    // HEALTH MODIFICATION
    // -------------------------------------------------------
    public void ModifyHealth(TestHealthModificationRequest request)
    {
        // Dead or never-initialised components ignore every request, including heals and SetHP.
        if (IsDead) return;

        int previousHP = CurrentHP;
        int previousShield = CurrentShield;
        // The sign of the amount is dropped, so the request type alone decides whether HP goes up
        // or down. SetHP below reads the raw amount instead.
        int amount = Mathf.Abs(request.Amount);

        switch (request.Type)
        {
            case HealthModificationType.Damage:
                LastDamageSource = request.SourceController;
                LastDamageWeaponKey = request.WeaponKey;
                LastDamageWeaponIcon = request.WeaponIcon;
                // Status totals may scale incoming damage. A non-positive amount comes back as 0,
                // and ApplyDamage then does nothing.
                amount = ApplyStatModifiedInt(amount, StatType.DamageTaken);
                ApplyDamage(amount, request);
                break;
            case HealthModificationType.TrueDamage:
                LastDamageSource = request.SourceController;
                LastDamageWeaponKey = request.WeaponKey;
                LastDamageWeaponIcon = request.WeaponIcon;
                ApplyTrueDamage(amount, request);
                break;
            case HealthModificationType.Heal:
                amount = ApplyStatModifiedInt(amount, StatType.Heal);
                SetCurrentHP(Mathf.Clamp(CurrentHP + amount, 0, MaxHP));
                TryPlayHealVfx(previousHP);
                break;
            case HealthModificationType.MaxHPIncrease:
                // Adds to the base field rather than the modified MaxHP, then adds the same amount
                // to current HP. Example: base 100, current 80 and amount 20 give base 120 and
                // current 100, clamped to the refreshed MaxHP.
                SetMaxHP(Mathf.Max(1, maxHP + amount));
                SetCurrentHP(Mathf.Clamp(CurrentHP + amount, 0, MaxHP));
                break;
            case HealthModificationType.MaxHPDecrease:
                SetMaxHP(Mathf.Max(1, maxHP - amount));
                // Current HP only drops if it now exceeds the lowered maximum. Because the maximum
                // never falls below 1, a living component survives this request.
                SetCurrentHP(Mathf.Clamp(CurrentHP, 0, MaxHP));
                break;
            case HealthModificationType.SetHP:
                SetCurrentHP(Mathf.Clamp(request.Amount, 0, MaxHP));
                break;
            case HealthModificationType.ShieldRegen:
                // Regeneration stops at maxShield, and the VFX only plays if the shield actually
                // rose.
                SetCurrentShield(Mathf.Clamp(CurrentShield + amount, 0, maxShield));
                TryPlayShieldGainVfx(previousShield);
                break;
            case HealthModificationType.MaxShieldIncrease:
                SetMaxShield(Mathf.Max(0, maxShield + amount));
                // Raises capacity and adds the same amount to current shield. Example: shield
                // 10/20 with amount 5 becomes 15/25.
                SetCurrentShield(Mathf.Clamp(CurrentShield + amount, 0, maxShield));
                break;
            case HealthModificationType.MaxShieldDecrease:
                SetMaxShield(Mathf.Max(0, maxShield - amount));
                SetCurrentShield(Mathf.Clamp(CurrentShield, 0, maxShield));
                break;
        }

        // Raised for every accepted request, even one that changed nothing. It fires before the
        // death check, so listeners still see a living component with HP 0.
        HealthModified?.Invoke(this, request, previousHP, previousShield);
        AnyHealthModified?.Invoke(this, request, previousHP, previousShield);

        // Any request type that leaves HP at zero kills, including SetHP with 0.
        if (CurrentHP <= 0)
        {
            if (enemyOwner != null)
                enemyOwner.HandleKilledByDamage();
            Die();
        }
    }

    /// <summary>
    /// Convenience overload. Vector3.negativeInfinity marks a request with no source location,
    /// which decides whether damage VFX can be raised.
    /// </summary>
    public void ModifyHealth(HealthModificationType type, int amount, Vector3 modSourceLocation,
                             TestController modSource = null, string weaponModel = null, Sprite weaponIcon = null)
    {
        if (modSourceLocation.Equals(Vector3.negativeInfinity))
            ModifyHealth(new TestHealthModificationRequest(type, amount, modSource, weaponModel, weaponIcon));
        else
            ModifyHealth(new TestHealthModificationRequest(type, amount, modSourceLocation, modSource, weaponModel, weaponIcon));
    }

    // -------------------------------------------------------
    // STAT APPLICATION
    // -------------------------------------------------------
    private int ApplyStatModifiedInt(int baseValue, StatType type)
    {
        // Non-positive input becomes 0, so a zero-amount heal or damage changes nothing.
        if (baseValue <= 0)
            return 0;

        if (statusHandler == null)
            return baseValue;

        var totals = statusHandler.GetTotals(type);
        // The flag is set only for DamageTaken, so heals are passed without it.
        return StatUtility.CalculateModifiedInt(baseValue, totals, preservePositiveAsOne: type == StatType.DamageTaken);
    }

    // -------------------------------------------------------
    // DAMAGE HELPERS
    // -------------------------------------------------------
    private void ApplyDamage(int damage, TestHealthModificationRequest request)
    {
        if (damage <= 0)
            return;

        // The VFX event is raised before any check of whether the damage reaches the shield or HP.
        if (request.HasSourceLocation && damageVFXEvent != null)
            damageVFXEvent.RaiseEvent(request.SourceLocation);

        if (CurrentShield <= 0)
        {
            SetCurrentHP(Mathf.Max(0, CurrentHP - damage));
            return;
        }

        // The shield absorbs damage first and any overflow carries into HP. Example: shield 20, HP
        // 100 and damage 50 give a remainder of -30, so the shield becomes 0 and HP becomes 70.
        var shieldRemainder = CurrentShield - damage;
        if (shieldRemainder >= 0)
        {
            SetCurrentShield(shieldRemainder);
        }
        else
        {
            SetCurrentShield(0);
            SetCurrentHP(Mathf.Max(0, CurrentHP + shieldRemainder));
        }
    }

    /// <summary>
    /// Bypasses both the shield and the DamageTaken stat.
    /// </summary>
    private void ApplyTrueDamage(int damage, TestHealthModificationRequest request)
    {
        if (damage <= 0)
            return;

        if (request.HasSourceLocation && damageVFXEvent != null)
            damageVFXEvent.RaiseEvent(request.SourceLocation);

        SetCurrentHP(Mathf.Max(0, CurrentHP - damage));
    }

    // -------------------------------------------------------
    // VFX
    // -------------------------------------------------------
    private void TryPlayHealVfx(int previousHp)
    {
        if (!healVfx) return;
        // Plays only when HP actually rose, so a heal at full HP shows nothing.
        if (CurrentHP <= previousHp) return;
        // Clearing first restarts the effect when heals arrive while it is still playing.
        healVfx.Clear(true);
        healVfx.Play(true);
    }

    private void TryPlayShieldGainVfx(int previousShield)
    {
        if (!shieldGainVfx) return;
        if (CurrentShield <= previousShield) return;
        shieldGainVfx.Clear(true);
        shieldGainVfx.Play(true);
    }

    // -------------------------------------------------------
    // RESPAWN / DEATH
    // -------------------------------------------------------
    public void Respawn()
    {
        // Unlike Initialise, this does not re-read stats or reset the maximums. It refills HP and
        // shield to the current MaxHP and maxShield.
        SetCurrentHP(MaxHP);
        SetCurrentShield(maxShield);
        IsDead = false;
        LastDamageSource = null;
        LastDamageWeaponKey = null;
        LastDamageWeaponIcon = null;
        OnSpawn?.Invoke();
    }

    public void Die()
    {
        // The guard makes repeated calls harmless, so OnDeath fires once per life.
        if (IsDead) return;
        IsDead = true;
        // Zeroing happens after IsDead is set, so the change events raised here see the component
        // as already dead.
        SetCurrentHP(0);
        SetCurrentShield(0);
        OnDeath?.Invoke();
    }

    // -------------------------------------------------------
    // STATUS HANDLER
    // -------------------------------------------------------
    private void EnsureStatusHandler()
    {
        if (statusHandler == null)
            statusHandler = GetComponent<StatusHandler>();
    }

    private void SubscribeToStatusHandler()
    {
        if (statusHandler == null)
            return;

        // Removing the handler before adding it keeps it from being attached twice if subscription
        // runs more than once.
        statusHandler.OnStatChanged -= HandleStatChanged;
        statusHandler.OnStatChanged += HandleStatChanged;
    }

    private void UnsubscribeFromStatusHandler()
    {
        if (statusHandler == null)
            return;
        statusHandler.OnStatChanged -= HandleStatChanged;
    }

    private void HandleStatChanged(StatType type)
    {
        // Only MaxHP stat changes matter here. Other stats are read at request time by
        // ApplyStatModifiedInt.
        if (type != StatType.MaxHP)
            return;

        RefreshMaxHpFromStats(adjustCurrentHp: true);
    }

    private void RefreshMaxHpFromStats(bool adjustCurrentHp)
    {
        // Without a status handler the base is used as-is, and either way the result is floored at
        // 1. Example: base 0 with no handler gives MaxHP 1.
        var modifiedMax = statusHandler != null
            ? Mathf.Max(1, StatUtility.CalculateModifiedInt(maxHP, statusHandler.GetTotals(StatType.MaxHP)))
            : Mathf.Max(1, maxHP);

        // An unchanged value raises no event and skips the HP clamp.
        if (MaxHP == modifiedMax)
            return;

        var previousMax = MaxHP;
        MaxHP = modifiedMax;
        MaxHPChanged?.Invoke(previousMax, MaxHP);

        if (!adjustCurrentHp)
            return;

        // Shrinking MaxHP cuts current HP down to it, while growing MaxHP leaves current HP where
        // it was.
        SetCurrentHP(Mathf.Clamp(CurrentHP, 0, MaxHP));
    }

    private void SetMaxHP(int value)
    {
        // Compares base values, so a request that leaves the base unchanged also skips the stat
        // refresh.
        if (maxHP == value) return;
        maxHP = value;
        RefreshMaxHpFromStats(adjustCurrentHp: true);
    }

    private void SetCurrentHP(int value)
    {
        // Equal values raise no event, and the other setters follow the same pattern.
        if (CurrentHP == value) return;
        var previous = CurrentHP;
        CurrentHP = value;
        CurrentHPChanged?.Invoke(previous, CurrentHP);
    }

    private void SetMaxShield(int value)
    {
        if (maxShield == value) return;
        var previous = maxShield;
        maxShield = value;
        // Lowering capacity here does not clamp CurrentShield, so callers clamp it themselves.
        MaxShieldChanged?.Invoke(previous, maxShield);
    }

    private void SetCurrentShield(int value)
    {
        if (CurrentShield == value) return;
        var previous = CurrentShield;
        CurrentShield = value;
        CurrentShieldChanged?.Invoke(previous, CurrentShield);
    }
}
