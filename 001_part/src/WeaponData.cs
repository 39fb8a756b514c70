/*
 * Defines one weapon as an asset: identity and display data, fire, reload and overheat sounds,
 * projectile, model and VFX prefabs, firing stats, magazine size, overheat tuning, plane
 * compatibility and tracer appearance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Weapon Data", menuName = "Scriptable/Weapon Data")]
public class WeaponData : ScriptableObject
{
    [Header("Identity")]
    public string weaponName;
    public string modelName;
    [TextArea] public string flavorText;

    public Sprite icon;
    public Color backgroundColor;

    public AudioClip fireSFX;
    public AudioClip reloadSFX;
    public AudioClip overheatSFX;

    public GameObject projectilePrefab;
    public GameObject weaponModel;
    public GameObject VFXObject;

    [Header("Stats")]
    public AmmoClass ammoClass;
    public int weaponWeight;
    public float ADSTime;
    public float fireRate;
    public float reloadRate;
    public float range;
    public int damage;

    [Header("Paired Weapon")]
    public bool isPairedWeapon;

    [Header("Magazine")]
    public int maxAmmoInMag;

    [Header("Overheat")]
    public bool canOverHeat;
    public float heatGainPerShot;
    public int maxOverHeatCount;
    public float overHeatDecayRate;
    public float overHeatDecayDelay;
    public float cooldownPenalty;

    /// <summary>
    /// Defaults to true, so new weapon assets start out marked as plane compatible.
    /// </summary>
    public bool isPlaneCompatible = true;

    /// <summary>
    /// Tracer defaults give new assets usable values: speed 600, lifetime 0.2, width 0.05, length
    /// 2, and 3 for tracerEveryNthRound.
    /// </summary>
    [Header("Tracer")]
    public float tracerSpeed = 600f;
    public float tracerLifetime = 0.2f;
    public float tracerWidth = 0.05f;
    public float tracerLength = 2f;
    public int tracerEveryNthRound = 3;

    /// <summary>
    /// Built from a single colour, so new assets start with a white tracer colour.
    /// </summary>
    public MinMaxColor tracerColorGradient = new MinMaxColor(Color.white);
}
