/*
 * Drives a four-tile ability panel for a plane: each tile shows one of the plane's abilities, and
 * clicking a tile opens a shared detail panel with that ability's name and description. Awake
 * wraps the inspector tile groups in bindings and hooks up the buttons. SetPlane then fills the
 * tiles from a PlaneData. ShowDetails and HideDetails share the selected index and selection time,
 * which decide which tile is highlighted and whether a repeat click closes the panel. The
 * AbilitySlot value is the index into both the tile and ability arrays, so the two must stay in
 * the same order.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class PlaneAbilityPanelController : MonoBehaviour
{
    /// <summary>
    /// The numeric values are used directly as array indexes in SetPlane, WireButtons and
    /// RefreshSelectionState, so they must stay 0 to 3 in this order.
    /// </summary>
    private enum AbilitySlot
    {
        Passive = 0,
        Skill1 = 1,
        Skill2 = 2,
        Ultimate = 3,
    }

    /// <summary>
    /// Serializable so the inspector can show one group of widget references per tile; any of them
    /// may be left unassigned.
    /// </summary>
    [System.Serializable]
    private sealed class TileReferences
    {
        [SerializeField] private RectTransform root;
        [SerializeField] private Button button;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image iconImage;
        [SerializeField] private Graphic costIcon;
        [SerializeField] private TMP_Text costText;
        [SerializeField] private Graphic cooldownIcon;
        [SerializeField] private TMP_Text cooldownText;

        public RectTransform Root => root;
        public Button Button => button;
        public Image BackgroundImage => backgroundImage;
        public Image IconImage => iconImage;
        public Graphic CostIcon => costIcon;
        public TMP_Text CostText => costText;
        public Graphic CooldownIcon => cooldownIcon;
        public TMP_Text CooldownText => cooldownText;
    }

    /// <summary>
    /// Runtime wrapper around one tile's widgets that fills them from an AbilityData and swaps the
    /// background between the selected and unselected colors.
    /// </summary>
    private sealed class TileBinding
    {
        private readonly Image backgroundImage;
        private readonly Image iconImage;
        private readonly Graphic costIcon;
        private readonly TMP_Text costText;
        private readonly Graphic cooldownIcon;
        private readonly TMP_Text cooldownText;
        private readonly Color defaultColor;
        private readonly Color selectedColor;

        /// <summary>
        /// A null references object leaves every widget null, so Apply returns at once and
        /// SetSelected does nothing for that tile.
        /// </summary>
        public TileBinding(
            AbilitySlot slot,
            TileReferences references,
            Color selectedBackgroundColor,
            Color unselectedBackgroundColor)
        {
            Slot = slot;
            Root = references?.Root;
            Button = references?.Button;
            backgroundImage = references?.BackgroundImage;
            iconImage = references?.IconImage;
            costIcon = references?.CostIcon;
            costText = references?.CostText;
            cooldownIcon = references?.CooldownIcon;
            cooldownText = references?.CooldownText;
            defaultColor = unselectedBackgroundColor;
            selectedColor = selectedBackgroundColor;

            if (backgroundImage)
                backgroundImage.color = defaultColor;
        }

        public AbilitySlot Slot { get; }

        private Transform Root { get; }

        public Button Button { get; }

        /// <summary>
        /// Hides the whole tile when the slot has no ability; otherwise sets the icon and shows
        /// cost or cooldown widgets according to the slot.
        /// </summary>
        public void Apply(AbilityData ability, AbilitySlot slot)
        {
            if (!Root)
                return;

            bool hasAbility = ability != null;
            Root.gameObject.SetActive(hasAbility);
            if (!hasAbility)
                return;

            if (iconImage)
                iconImage.sprite = ability.icon;

            // Skill1, Skill2 and Ultimate show the aether cost, and only Ultimate also shows the
            // charge time; Passive shows neither.
            bool isUtilitySlot = slot == AbilitySlot.Skill1 || slot == AbilitySlot.Skill2 || slot == AbilitySlot.Ultimate;
            bool isUltimateSlot = slot == AbilitySlot.Ultimate;

            if (costIcon)
                costIcon.gameObject.SetActive(isUtilitySlot);

            if (costText)
            {
                costText.gameObject.SetActive(isUtilitySlot);
                if (isUtilitySlot)
                    costText.text = ability.aetherCost.ToString();
            }

            if (cooldownIcon)
                cooldownIcon.gameObject.SetActive(isUltimateSlot);

            if (cooldownText)
            {
                cooldownText.gameObject.SetActive(isUltimateSlot);
                if (isUltimateSlot)
                    cooldownText.text = ability.chargeTime.ToString();
            }

            // A refilled tile always starts unhighlighted; RefreshSelectionState re-applies the
            // highlight afterwards.
            SetSelected(false);
        }

        public void SetSelected(bool isSelected)
        {
            if (!backgroundImage)
                return;

            backgroundImage.color = isSelected ? selectedColor : defaultColor;
        }
    }

    [Header("Ability Tiles")]
    [SerializeField] private TileReferences passiveTile;
    [SerializeField] private TileReferences skill1Tile;
    [SerializeField] private TileReferences skill2Tile;
    [SerializeField] private TileReferences ultimateTile;

    [Header("Tile Colors")]
    [SerializeField] private Color selectedBackgroundColor = new Color(0.76f, 0.66f, 0.36f, 1f);
    [SerializeField] private Color unselectedBackgroundColor = new Color(0.08f, 0.14f, 0.2f, 0.50f);

    [Header("Detail Panel")]
    [SerializeField] private CanvasGroup detailPanel;
    [SerializeField] private TMP_Text abilityNameText;
    [SerializeField] private TMP_Text abilityDescriptionText;
    [SerializeField] private Button dismissButton;

    [Header("Selection Timing")]
    [SerializeField, Min(0f)] private float deselectDelaySeconds = 0.15f;

    private TileBinding[] tiles;
    private AbilityData[] abilities;
    /// <summary>
    /// -1 means no tile is selected, so no index in RefreshSelectionState matches.
    /// </summary>
    private int selectedAbilityIndex = -1;

    private PlaneData currentPlaneData;
    /// <summary>
    /// Negative infinity makes any elapsed time count as past the deselect delay.
    /// </summary>
    private float lastSelectionTime = float.NegativeInfinity;


    /// <summary>
    /// Bindings must exist before WireButtons reads them, and HideDetails starts the panel hidden
    /// with no tile highlighted.
    /// </summary>
    private void Awake()
    {
        CacheBindings();
        WireButtons();
        HideDetails();
    }

    /// <summary>
    /// Drops the runtime click listeners added in WireButtons so no callbacks to this component
    /// remain on the buttons.
    /// </summary>
    private void OnDestroy()
    {
        if (tiles != null && tiles.Length > 0)
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                TileBinding binding = tiles[i];
                if (binding == null || !binding.Button)
                    continue;

                binding.Button.onClick.RemoveAllListeners();
            }
        }

        if (dismissButton)
            dismissButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Rebuilds the ability list and refills every tile. It returns early when the same plane is
    /// passed again, because abilities is non-empty after any earlier call; this also covers a
    /// repeated null.
    /// </summary>
    public void SetPlane(PlaneData planeData)
    {
        if (currentPlaneData == planeData && abilities != null && abilities.Length > 0)
            return;

        currentPlaneData = planeData;

        // Order matches AbilitySlot, so abilities[i] belongs to the tile whose Slot is i. A null
        // plane gives four nulls, which hide all tiles.
        abilities = new[]
        {
            planeData ? planeData.uniquePassive : null,
            planeData ? planeData.skill1 : null,
            planeData ? planeData.skill2 : null,
            planeData ? planeData.ultimate : null,
        };

        if (tiles != null && tiles.Length > 0)
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                AbilityData ability = i < abilities.Length ? abilities[i] : null;
                tiles[i]?.Apply(ability, (AbilitySlot)i);
            }
        }

        HideDetails();
    }

    /// <summary>
    /// Clears the selection and the text and hides the panel. It also runs when the dismiss button
    /// is clicked and after a plane change.
    /// </summary>
    public void HideDetails()
    {
        selectedAbilityIndex = -1;
        lastSelectionTime = float.NegativeInfinity;

        if (abilityNameText)
            abilityNameText.text = string.Empty;

        if (abilityDescriptionText)
            abilityDescriptionText.text = string.Empty;

        SetDetailPanelState(false);
        RefreshSelectionState();
    }

    private void CacheBindings()
    {
        tiles = new[]
        {
            new TileBinding(AbilitySlot.Passive, passiveTile, selectedBackgroundColor, unselectedBackgroundColor),
            new TileBinding(AbilitySlot.Skill1, skill1Tile, selectedBackgroundColor, unselectedBackgroundColor),
            new TileBinding(AbilitySlot.Skill2, skill2Tile, selectedBackgroundColor, unselectedBackgroundColor),
            new TileBinding(AbilitySlot.Ultimate, ultimateTile, selectedBackgroundColor, unselectedBackgroundColor),
        };
    }

    private void WireButtons()
    {
        if (tiles != null && tiles.Length > 0)
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                TileBinding binding = tiles[i];
                if (binding == null || !binding.Button)
                    continue;

                binding.Button.onClick.RemoveAllListeners();
                // Copies the slot into a per-iteration local so each lambda captures its own index
                // rather than the shared loop variable.
                int tileIndex = (int)binding.Slot;
                binding.Button.onClick.AddListener(() => ShowDetails(tileIndex));
            }
        }

        if (!dismissButton)
            return;

        dismissButton.onClick.RemoveAllListeners();
        dismissButton.onClick.AddListener(HideDetails);
    }

    /// <summary>
    /// Shows an ability's details, or toggles them closed when the selected tile is clicked again
    /// once the deselect delay has passed.
    /// </summary>
    private void ShowDetails(int abilityIndex)
    {
        if (abilities == null || abilities.Length <= 0)
            return;

        if (abilityIndex < 0 || abilityIndex >= abilities.Length)
            return;

        // Unscaled time keeps the delay working while the game's time scale is changed. For
        // example, with 0.15 s, a second click 0.1 s after the first re-shows the details and
        // restarts the timer, while one at 0.3 s hides them.
        if (selectedAbilityIndex == abilityIndex)
        {
            float elapsed = Time.unscaledTime - lastSelectionTime;
            if (elapsed >= deselectDelaySeconds)
            {
                HideDetails();
                return;
            }
        }

        AbilityData ability = abilities[abilityIndex];
        // An empty slot's tile is inactive anyway; this guard leaves the current selection
        // unchanged.
        if (ability == null)
            return;

        selectedAbilityIndex = abilityIndex;
        lastSelectionTime = Time.unscaledTime;

        if (abilityNameText)
            abilityNameText.text = ability.name;

        if (abilityDescriptionText)
            abilityDescriptionText.text = ability.description;

        SetDetailPanelState(true);
        RefreshSelectionState();
    }

    private void RefreshSelectionState()
    {
        if (tiles == null || tiles.Length <= 0)
            return;

        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i]?.SetSelected(i == selectedAbilityIndex);
        }
    }

    /// <summary>
    /// Uses CanvasGroup alpha and raycast blocking rather than deactivating the object, so a hidden
    /// panel neither shows nor catches clicks.
    /// </summary>
    private void SetDetailPanelState(bool isVisible)
    {
        if (!detailPanel)
            return;

        detailPanel.alpha = isVisible ? 1f : 0f;
        detailPanel.interactable = isVisible;
        detailPanel.blocksRaycasts = isVisible;
    }
}
