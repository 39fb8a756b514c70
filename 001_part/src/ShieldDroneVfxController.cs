/*
 * Animates electric effects on a shield using two independent random timers that each Update
 * checks against Time.time. The first is a surface burst, written into the shield renderer's
 * material property block. The second is an arc event, which also restarts that burst and draws up
 * to three jittered LineRenderer bolts from an origin transform to one random point on the shield
 * collider's sphere. After both timers are checked, the active burst and arcs advance by
 * Time.deltaTime. Arc slots are paired by index with arcLines and clamped to the shorter of the
 * two arrays. OnEnable and OnDisable both restore the shader properties and hide every arc, so
 * nothing half-faded stays visible.
 */
using UnityEngine;

/// <summary>
/// Drives shield-specific electric VFX:
/// a periodic surface burst and randomized line-renderer arcs across the shell.
/// </summary>
public class ShieldDroneVfxController : MonoBehaviour
{
    /// <summary>
    /// Property IDs are resolved once; the shield material's shader must expose these names for the
    /// property block values to show up.
    /// </summary>
    private static readonly int ElectricBurstTimeId = Shader.PropertyToID("_ElectricBurstTime");
    private static readonly int ElectricBurstOffsetId = Shader.PropertyToID("_ElectricBurstOffset");
    private static readonly int ElectricBurstColorId = Shader.PropertyToID("_ElectricBurstColor");

    [SerializeField] private MeshRenderer shieldRenderer;
    /// <summary>
    /// Any rolled delay is raised to at least 0.01 s by ScheduleSurfaceBurst.
    /// </summary>
    [MinMaxFloatOptions(0f, 10f), SerializeField] private MinMaxFloat surfaceBurstDelaySeconds = new MinMaxFloat(1.5f, 4f);
    [MinMaxFloatOptions(0.01f, 5f), SerializeField] private MinMaxFloat surfaceBurstDurationSeconds = new MinMaxFloat(0.25f, 0.75f);
    /// <summary>
    /// This is the final value written to _ElectricBurstTime, reached when the burst duration runs
    /// out. For example, a travel of 1.0 over 0.5 s gives 0.5 at 0.25 s.
    /// </summary>
    [MinMaxFloatOptions(0f, 10f), SerializeField] private MinMaxFloat burstTravelDistance = new MinMaxFloat(0.35f, 1.25f);
    [MinMaxFloatOptions(-4f, 4f), SerializeField] private MinMaxFloat burstOffsetX = new MinMaxFloat(0f, 1f);
    [MinMaxFloatOptions(-4f, 4f), SerializeField] private MinMaxFloat burstOffsetY = new MinMaxFloat(0f, 1f);
    /// <summary>
    /// Also written by ResetShieldBurstProperties, so the shader keeps this color while idle.
    /// </summary>
    [SerializeField] private Color burstColor = new Color(96f / 255f, 245f / 255f, 1f, 1f);

    [SerializeField] private SphereCollider shieldCollider;
    [SerializeField] private Transform arcOrigin;
    /// <summary>
    /// Only the first three entries can be used, because arcStates has three slots.
    /// </summary>
    [SerializeField] private LineRenderer[] arcLines = System.Array.Empty<LineRenderer>();
    [MinMaxFloatOptions(0f, 10f), SerializeField] private MinMaxFloat arcDelaySeconds = new MinMaxFloat(2f, 5f);
    [MinMaxFloatOptions(0.01f, 2f), SerializeField] private MinMaxFloat arcDurationSeconds = new MinMaxFloat(0.08f, 0.2f);
    /// <summary>
    /// These are relative weights, and negatives count as zero. With the defaults 1, 2 and 5 (total
    /// 8), one arc has a 12.5% chance, two arcs 25% and three arcs 62.5%.
    /// </summary>
    [SerializeField] private float oneArcWeight = 1f;
    [SerializeField] private float twoArcWeight = 2f;
    [SerializeField] private float threeArcWeight = 5f;
    /// <summary>
    /// UpdateArcLine treats anything below 2 as 2.
    /// </summary>
    [SerializeField] private int arcSegmentCount = 8;
    [MinMaxFloatOptions(0f, 5f), SerializeField] private MinMaxFloat arcJitterAmplitude = new MinMaxFloat(0.06f, 0.18f);
    [MinMaxFloatOptions(0f, 60f), SerializeField] private MinMaxFloat arcJitterFrequency = new MinMaxFloat(10f, 24f);

