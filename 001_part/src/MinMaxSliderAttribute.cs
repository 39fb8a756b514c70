/*
 * Two attributes, one for floats and one for ints, that carry inspector options for a min/max
 * field: whether to draw a slider, overall limits, ranges to clamp each end into, and fixed values
 * that lock each end. The fields only hold settings, which take effect only through whatever
 * drawer reads them.
 */
using UnityEngine;

public sealed class MinMaxFloatOptionsAttribute : PropertyAttribute
{
    //  Slider
    public bool showSlider = true;

    //  Limits
    public bool useLimits = false;
    public float limitMin;
    public float limitMax;

    //  Clamps
    public bool clampMin = false;
    public float minLower;
    public float minUpper;

    public bool clampMax = false;
    public float maxLower;
    public float maxUpper;

    //  Locks
    public bool lockMin = false;
    public float lockedMin;

    public bool lockMax = false;
    public float lockedMax;

    //  Constructors
    public MinMaxFloatOptionsAttribute() { }

    /// <summary>
    /// Passing limits here also turns useLimits on; other options can be given as named arguments,
    /// e.g. clampMin = true.
    /// </summary>
    public MinMaxFloatOptionsAttribute(float limitMin, float limitMax)
    {
        this.useLimits = true;
        this.limitMin = limitMin;
        this.limitMax = limitMax;
    }
}

public sealed class MinMaxIntOptionsAttribute : PropertyAttribute
{
    //  Slider
    public bool showSlider = true;

    //  Limits
    public bool useLimits = false;
    public int limitMin;
    public int limitMax;

    //  Clamps
    public bool clampMin = false;
    public int minLower;
    public int minUpper;

    public bool clampMax = false;
    public int maxLower;
    public int maxUpper;

    //  Locks
    public bool lockMin = false;
    public int lockedMin;

    public bool lockMax = false;
    public int lockedMax;

    //  Constructors
    public MinMaxIntOptionsAttribute() { }

    /// <summary>
    /// As in the float version, passing limits turns useLimits on.
    /// </summary>
    public MinMaxIntOptionsAttribute(int limitMin, int limitMax)
    {
        this.useLimits = true;
        this.limitMin = limitMin;
        this.limitMax = limitMax;
    }
}
