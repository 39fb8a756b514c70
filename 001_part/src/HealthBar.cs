/*
 * Shows a HealthComponent's hit points and shield as two-image split bars. InitializeHealthBar
 * subscribes both update methods to the component's max and current value-change events and draws
 * once; OnDisable removes those handlers and forgets the component. Each update reads the values
 * straight from the component, turns them into a 0–1 fraction, and lets ApplySplitFill share that
 * fraction across a left and a right image.
 */
using UnityEngine;
using UnityEngine.UI;

// =============================================================  
//  HealthBar  
//  Straight Linear JRPG Bar – No Flip / No Doubling
//  Two-Image System  
// =============================================================  
public class HealthBar : MonoBehaviour
{
    [Header("Health Images")]
    [SerializeField] private Image healthLeft;
    [SerializeField] private Image healthRight;

    [Header("Shield Images")]
    [SerializeField] private Image shieldLeft;
    [SerializeField] private Image shieldRight;

    private HealthComponent health;

    // ---------------------------------------------------------  
    //  Lifecycle
    // ---------------------------------------------------------  
    private void OnDisable()
    {
        if (!health)
            return;

        health.MaxHP.OnValueChanged -= UpdateHealthBar;
        health.CurrentHP.OnValueChanged -= UpdateHealthBar;
        health.MaxShield.OnValueChanged -= UpdateShieldBar;
        health.CurrentShield.OnValueChanged -= UpdateShieldBar;

        // Clearing the reference makes later update calls return early until InitializeHealthBar
        // is called again.
        health = null;
    }

    // ---------------------------------------------------------  
    //  Initialize Health Bar
    // ---------------------------------------------------------  
    public void InitializeHealthBar(HealthComponent healthComponent)
    {
        health = healthComponent;

        health.MaxHP.OnValueChanged += UpdateHealthBar;
        health.CurrentHP.OnValueChanged += UpdateHealthBar;
        health.MaxShield.OnValueChanged += UpdateShieldBar;
        health.CurrentShield.OnValueChanged += UpdateShieldBar;

        // The arguments are ignored because the methods read current values from the component, so
        // the zeros only trigger the first draw.
        UpdateHealthBar(0, 0);
        UpdateShieldBar(0, 0);
    }

    // ---------------------------------------------------------  
    //  Health Bar – linear fill, no flip
    // ---------------------------------------------------------  
    public void UpdateHealthBar(int _, int __)
    {
        // A maximum of zero or less would divide by zero, so the bar is left unchanged instead.
        if (!health || health.MaxHP.Value <= 0)
            return;

        float percent = (float)health.CurrentHP.Value / health.MaxHP.Value;
        float clamped = Mathf.Clamp01(percent);

        ApplySplitFill(clamped, healthLeft, healthRight);
    }

    // ---------------------------------------------------------  
    //  Shield Bar – same simple rule
    // ---------------------------------------------------------  
    public void UpdateShieldBar(int _, int __)
    {
        // With no maximum shield, the shield root is neither shown nor hidden here; it keeps
        // whatever state it had.
        if (!health || health.MaxShield.Value <= 0)
            return;

        int shield = health.CurrentShield.Value;
        int maxShield = health.MaxShield.Value;

        // Toggle parent UI
        shieldLeft.transform.parent.gameObject.SetActive(shield > 0);

        if (shield <= 0)
            return;

        float percent = (float)shield / maxShield;
        float clamped = Mathf.Clamp01(percent);

        ApplySplitFill(clamped, shieldLeft, shieldRight);
    }

    // ---------------------------------------------------------  
    //  Apply fill correctly (no flip)
    // ---------------------------------------------------------  
    private void ApplySplitFill(float percent, Image left, Image right)
    {
        // The left image fills over the first half and the right over the second: 0.3 gives left
        // 0.6 and right 0; 0.75 gives left 1 and right 0.5.
        float leftPercent = percent >= 0.5f ? 1f : percent / 0.5f;
        float rightPercent = percent > 0.5f ? (percent - 0.5f) / 0.5f : 0f;

        left.fillAmount = leftPercent;
        right.fillAmount = rightPercent;
    }
}