    private MaterialPropertyBlock shieldPropertyBlock;
    /// <summary>
    /// Each ArcState is a struct, so methods copy a slot, edit the copy and write it back.
    /// </summary>
    private readonly ArcState[] arcStates = new ArcState[3];

    private float nextSurfaceBurstAt;
    private float nextArcAt;
    private float surfaceBurstElapsed;
    private float activeSurfaceBurstDuration;
    private float activeSurfaceBurstTravel;
    private bool surfaceBurstActive;
    private Vector2 activeSurfaceBurstOffset;

    /// <summary>
    /// The base* fields hold each line's undimmed width and color from Awake; the other fields are
    /// rolled again on each activation.
    /// </summary>
    [System.Serializable]
    private struct ArcState
    {
        public bool active;
        public float elapsed;
        public float duration;
        public Vector3 targetPoint;
        public float seed;
        public float jitterAmplitude;
        public float jitterFrequency;
        public float alphaScale;
        public float baseStartWidth;
        public float baseEndWidth;
        public float baseWidthMultiplier;
        public Color baseStartColor;
        public Color baseEndColor;
    }

    private void Awake()
    {
        shieldPropertyBlock = new MaterialPropertyBlock();
        for (int i = 0; i < arcStates.Length; i++)
            arcStates[i] = default;

        // Reads the widths and colors as authored on the lines before any fading touches them, so
        // later fades and clears scale from these values.
        CacheArcDefaults();
    }

    private void OnEnable()
    {
        // Scheduling from the current time makes the first burst and the first arc wait a random
        // delay instead of firing on enable.
        ScheduleSurfaceBurst(Time.time);
        ScheduleArcEvent(Time.time);
        ResetShieldBurstProperties();
        DisableAllArcs(clear: true);
    }

    private void OnDisable()
    {
        ResetShieldBurstProperties();
        DisableAllArcs(clear: true);
    }

    private void Update()
    {
        float currentTime = Time.time;
        // Schedulers run before the ticks, so a burst or arc started this frame is advanced by
        // this frame's deltaTime straight away.
        TickSurfaceBurstScheduler(currentTime);
        TickArcScheduler(currentTime);
        TickSurfaceBurst(Time.deltaTime);
        TickArcs(Time.deltaTime);
    }

    /// <summary>
    /// Editor Reset fills in missing references from children or this transform; arcLines is never
    /// filled in automatically.
    /// </summary>
    private void Reset()
    {
        if (!shieldRenderer)
            shieldRenderer = GetComponentInChildren<MeshRenderer>();

        if (!shieldCollider)
            shieldCollider = GetComponentInChildren<SphereCollider>();

        if (!arcOrigin)
            arcOrigin = transform;
    }

    private void TickSurfaceBurstScheduler(float currentTime)
    {
        // After a long frame only one burst fires, and the next one is scheduled from now rather
        // than from the missed time, so missed bursts are never caught up.
        if (currentTime < nextSurfaceBurstAt)
            return;

        StartSurfaceBurst();
        ScheduleSurfaceBurst(currentTime);
    }

    private void TickArcScheduler(float currentTime)
    {
        if (currentTime < nextArcAt)
            return;

        FireArcEvent();
        ScheduleArcEvent(currentTime);
    }

    private void ScheduleSurfaceBurst(float currentTime)
    {
        nextSurfaceBurstAt = currentTime + Mathf.Max(0.01f, surfaceBurstDelaySeconds.RandomValue());
    }

    private void ScheduleArcEvent(float currentTime)
    {
        nextArcAt = currentTime + Mathf.Max(0.01f, arcDelaySeconds.RandomValue());
    }

    private void StartSurfaceBurst()
    {
        surfaceBurstActive = true;
        surfaceBurstElapsed = 0f;
        // The 0.01 s floor keeps the division in TickSurfaceBurst from dividing by zero.
        activeSurfaceBurstDuration = Mathf.Max(0.01f, surfaceBurstDurationSeconds.RandomValue());
        activeSurfaceBurstTravel = burstTravelDistance.RandomValue();
        activeSurfaceBurstOffset = new Vector2(burstOffsetX.RandomValue(), burstOffsetY.RandomValue());
        ApplyShieldBurstProperties(0f, activeSurfaceBurstOffset, burstColor);
    }

