/*
 * Fills a weapon stats panel from a WeaponData asset. SetWeapon writes formatted text for each
 * stat and takes the ammo icon from AssetUtility's ammo-pack table. It shows the overheat rows
 * only for weapons that can overheat.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WeaponDisplay : MonoBehaviour
{
    [Header("Basic Info")]
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text modelText;
    [SerializeField] private TMP_Text flavorText;

    [Header("Stat Fields")]
    [SerializeField] private TMP_Text ammoClassText;
    [SerializeField] private Image ammoClassImage;
    [SerializeField] private TMP_Text damageText;
    [SerializeField] private TMP_Text fireRateText;
    [SerializeField] private TMP_Text reloadRateText;
    [SerializeField] private TMP_Text rangeText;
    [SerializeField] private TMP_Text weightText;
    [SerializeField] private TMP_Text adsText;
    [SerializeField] private TMP_Text magSizeText;

    [Header("Overheat Fields")]
    [SerializeField] private TMP_Text maxHeatText;
    [SerializeField] private TMP_Text decayRateText;
    [SerializeField] private TMP_Text delayText;
    [SerializeField] private TMP_Text cooldownPenaltyText;

    public void SetWeapon(WeaponData data)
    {
        // A null asset leaves whatever the panel showed before.
        if (!data) return;

        nameText.text = data.weaponName;
        modelText.text = data.modelName;

        // flavorText is the only optional reference; the other fields are used unchecked, so they
        // must be assigned.
        if (flavorText) flavorText.text = data.flavorText;

        ammoClassText.text = EnumDisplayFormatter.ToDisplayName(data.ammoClass.ToString());
        // Null when no AmmoPack for this class was loaded, which leaves the image without a
        // sprite.
        ammoClassImage.sprite = AssetUtility.GetSpriteForAmmoClass(data.ammoClass);
        damageText.text = data.damage.ToString();
        // F2 keeps two decimals, so 0.5 shows as "0.50s". F0 rounds to whole units, so a range of
        // 249.6 shows as "250m".
        fireRateText.text = $"{data.fireRate:F2}s";
        reloadRateText.text = $"{data.reloadRate:F2}s";
        rangeText.text = $"{data.range:F0}m";
        weightText.text = data.weaponWeight.ToString();
        adsText.text = $"{data.ADSTime:F2}s";
        magSizeText.text = data.maxAmmoInMag.ToString();

        // Show/hide overheat group
        maxHeatText.transform.parent.gameObject.SetActive(data.canOverHeat);
        decayRateText.transform.parent.gameObject.SetActive(data.canOverHeat);
        delayText.transform.parent.gameObject.SetActive(data.canOverHeat);
        cooldownPenaltyText.transform.parent.gameObject.SetActive(data.canOverHeat);

        if (data.canOverHeat)
        {
            maxHeatText.text = data.maxOverHeatCount.ToString();
            decayRateText.text = $"{data.overHeatDecayRate:F1}/s";
            delayText.text = $"{data.overHeatDecayDelay:F1}s";
            cooldownPenaltyText.text = $"{data.cooldownPenalty:F1}s";
        }
    }
}
