/*
 * Base class for a plane's abilities. It holds aether, which regenerates each frame up to
 * maxAether, and reads skill costs and the ultimate cooldown from PlaneData in Initialize. The
 * local pilot's input events go to TryUse methods, which check aether, call the subclass ability,
 * and spend only when it returns true. The passive follows the health component's spawn and death
 * events, subscribed in OnEnable once initialized, and Update starts it once for a plane already
 * alive. Sets that are not bots update the battle UI highlights, costs and cooldown text each
 * frame.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public abstract class PlaneAbilitySet : MonoBehaviour
{
    [Header("Aether Settings")]
    public float maxAether = 100f;
    public float regenRate = 1f;
    public Color highlightColor = Color.yellow;

    /// <summary>
    /// Assigned in Initialize, and used by subclasses for self damage and heat from damage.
    /// </summary>
    protected HealthComponent health;

    public PlaneData planeData;

    [Header("UI")]
    public HeroBattleUI heroBattleUI;

    public float currentAether;

    [Header("Ability Data")]
    public float skill1AetherCost;
    public float skill2AetherCost;
    public float ultimateAetherCost;

    public float ultimateCooldown;
    /// <summary>
    /// Counts down to zero. It starts at the full cooldown, so the ultimate is unavailable until
    /// the first charge time has passed.
    /// </summary>
    float ultTimer;

    private bool hasInitialized = false;
    private bool isBotHandler = false;
    /// <summary>
    /// Ensures Update starts the passive at most once.
    /// </summary>
    private bool passiveStarted = false;

    public abstract void EnablePassive();
    public abstract void DisablePassive();
    public abstract bool UseSkill1();
    public abstract bool UseSkill2();
    public abstract bool UseUltimate();

    protected virtual void OnEnable()
    {
        // Before Initialize, health is unassigned. Removing before adding keeps a single
        // subscription per event when OnEnable runs more than once.
        if (!hasInitialized) return;
        health.OnSpawn -= EnablePassive;
        health.OnDeath -= DisablePassive;
        health.OnSpawn += EnablePassive;
        health.OnDeath += DisablePassive;
    }

    protected virtual void OnDisable()
    {
        // A passive that switched the set off (DisablePassive) still waits for the next spawn.
        if (!hasInitialized || gameObject.activeInHierarchy) return;
        health.OnSpawn -= EnablePassive;
        health.OnDeath -= DisablePassive;
    }

    protected virtual void OnDestroy()
    {
        // The InputManager outlives the plane: its skill inputs go with it.
        if (InputManager.Instance == null) return;
        InputManager.Instance.OnSkill1 -= TryUseSkill1;
        InputManager.Instance.OnSkill2 -= TryUseSkill2;
        InputManager.Instance.OnUltimate -= TryUseUltimate;
    }

    public virtual void Initialize(bool isBot)
    {
        // Without PlaneData, hasInitialized stays false, so Update and OnEnable do nothing for
        // this set.
        if (planeData == null)
        {
            Debug.LogError($"PlaneData is not assigned in {gameObject.name}");
            return;
        }

        skill1AetherCost = planeData.skill1.aetherCost;
        skill2AetherCost = planeData.skill2.aetherCost;
        ultimateAetherCost = planeData.ultimate.aetherCost;

        ultimateCooldown = planeData.ultimate.chargeTime;
        // The ultimate begins on cooldown.
        ultTimer = ultimateCooldown;

        health = GetComponent<HealthComponent>();


        if (isBot)
        {
            // Bots get no UI icons, no input events and no UI updates.
            isBotHandler = true;
            hasInitialized = true;
        }

        else
        {
            SetAbilityIcons();
            hasInitialized = true;

            // The local pilot's skill inputs.
            if (InputManager.Instance && TryGetComponent(out Controller pilot) && pilot.IsOwner)
            {
                InputManager.Instance.OnSkill1 += TryUseSkill1;
                InputManager.Instance.OnSkill2 += TryUseSkill2;
                InputManager.Instance.OnUltimate += TryUseUltimate;
            }
        }

        // Subscribes once initialized (OnEnable does nothing before).
        OnEnable();
    }

    protected virtual void Update()
    {
        if (!hasInitialized) return;

        // A plane that was already alive when the set initialized missed OnSpawn: its passive starts here.
        if (!passiveStarted && !health.IsDead.Value) { passiveStarted = true; EnablePassive(); }

        // Regeneration runs every frame, for bots as well.
        GainAether(regenRate * Time.deltaTime);

        if (ultTimer > 0f) ultTimer -= Time.deltaTime;
        // The code below touches only the UI, so bots return here.
        if (isBotHandler) return;

        bool canUseSkill1 = HasEnoughAether(skill1AetherCost);
        heroBattleUI.Skill1HighlightImage.color = canUseSkill1 ? highlightColor : Color.clear;
        heroBattleUI.Skill1CostText.text = Mathf.RoundToInt(skill1AetherCost).ToString();

        bool canUseSkill2 = HasEnoughAether(skill2AetherCost);
        heroBattleUI.Skill2HighlightImage.color = canUseSkill2 ? highlightColor : Color.clear;
        heroBattleUI.Skill2CostText.text = Mathf.RoundToInt(skill2AetherCost).ToString();

        bool readyUlt = ultTimer <= 0f && HasEnoughAether(ultimateAetherCost);
        heroBattleUI.UltimateHighlightImage.color = readyUlt ? highlightColor : Color.clear;
        heroBattleUI.UltimateCostText.text = Mathf.RoundToInt(ultimateAetherCost).ToString();
        // CeilToInt shows 2.3 seconds as 3. At zero the text is blank.
        heroBattleUI.UltimateCooldownText.text = (ultTimer > 0f) ? Mathf.CeilToInt(ultTimer).ToString() : "";
    }

    public bool HasEnoughAether(float cost) => currentAether >= cost;

    public void SpendAether(float amount)
    {
        // Aether never goes below 0.
        currentAether = Mathf.Max(0, currentAether - amount);
        if (!isBotHandler) UpdateAetherBar();
    }

    public void GainAether(float amount)
    {
        // Zero or negative amounts change nothing and never count as overflow.
        if (amount <= 0) return;

        float prev = currentAether;
        currentAether = Mathf.Min(maxAether, currentAether + amount);

        float actuallyGained = currentAether - prev;
        // Example: max 100, current 99.5, amount 2 gives current 100, gained 0.5 and overflow 1.5.
        float overflow = amount - actuallyGained;

        // Only a capped bar overflows; the sum's float rounding alone is no overflow.
        if (overflow > 0f && currentAether >= maxAether)
        {
            HandleAetherOverflow(overflow);
        }

        if (!isBotHandler) UpdateAetherBar();
    }

    /// <summary>
    /// Receives only the part of a gain above maxAether.
    /// </summary>
    protected virtual void HandleAetherOverflow(float overflowAmount)
    {
        // Do nothing by default
    }

    void UpdateAetherBar()
    {
        if (heroBattleUI == null) return;
        // The bar is drawn in two halves. At 0.75, the left half is full and the right is 0.5. At
        // 0.25, the left is 0.5 and the right is 0.
        float percent = Mathf.Clamp01(currentAether / maxAether);
        heroBattleUI.AetherBarLeft.fillAmount = percent >= 0.5f ? 1f : percent / 0.5f;
        heroBattleUI.AetherBarRight.fillAmount = percent > 0.5f ? (percent - 0.5f) / 0.5f : 0f;
    }

    void TryUseSkill1() { if (!HasEnoughAether(skill1AetherCost)) return; if (!UseSkill1()) return; SpendAether(skill1AetherCost); }
    void TryUseSkill2() { if (!HasEnoughAether(skill2AetherCost)) return; if (!UseSkill2()) return; SpendAether(skill2AetherCost); }
    /// <summary>
    /// The cooldown is checked before aether, and it restarts only after a successful use.
    /// </summary>
    void TryUseUltimate() { if (ultTimer > 0) return; if (!HasEnoughAether(ultimateAetherCost)) return; if (!UseUltimate()) return; SpendAether(ultimateAetherCost); ultTimer = ultimateCooldown; }

    private void SetAbilityIcons()
    {
        heroBattleUI.Skill1IconImage.sprite = planeData.skill1.icon;
        heroBattleUI.Skill2IconImage.sprite = planeData.skill2.icon;
        heroBattleUI.UltimateIconImage.sprite = planeData.ultimate.icon;
    }
}