    private void TickSurfaceBurst(float deltaTime)
    {
        if (!surfaceBurstActive)
            return;

        surfaceBurstElapsed += deltaTime;
        // For example, with elapsed 0.3, duration 0.6 and travel 1.2, normalizedTime is 0.5 and
        // burstTime is 0.6.
        float normalizedTime = Mathf.Clamp01(surfaceBurstElapsed / activeSurfaceBurstDuration);
        float burstTime = Mathf.Lerp(0f, activeSurfaceBurstTravel, normalizedTime);
        ApplyShieldBurstProperties(burstTime, activeSurfaceBurstOffset, burstColor);

        // The last frame still writes the full travel before the properties are reset.
        if (surfaceBurstElapsed < activeSurfaceBurstDuration)
            return;

        surfaceBurstActive = false;
        surfaceBurstElapsed = 0f;
        ResetShieldBurstProperties();
    }

    private void ApplyShieldBurstProperties(float burstTime, Vector2 burstOffset, Color color)
    {
        if (!shieldRenderer)
            return;

        // Reading the existing block first keeps any other per-renderer properties already set on
        // it.
        shieldRenderer.GetPropertyBlock(shieldPropertyBlock);
        shieldPropertyBlock.SetFloat(ElectricBurstTimeId, burstTime);
        shieldPropertyBlock.SetVector(ElectricBurstOffsetId, burstOffset);
        shieldPropertyBlock.SetColor(ElectricBurstColorId, color);
        shieldRenderer.SetPropertyBlock(shieldPropertyBlock);
    }

    private void ResetShieldBurstProperties()
    {
        if (!shieldRenderer)
            return;

        shieldRenderer.GetPropertyBlock(shieldPropertyBlock);
        shieldPropertyBlock.SetFloat(ElectricBurstTimeId, 0f);
        shieldPropertyBlock.SetVector(ElectricBurstOffsetId, Vector2.zero);
        shieldPropertyBlock.SetColor(ElectricBurstColorId, burstColor);
        shieldRenderer.SetPropertyBlock(shieldPropertyBlock);
    }

    private void CacheArcDefaults()
    {
        // Only slots that exist in both arrays are cached, matching every other loop over arcs.
        int max = Mathf.Min(arcStates.Length, arcLines.Length);
        for (int i = 0; i < max; i++)
        {
            LineRenderer line = arcLines[i];
            if (!line)
                continue;

            arcStates[i].baseStartWidth = line.startWidth;
            arcStates[i].baseEndWidth = line.endWidth;
            arcStates[i].baseStartColor = line.startColor;
            arcStates[i].baseEndColor = line.endColor;
            arcStates[i].baseWidthMultiplier = line.widthMultiplier;
        }
    }

    private void FireArcEvent()
    {
        // Without an origin, a collider or any lines, the whole event is skipped, including its
        // surface burst.
        if (!arcOrigin || !shieldCollider || arcLines.Length == 0)
            return;

        // An arc event always restarts the surface burst, cutting short any burst already running.
        StartSurfaceBurst();

        int desiredArcCount = RollArcCount();
        Vector3 targetPoint = SampleShieldEdgePoint();
        // All arcs in one event share the target and duration; they differ only in jitter, seed
        // and alpha.
        float currentDuration = Mathf.Max(0.01f, arcDurationSeconds.RandomValue());
        int max = Mathf.Min(arcStates.Length, arcLines.Length);

        for (int i = 0; i < max; i++)
        {
            LineRenderer line = arcLines[i];
            if (!line)
                continue;

            // Slots above the rolled count are cleared, which ends any bolt from the previous
            // event that is still fading.
            if (i >= desiredArcCount)
            {
                DisableArc(i, clear: true);
                continue;
            }

            ActivateArc(i, targetPoint, currentDuration);
        }
    }

    private void ActivateArc(int index, Vector3 targetPoint, float duration)
    {
        LineRenderer line = arcLines[index];
        if (!line)
            return;

        ArcState state = arcStates[index];
        state.active = true;
        state.elapsed = 0f;
        state.duration = duration;
        state.targetPoint = targetPoint;
        state.jitterAmplitude = arcJitterAmplitude.RandomValue();
        state.jitterFrequency = arcJitterFrequency.RandomValue();
        // A random seed shifts the Perlin samples, so arcs on the same path wiggle differently.
        state.seed = Random.value * 1000f;
        // Alpha is scaled slightly below full so that simultaneous arcs vary in brightness.
        state.alphaScale = Random.Range(0.85f, 1f);
        arcStates[index] = state;

        EnsureLineSetup(line);
        UpdateArcLine(index, 0f);
    }

