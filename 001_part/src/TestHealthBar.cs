/*
 * Drives split health and shield bars and up to five life icons. InitializeHealthBar hooks the
 * update methods to a TestHealthComponent's change events, and OnDisable or a later initialize
 * unhooks them. The last written fill amounts and shield root state are cached, so repeated events
 * skip identical UI writes. Lives are a plain counter shown by setting each icon's alpha to 1 or
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class TestHealthBar : MonoBehaviour
{
    private const int MaxLives = 5;

    [Header("Health Images")]
    [SerializeField] private Image healthLeft;
    [SerializeField] private Image healthRight;

    [Header("Lives")]
    [SerializeField] private Image[] livesImages;

    [Header("Shield Images")]
    [SerializeField] private Image shieldLeft;
    [SerializeField] private Image shieldRight;

    private TestHealthComponent health;
    private int maxLives;

    /// <summary>
    /// Starting at -1, outside the 0–1 fill range, forces the first update to write both images.
    /// </summary>
    private float lastHealthLeftFill = -1f;
    private float lastHealthRightFill = -1f;
    private float lastShieldLeftFill = -1f;
    private float lastShieldRightFill = -1f;
    private bool lastShieldRootActive;
    private bool lastShieldHasMax;

    public int LifeCount { get; private set; }

    private void Awake()
    {
        // Usable lives are capped by both the constant and the icon count: seven icons give 5,
        // three give 3, and none gives 0, which disables AddLife and RemoveLife.
        maxLives = Mathf.Min(MaxLives, livesImages != null ? livesImages.Length : 0);
        // LifeCount is already 0, so this returns before touching icons; they keep their scene
        // alpha until the count first changes.
        SetLifeCount(0);
    }

    private void OnDisable()
    {
        DeregisterHealthComponent();
    }

    public void InitializeHealthBar(TestHealthComponent healthComponent)
    {
        // Unhooking first keeps a second call from subscribing twice; a null argument leaves the
        // bar idle.
        DeregisterHealthComponent();

        health = healthComponent;
        if (!health) return;

        health.MaxHPChanged += UpdateHealthBar;
        health.CurrentHPChanged += UpdateHealthBar;
        health.MaxShieldChanged += UpdateShieldBar;
        health.CurrentShieldChanged += UpdateShieldBar;

        UpdateHealthBar(0, 0);
        UpdateShieldBar(0, 0);
    }

    public void UpdateHealthBar(int _, int __)
    {
        if (!health || health.MaxHP <= 0 || !healthLeft || !healthRight) return;
        float percent = Mathf.Clamp01((float)health.CurrentHP / health.MaxHP);
        ApplySplitFillIfChanged(percent, healthLeft, healthRight, ref lastHealthLeftFill, ref lastHealthRightFill);
    }

    public void UpdateShieldBar(int _, int __)
    {
        if (!health || !shieldLeft || !shieldRight) return;

        bool shieldHasMax = health.MaxShield > 0;
        Transform shieldRoot = shieldLeft.transform.parent;
        GameObject shieldRootObject = shieldRoot ? shieldRoot.gameObject : null;

        if (!shieldHasMax)
        {
            // With no maximum shield, the root is hidden once and then left alone while the
            // maximum stays at zero.
            if (shieldRootObject && (lastShieldHasMax || shieldRootObject.activeSelf))
            {
                shieldRootObject.SetActive(false);
                lastShieldRootActive = false;
            }
            lastShieldHasMax = false;
            return;
        }

        lastShieldHasMax = true;

        int shield = health.CurrentShield;
        int maxShield = health.MaxShield;
        bool rootActive = shield > 0;

        // SetActive is called only when visibility flips between shield above zero and not.
        if (shieldRootObject && rootActive != lastShieldRootActive)
        {
            shieldRootObject.SetActive(rootActive);
            lastShieldRootActive = rootActive;
        }

        if (!rootActive) return;

        // maxShield is known to be above zero here, so the division cannot be by zero.
        float percent = Mathf.Clamp01((float)shield / maxShield);
        ApplySplitFillIfChanged(percent, shieldLeft, shieldRight, ref lastShieldLeftFill, ref lastShieldRightFill);
    }

    public void AddLife(int amount = 1)
    {
        if (maxLives <= 0 || amount <= 0) return;
        // For example, LifeCount 4 with maxLives 5 and AddLife(3) clamps to 5.
        SetLifeCount(Mathf.Clamp(LifeCount + amount, 0, maxLives));
    }

    public void RemoveLife(int amount = 1)
    {
        if (maxLives <= 0 || amount <= 0) return;
        SetLifeCount(Mathf.Clamp(LifeCount - amount, 0, maxLives));
    }

    private void ApplySplitFillIfChanged(float percent, Image left, Image right, ref float lastLeftFill, ref float lastRightFill)
    {
        float leftPercent = percent >= 0.5f ? 1f : percent * 2f;
        float rightPercent = percent > 0.5f ? (percent - 0.5f) * 2f : 0f;

        // Approximately compares with a small tolerance, so near-equal fills are not rewritten.
        if (!Mathf.Approximately(lastLeftFill, leftPercent))
        {
            left.fillAmount = leftPercent;
            lastLeftFill = leftPercent;
        }

        if (!Mathf.Approximately(lastRightFill, rightPercent))
        {
            right.fillAmount = rightPercent;
            lastRightFill = rightPercent;
        }
    }

    private void SetLifeCount(int targetLifeCount)
    {
        int clamped = Mathf.Clamp(targetLifeCount, 0, maxLives);
        if (clamped == LifeCount) return;

        int previous = LifeCount;
        LifeCount = clamped;

        if (livesImages == null || livesImages.Length == 0) return;

        if (LifeCount > previous)
        {
            int showTo = Mathf.Min(LifeCount, livesImages.Length);
            // Gaining lives reveals only the new icons: going from 1 to 3 sets indexes 1 and 2 to
            // full alpha.
            for (int i = previous; i < showTo; i++) SetLifeAlpha(i, 1f);
        }
        else
        {
            // Losing lives hides icons from the highest shown one downward: going from 4 to 1
            // clears indexes 3, 2 and 1.
            int hideFrom = Mathf.Min(previous, livesImages.Length) - 1;
            for (int i = hideFrom; i >= Mathf.Max(LifeCount, 0); i--) SetLifeAlpha(i, 0f);
        }
    }

    private void SetLifeAlpha(int index, float alpha)
    {
        if (livesImages == null || index < 0 || index >= livesImages.Length) return;
        Image img = livesImages[index];
        if (!img) return;

        Color color = img.color;
        if (!Mathf.Approximately(color.a, alpha))
        {
            color.a = alpha;
            img.color = color;
        }
    }

    private void DeregisterHealthComponent()
    {
        if (!health) return;
        health.MaxHPChanged -= UpdateHealthBar;
        health.CurrentHPChanged -= UpdateHealthBar;
        health.MaxShieldChanged -= UpdateShieldBar;
        health.CurrentShieldChanged -= UpdateShieldBar;
        health = null;
    }
}
