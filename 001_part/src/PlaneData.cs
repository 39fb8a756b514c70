/*
 * Defines one plane as an editor asset: display colours and text, class and generation, four
 * ability slots, speed and acceleration, rotation inertia and acceleration, maneuver tuning,
 * resonance boost settings, weight, engine audio and storage capacity. OnValidate keeps the speed
 * range inside SpeedUtility's global limits whenever the asset is edited.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Plane Data", menuName = "Scriptable/Plane")]
public class PlaneData : ScriptableObject
{
    [Header("Visual Info")]
    public Color backgroundColor;
    public Color highlightColor;
    public Color textColor;

    [Header("Core Info")]
    public string planeName;
    public string codename;
    public Sprite thumbnail;
    [TextArea] public string description;
    [TextArea] public string flavourText;

    [Header("General Info")]
    public PlaneClass planeClass;
    public PlaneGeneration generation;

    [Header("Abilities")]
    public AbilityData uniquePassive;
    public AbilityData skill1;
    public AbilityData skill2;
    public AbilityData ultimate;

    [Header("Speed & Acceleration")]
    [MinMaxFloatOptions(0, 60)]
    public MinMaxFloat speed;
    public float acceleration;
    public float deceleration;
    public float accelerationLimit;

    [Header("Rotation (Inertia & Accel)")]
    public float rollInertia;
    public float pitchInertia;
    public float yawInertia;

    public float rollAccel;
    public float pitchAccel;
    public float yawAccel;

    [Header("Advanced Maneuvers")]
    public float autoLevelSpeed;
    public float barrelRollSpeed;
    public float brakeMultiplier;
    public float quickTurnMultiplier;
    public float lateralForceMultiplier;

    [Header("Boost System")]
    public float resonanceDrainRate;
    public float resonanceRechargeRate;
    public float resonanceRechargeDelay;
    public float resonanceTransitionDuration;
    public float resonanceSpeedMultiplier;

    [Header("Weight")]
    public int baseWeight;
    /// <summary>
    /// The inspector limits the tolerance to between 0.1 and 1.
    /// </summary>
    [Range(0.1f, 1f)]
    public float weightTolerance;

    [Header("Engine")]
    public AudioClip engineSound;

    [Header("Inventory")]
    public int baseStorageCapacity;

    /// <summary>
    /// Unity calls this in the editor when values change. Each end of speed is clamped separately
    /// into SpeedUtility's min and max, so a value typed outside those limits snaps to the nearest
    /// one.
    /// </summary>
    private void OnValidate()
    {
        speed.min = Mathf.Clamp(speed.min, SpeedUtility.MinSpeed, SpeedUtility.MaxSpeed);
        speed.max = Mathf.Clamp(speed.max, SpeedUtility.MinSpeed, SpeedUtility.MaxSpeed);
    }
}