    private void TickArcs(float deltaTime)
    {
        int max = Mathf.Min(arcStates.Length, arcLines.Length);
        for (int i = 0; i < max; i++)
        {
            if (!arcStates[i].active)
                continue;

            ArcState state = arcStates[i];
            state.elapsed += deltaTime;
            // For example, after 0.1 s of a 0.2 s arc, normalizedTime is 0.5 and the fade alpha is
            // half of alphaScale.
            float normalizedTime = Mathf.Clamp01(state.elapsed / state.duration);
            arcStates[i] = state;

            UpdateArcLine(i, normalizedTime);

            // The last frame is drawn at normalizedTime 1, which means alpha 0, before the line is
            // disabled and cleared.
            if (state.elapsed >= state.duration)
                DisableArc(i, clear: true);
        }
    }

    private void UpdateArcLine(int index, float normalizedTime)
    {
        LineRenderer line = arcLines[index];
        if (!line || !arcOrigin)
            return;

        ArcState state = arcStates[index];
        Vector3 origin = arcOrigin.position;
        Vector3 target = state.targetPoint;
        // Alpha falls linearly from alphaScale at the start to 0 at the end.
        float alpha = (1f - normalizedTime) * state.alphaScale;

        int segmentCount = Mathf.Max(2, arcSegmentCount);
        // positionCount is only assigned when it differs, which avoids resizing the line every
        // frame.
        if (line.positionCount != segmentCount)
            line.positionCount = segmentCount;

        BuildArcPositions(line, origin, target, state);
        ApplyArcFade(line, state, alpha);
    }

    private void BuildArcPositions(LineRenderer line, Vector3 startPoint, Vector3 endPoint, ArcState state)
    {
        Vector3 direction = endPoint - startPoint;
        float distance = direction.magnitude;
        // When origin and target coincide, only the two end positions are written; any positions
        // in between keep their previous values.
        if (distance <= Mathf.Epsilon)
        {
            SetLinePosition(line, 0, startPoint);
            SetLinePosition(line, Mathf.Max(1, line.positionCount - 1), endPoint);
            return;
        }

        direction /= distance;
        // A fallback axis is used when the direction is nearly vertical, so the cross product
        // below does not collapse to zero.
        Vector3 up = Mathf.Abs(Vector3.Dot(direction, Vector3.up)) > 0.95f ? Vector3.right : Vector3.up;
        Vector3 side = Vector3.Cross(direction, up).normalized;
        // Together, side and secondarySide form two axes perpendicular to the bolt and to each
        // other, which lets the jitter move in both of them.
        Vector3 secondarySide = Vector3.Cross(direction, side).normalized;
        // Feeding scaled time into the noise makes the bolt crawl every frame even while its
        // endpoints stay fixed.
        float time = Time.time * state.jitterFrequency;

        int lastIndex = line.positionCount - 1;
        for (int i = 0; i <= lastIndex; i++)
        {
            float ratio = lastIndex == 0 ? 0f : i / (float)lastIndex;
            Vector3 point = Vector3.Lerp(startPoint, endPoint, ratio);

            if (i != 0 && i != lastIndex)
            {
                // The sine envelope is 0 at both ends and 1 at the midpoint, so the displacement
                // grows toward the middle of the bolt.
                float edgeFade = Mathf.Sin(ratio * Mathf.PI);
                // PerlinNoise's roughly 0..1 output is remapped to about -1..1, so the
                // displacement swings to both sides.
                float side01 = (Mathf.PerlinNoise(state.seed + ratio * 3.17f, time) - 0.5f) * 2f;
                float secondary01 = (Mathf.PerlinNoise(state.seed + 17.13f + ratio * 4.83f, time + 11.7f) - 0.5f) * 2f;
                float jitter = state.jitterAmplitude * edgeFade;
                // The endpoints are excluded, so the bolt stays pinned to the origin and the
                // target.
                point += (side * side01 + secondarySide * secondary01) * jitter;
            }

            SetLinePosition(line, i, point);
        }
    }

