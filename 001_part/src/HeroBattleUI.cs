/*
 * Holds inspector-assigned references to a hero's battle HUD elements (two aether bar images, a
 * portrait, and highlight, cost and icon elements for two skills and an ultimate) and exposes each
 * through a read-only property, so other code can change what they show but cannot swap the
 * references.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroBattleUI : MonoBehaviour
{
    [SerializeField]
    private Image aetherBarLeft;

    [SerializeField]
    private Image aetherBarRight;

    [SerializeField]
    private Image heroImage;

    [Header("Skill 1 UI")]
    [SerializeField]
    private Image skill1HighlightImage;

    [SerializeField]
    private TMP_Text skill1CostText;

    [SerializeField]
    private Image skill1IconImage;

    [Header("Skill 2 UI")]
    [SerializeField]
    private Image skill2HighlightImage;

    [SerializeField]
    private TMP_Text skill2CostText;

    [SerializeField]
    private Image skill2IconImage;

    /// <summary>
    /// Unlike the two skill groups, the ultimate group also has a cooldown text.
    /// </summary>
    [Header("Ultimate UI")]
    [SerializeField]
    private Image ultHighlightImage;

    [SerializeField]
    private TMP_Text ultCostText;

    [SerializeField]
    private TMP_Text ultCooldownText;

    [SerializeField]
    private Image ultIconImage;

    /// <summary>
    /// Each property returns its serialized field as is, so it is null when nothing was assigned in
    /// the inspector.
    /// </summary>
    public Image AetherBarLeft => aetherBarLeft;
    public Image AetherBarRight => aetherBarRight;
    public Image HeroImage => heroImage;

    public Image Skill1HighlightImage => skill1HighlightImage;
    public TMP_Text Skill1CostText => skill1CostText;
    public Image Skill1IconImage => skill1IconImage;

    public Image Skill2HighlightImage => skill2HighlightImage;
    public TMP_Text Skill2CostText => skill2CostText;
    public Image Skill2IconImage => skill2IconImage;

    public Image UltimateHighlightImage => ultHighlightImage;
    public TMP_Text UltimateCostText => ultCostText;
    public TMP_Text UltimateCooldownText => ultCooldownText;
    public Image UltimateIconImage => ultIconImage;
}