    private void ApplyArcFade(LineRenderer line, ArcState state, float alpha)
    {
        line.startWidth = state.baseStartWidth;
        line.endWidth = state.baseEndWidth;
        // Scaling the width multiplier by alpha makes the bolt thin out as it fades, in step with
        // the color alpha.
        line.widthMultiplier = state.baseWidthMultiplier * alpha;

        Color startColor = state.baseStartColor;
        startColor.a *= alpha;
        Color endColor = state.baseEndColor;
        endColor.a *= alpha;
        line.startColor = startColor;
        line.endColor = endColor;
        line.enabled = true;
    }

    private void DisableAllArcs(bool clear)
    {
        int max = Mathf.Min(arcStates.Length, arcLines.Length);
        for (int i = 0; i < max; i++)
            DisableArc(i, clear);
    }

    private void DisableArc(int index, bool clear)
    {
        // This guards direct calls that pass an index outside either array.
        if (index < 0 || index >= arcStates.Length || index >= arcLines.Length)
            return;

        LineRenderer line = arcLines[index];
        ArcState state = arcStates[index];
        // The slot is marked inactive even when its LineRenderer is missing, so TickArcs stops
        // updating it.
        state.active = false;
        state.elapsed = 0f;
        arcStates[index] = state;

        if (!line)
            return;

        line.enabled = false;
        if (!clear)
            return;

        // Clearing writes zero into the first two positions and restores the cached width and
        // color, leaving the line ready for its next activation.
        if (line.positionCount < 2)
            line.positionCount = 2;

        SetLinePosition(line, 0, Vector3.zero);
        SetLinePosition(line, 1, Vector3.zero);
        line.startWidth = state.baseStartWidth;
        line.endWidth = state.baseEndWidth;
        line.widthMultiplier = state.baseWidthMultiplier;
        line.startColor = state.baseStartColor;
        line.endColor = state.baseEndColor;
    }

    private void EnsureLineSetup(LineRenderer line)
    {
        if (!line)
            return;

        line.enabled = true;
        if (line.positionCount < 2)
            line.positionCount = 2;
    }

    private void SetLinePosition(LineRenderer line, int index, Vector3 position)
    {
        // World-space lines take the positions as given; local-space lines need them converted
        // through the line's own transform.
        if (line.useWorldSpace)
        {
            line.SetPosition(index, position);
            return;
        }

        Vector3 local = line.transform.InverseTransformPoint(position);
        line.SetPosition(index, local);
    }

    private int RollArcCount()
    {
        float oneWeight = Mathf.Max(0f, oneArcWeight);
        float twoWeight = Mathf.Max(0f, twoArcWeight);
        float threeWeight = Mathf.Max(0f, threeArcWeight);
        float totalWeight = oneWeight + twoWeight + threeWeight;
        // If every weight is zero or negative, the roll falls back to as many arcs as possible,
        // capped at three and at the number of lines.
        if (totalWeight <= 0f)
            return Mathf.Min(arcLines.Length, 3);

        // A sample equal to totalWeight falls through both checks and yields three arcs.
        float sample = Random.Range(0f, totalWeight);
        if (sample < oneWeight)
            return Mathf.Min(arcLines.Length, 1);

        if (sample < oneWeight + twoWeight)
            return Mathf.Min(arcLines.Length, 2);

        return Mathf.Min(arcLines.Length, 3);
    }

    private Vector3 SampleShieldEdgePoint()
    {
        Vector3 center = shieldCollider.transform.TransformPoint(shieldCollider.center);
        Vector3 worldScale = shieldCollider.transform.lossyScale;
        // The radius is scaled by the largest absolute axis of the world scale. For example, a
        // radius of 0.5 under scale (2, 1, 1) gives 1.0.
        float maxAxisScale = Mathf.Max(Mathf.Abs(worldScale.x), Mathf.Abs(worldScale.y), Mathf.Abs(worldScale.z));
        float radiusWorld = shieldCollider.radius * maxAxisScale;
        // The direction is uniform over the whole sphere, so the target can lie on the far side
        // from the origin; the bolt is drawn straight to it regardless.
        Vector3 randomDirection = Random.onUnitSphere;
        return center + randomDirection * radiusWorld;
    }
}
