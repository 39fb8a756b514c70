/*
 * Runs a hovering turret that scans for a target, fires its primary weapon once the scanner face
 * is aligned and the shot is clear, and runs a charged beam attack as a timed state machine. The
 * beam goes Idle → Charging → Firing → Cooldown → Idle, or Charging → Canceling → Idle, and is
 * advanced at the start of every Update. HandleFiring sets two reposition flags that
 * HandleMovement reads to choose between moving to the preferred beam range, chasing for a clear
 * shot, or returning to the owner offset. Cosmetic parts (four motion parts, scanner face, beam
 * swivel and barrel, coil, lights, afterburners) all read the shared smoothed body velocity and
 * the beam state. Beam damage is a ramp of ticks applied after a travel delay that grows with the
 * raycast impact distance.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(TestWeaponHandler))]
[RequireComponent(typeof(TestHealthComponent))]
public partial class TestArkAngelPrototype : TestTurret
{
    /// <summary>
    /// Missile shots cost the value returned by GetSyncChargeCostPerWeaponShot. The beam cost is
    /// first checked in CanStartBeamCharge and then consumed in BeginBeamCharge, so an idle beam
    /// never takes charge it cannot spend.
    /// </summary>
    private const float MissileSyncChargeCost = 5f;
    private const float BeamSyncChargeCost = 20f;

    [Header("Afterburners")]
    [SerializeField] private AfterburnerUnit[] afterburnerUnits;

    [Header("Motion Settings")]
    [SerializeField] private float motionDegreesPerSecond = 180f;
    /// <summary>
    /// Local-space speed at which motion parts tween between offset targets. A part counts as
    /// arrived when within the tolerance below, which is compared squared.
    /// </summary>
    [SerializeField] private float motionPositionUnitsPerSecond = 2f;
    [SerializeField] private float motionPositionArrivalTolerance = 0.02f;
    [SerializeField] private bool animateMotionParts = true;
    /// <summary>
    /// Scale applied to the body-local smoothed velocity before it is added to each random offset.
    /// Zero or less disables the bias entirely.
    /// </summary>
    [SerializeField] private float motionVelocityInfluence = 0.15f;
    /// <summary>
    /// Speed at which velocity-driven deflection saturates. For example, 12.5 units/s against 25
    /// gives half of each axis limit. The same ratio sets afterburner thrust while no target is
    /// held.
    /// </summary>
    [SerializeField] private float rotationVelocityForMaxDeflection = 25f;
    [SerializeField] private float chaseMoveSpeed = 90f;
    [SerializeField] private float returnMoveSpeed = 70f;
    /// <summary>
    /// Distance from the owner return point below which the turret stops moving. It is squared
    /// before comparison, so 5 becomes 25 against sqrMagnitude.
    /// </summary>
    [SerializeField] private float returnPositionTolerance = 5f;
    [Header("Motion Transforms")]
    [SerializeField] private MotionPartConfig topLeftMotionPart;
    [SerializeField] private MotionPartConfig topRightMotionPart;
    [SerializeField] private MotionPartConfig bottomLeftMotionPart;
    [SerializeField] private MotionPartConfig bottomRightMotionPart;

    [Header("Beam")]
    [SerializeField] private ParticleSystem beamCoreParticleSystem;
    [SerializeField] private ParticleSystem beamChargeParticleSystem;
    [SerializeField] private ParticleSystem beamCooldownSteamParticleSystem;
    [SerializeField] private Transform beamSwivelBaseTransform;
    [SerializeField] private Transform beamBarrelTransform;
    [SerializeField] private Transform beamMuzzleTransform;
    [SerializeField] private Transform beamCoilTransform;
    [SerializeField] private Light[] beamFireLights;
    [SerializeField] private ParticleSystem beamImpactParticleSystem;
    /// <summary>
    /// Also serves as the beam charge duration and the cancel duration through
    /// GetBeamChargeDuration, which floors it at MotionEpsilon. Lights ramp to peak over this same
    /// span.
    /// </summary>
    [SerializeField][Min(0f)] private float beamFireLightLeadTime = 0.2f;
    [SerializeField][Min(0f)] private float beamFireLightPeakIntensity = 100f;
    [SerializeField] private Color beamFireLightColor = new Color(0.25f, 0.9f, 1f, 1f);
    [SerializeField] private Color beamCooldownLightColor = new Color(1f, 0.08f, 0.02f, 1f);
    [SerializeField][Min(0f)] private float beamCooldownLightPeakIntensity = 12f;
    [SerializeField][Min(0f)] private float beamCooldownLightDuration = 3f;
    [SerializeField][Min(0f)] private float beamCooldownLightPulseFrequency = 1.6f;
    [SerializeField][Min(0f)] private float beamCooldownDuration = 8f;
    [SerializeField][Min(0f)] private int beamTotalDamage = 100;
    /// <summary>
    /// Fraction of the core particle lifetime the beam takes to reach beamMaxRange. Shorter hits
    /// arrive proportionally sooner.
    /// </summary>
    [SerializeField][Range(0f, 1f)] private float beamRevealTravelLifetimeFraction = 0.25f;
    [SerializeField][Min(0f)] private float beamAimDegreesPerSecond = 180f;
    [SerializeField][Min(0f)] private float beamSetupBodyDegreesPerSecond = 90f;
    /// <summary>
    /// Largest angle in degrees between the muzzle forward and the direction to the target for the
    /// beam to count as aimed.
    /// </summary>
    [SerializeField][Min(0f)] private float beamAimErrorTolerance = 2f;
    /// <summary>
    /// Zero or less turns off the range check, skips the impact raycast, and makes the preferred
    /// engagement range 0.
    /// </summary>
    [SerializeField][Min(0f)] private float beamMaxRange = 500f;
    [SerializeField] private LayerMask beamImpactLayerMask = ~(1 << 2);
    [SerializeField][Min(0f)] private float beamImpactSurfaceOffset = 0.05f;
    [SerializeField] private AxisRotationLimits beamSwivelBaseRotationLimits;
    [SerializeField] private AxisRotationLimits beamBarrelRotationLimits;
    [SerializeField][Min(0f)] private float beamCoilDegreesPerSecond = 180f;
    [SerializeField] private Vector3 beamCoilRotationAxis = Vector3.up;
    [SerializeField] private float beamFiringMotionSpeedMultiplier = 2f;
    [SerializeField] private float beamFiringForwardOffsetMultiplier = 2f;
    /// <summary>
    /// Clamped to beamMaxRange when used. The turret repositions unless its distance to the target
    /// is within the tolerance below of this value.
    /// </summary>
    [SerializeField][Min(0f)] private float beamPreferredEngagementRange = 350f;
    [SerializeField][Min(0f)] private float beamEngagementRangeTolerance = 35f;

    [Header("Beam Audio")]
    [SerializeField] private AudioSource beamChargeAudioSource;
    [SerializeField] private AudioSource beamFireAudioSource;
    [SerializeField] private AudioSource beamImpactAudioSource;
    [SerializeField] private AudioClip beamChargeWindupClip;
    [SerializeField] private AudioClip beamChargeWinddownClip;
    [SerializeField] private AudioClip beamFireOneShotClip;
    [SerializeField] private AudioClip beamImpactOneShotClip;
    [SerializeField] private AudioClip beamCooldownOneShotClip;
    [SerializeField][Min(0f)] private float beamChargeVolume = 1f;
    [SerializeField][Min(0f)] private float beamFireOneShotVolume = 1f;
    [SerializeField][Min(0f)] private float beamImpactOneShotVolume = 1f;
    [SerializeField][Min(0f)] private float beamCooldownOneShotVolume = 1f;
    [SerializeField][Min(0f)] private float beamCooldownOneShotPitch = 1f;

    [Header("Scanner")]
    [SerializeField] private Color searchingEmissionColor = new Color(0.1f, 0.45f, 1f, 1f);
    [SerializeField] private Color targetAcquiredEmissionColor = new Color(1f, 0.1f, 0.1f, 1f);
    [SerializeField] private MeshRenderer scannerRenderer;
    /// <summary>
    /// Distance band mapped onto the scroll speed range. Distances outside the band clamp to its
    /// ends.
    /// </summary>
    [SerializeField][MinMaxFloatOptions(0f, 2000f)] private MinMaxFloat scannerDistanceRange = new MinMaxFloat(100f, 800f);
    [SerializeField] private MinMaxFloat scannerScrollSpeed = new MinMaxFloat(-0.15f, -0.9f);
    [SerializeField] private Transform scannerFaceTransform;
    [SerializeField] private float scannerFaceDegreesPerSecond = 180f;
    [SerializeField] private float scannerFaceErrorTolerance = 5f;
    [SerializeField] private AxisRotationLimits scannerFaceRotationLimits;

    /// <summary>
    /// Shader property IDs are resolved once per type so per-frame property block writes avoid
    /// string lookups.
    /// </summary>
    private static readonly int EmissionColorId = Shader.PropertyToID("_EmissionColor");
    private static readonly int ScrollSpeedId = Shader.PropertyToID("_ScrollSpeed");
    private static readonly int SwitchEmissionId = Shader.PropertyToID("_SwitchEmission");
    private static readonly int BeamClipEndId = Shader.PropertyToID("_BeamClipEnd");
    /// <summary>
    /// One hit buffer shared by every instance. Raycasts return at most 16 hits, and the buffer is
    /// wiped after each use so it does not keep collider references.
    /// </summary>
    private static readonly RaycastHit[] BeamImpactHits = new RaycastHit[16];
    /// <summary>
    /// Used as the degeneracy threshold for both squared and plain magnitudes, and as the minimum
    /// duration and lifetime.
    /// </summary>
    private const float MotionEpsilon = 0.0001f;
    private MaterialPropertyBlock scannerPropertyBlock;
    private MaterialPropertyBlock beamPropertyBlock;
    /// <summary>
    /// Rest poses are captured lazily. Each stays default, and so counts as invalid, until its
    /// transform is first seen.
    /// </summary>
    private MotionTransformState scannerFaceState;
    private MotionTransformState topLeftState;
    private MotionTransformState topRightState;
    private MotionTransformState bottomLeftState;
    private MotionTransformState bottomRightState;
    private MotionTransformState beamSwivelBaseState;
    private MotionTransformState beamBarrelState;
    /// <summary>
    /// Tween state for each motion part's local position, paired with the rotation state of the
    /// same part.
    /// </summary>
    private MotionPositionState topLeftPositionState;
    private MotionPositionState topRightPositionState;
    private MotionPositionState bottomLeftPositionState;
    private MotionPositionState bottomRightPositionState;
    /// <summary>
    /// Renderers under the beam core system that receive the clip-end value. The empty default lets
    /// SetBeamClipEnd iterate before caching.
    /// </summary>
    private ParticleSystemRenderer[] beamParticleRenderers = Array.Empty<ParticleSystemRenderer>();
    /// <summary>
    /// Snapshot of the nearest raycast hit used to place the impact, clip the beam, and choose who
    /// takes damage.
    /// </summary>
    private readonly struct BeamImpactState
    {
        public readonly Vector3 point;
        public readonly Vector3 normal;
        public readonly float distance;
        public readonly Collider collider;

        public BeamImpactState(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.collider = collider;
        }
    }
    /// <summary>
    /// Idle accepts new shots. Charging and Firing drive visuals. Canceling and Cooldown only wind
    /// down timers and effects.
    /// </summary>
    private enum BeamSequenceState
    {
        Idle,
        Charging,
        Canceling,
        Firing,
        Cooldown
    }
    [Serializable]
    private struct MotionPartConfig
    {
        [Header("Part")]
        public Transform motionTransform;
        public AxisRotationLimits rotationLimits;
        public MinMaxVector3 positionOffsets;
    }

    [Serializable]
    private partial struct MotionTransformState
    {
        public readonly Quaternion restLocalRotation;
        public readonly Vector3 restAimDirectionParentLocal;
        public readonly Vector3 restAimUpDirectionParentLocal;
        public readonly Vector3 restAimRightDirectionParentLocal;
        public readonly Quaternion sharedAimBasisOffsetLocalRotation;

        public MotionTransformState(
            Quaternion restLocalRotation,
            Vector3 restAimDirectionParentLocal,
            Vector3 restAimUpDirectionParentLocal,
            Vector3 restAimRightDirectionParentLocal,
            Quaternion sharedAimBasisOffsetLocalRotation)
        {
            this.restLocalRotation = restLocalRotation;
            this.restAimDirectionParentLocal = restAimDirectionParentLocal;
            this.restAimUpDirectionParentLocal = restAimUpDirectionParentLocal;
            this.restAimRightDirectionParentLocal = restAimRightDirectionParentLocal;
            this.sharedAimBasisOffsetLocalRotation = sharedAimBasisOffsetLocalRotation;
        }
    }

    /// <summary>
    /// Tween between start and target local positions. progress runs 0 to 1 and is eased when
    /// applied. isValid is false only for the default value.
    /// </summary>
    private struct MotionPositionState
    {
        public readonly Vector3 restLocalPosition;
        public Vector3 startLocalPosition;
        public Vector3 targetLocalPosition;
        public float progress;
        public readonly bool isValid;

        public MotionPositionState(
            Vector3 restLocalPosition,
            Vector3 startLocalPosition,
            Vector3 targetLocalPosition,
            float progress,
            bool isValid)
        {
            this.restLocalPosition = restLocalPosition;
            this.startLocalPosition = startLocalPosition;
            this.targetLocalPosition = targetLocalPosition;
            this.progress = progress;
            this.isValid = isValid;
        }
    }

    /// <summary>
    /// Frame-to-frame world velocity, smoothed exponentially. It drives afterburners, part
    /// deflection and offset bias.
    /// </summary>
    private Vector3 previousWorldPosition;
    private Vector3 smoothedWorldVelocity;
    private Quaternion beamCoilRestLocalRotation;
    /// <summary>
    /// Beam state machine data. beamSequenceTime restarts at each state change except cancel, which
    /// mirrors it.
    /// </summary>
    private BeamSequenceState beamSequenceState = BeamSequenceState.Idle;
    /// <summary>
    /// Target locked when charging starts. Aiming keeps following it even if CurrentTargetHealth
    /// changes.
    /// </summary>
    private TestHealthComponent beamTargetHealth;
    private TestHealthComponent beamImpactHealth;
    private Vector3 beamImpactPoint;
    private float beamImpactDistance;
    /// <summary>
    /// Ticks are consumed in array order by nextBeamDamageTickIndex. The loop stops at the first
    /// tick whose Time is still ahead.
    /// </summary>
    private DamageRampTick[] beamDamageTicks = Array.Empty<DamageRampTick>();
    private float beamSequenceTime;
    private float beamDamageStartTime;
    private int nextBeamDamageTickIndex;
    private bool beamFireParticlesStarted;
    private bool beamImpactParticlesStarted;
    private bool hasCachedBeamParticleRenderers;
    private bool hasBeamCoilRestRotation;
    /// <summary>
    /// Written by HandleFiring every frame with a living target and read by HandleMovement when the
    /// setup reposition is active.
    /// </summary>
    private Vector3 beamSetupAimPoint = Vector3.zero;
    /// <summary>
    /// needsBeamSetupReposition moves to the preferred beam range. needsClearShotReposition chases
    /// the target when the primary weapon lacks line of sight.
    /// </summary>
    private bool needsBeamSetupReposition;
    private bool needsClearShotReposition;
    private Vector3 beamSetupTargetPosition;

    protected override void Start()
    {
        // Rest states are cached before any motion code runs, so the pose from the scene becomes
        // the rest pose. ResetBeamSequence then stops any particles or audio left playing.
        base.Start();
        scannerPropertyBlock = new MaterialPropertyBlock();
        EnsureMotionStatesCached();
        CacheBeamCoilRestState();
        CacheBeamParticleRenderers();
        CacheBeamAudioReferences();
        previousWorldPosition = transform.position;
        ResetBeamSequence();
        ApplySearchingVisualState();
    }

    protected override void Update()
    {
        // Runs before base.Update so any beam state change this frame is already in place when the
        // base logic runs.
        AdvanceBeamFireSequence();
        base.Update();
        // Sampled after base.Update so the velocity includes any movement applied there.
        UpdateBodyVelocity();
        UpdateAmbientMotionParts();
        UpdateBeamFiringVisualResponse();
        UpdateBeamCoilRotation();
        UpdateBeamFireLights();
    }

    protected override void OnDisable()
    {
        // Returning to Idle first means UpdateBeamFireLights computes zero intensity and turns the
        // lights dark.
        ResetBeamSequence();
        UpdateBeamFireLights();
        ApplySearchingVisualState();
        base.OnDisable();
    }

    /// <summary>
    /// Decides each frame between missiles, a beam charge, or neither, and sets the two reposition
    /// flags for HandleMovement.
    /// </summary>
    protected override void HandleFiring()
    {
        TestHealthComponent currentTargetHealth = CurrentTargetHealth;
        bool hasLivingTarget = currentTargetHealth && !currentTargetHealth.IsDead;

        if (!hasLivingTarget)
        {
            // While the beam is charging, canceling or firing, the reposition flags and scanner
            // visuals are left alone and only the weapon is stopped.
            if (IsBeamSuppressingMissiles())
            {
                if (WeaponHandler)
                {
                    WeaponHandler.OnStopFiringWeapon();
                }
            }
            else
            {
                needsBeamSetupReposition = false;
                needsClearShotReposition = false;
                ApplySearchingVisualState();
                if (WeaponHandler)
                {
                    WeaponHandler.OnStopFiringWeapon();
                }
            }
            return;
        }

        // Leads the target by the full charge duration, so the aim already points where the target
        // will be when the beam fires.
        Vector3 targetPoint = GetPredictedBeamTargetPoint(currentTargetHealth, ResolveBeamMuzzleTransform().position, GetBeamChargeDuration());
        UpdateScanner(targetPoint, true);
        UpdateAfterburners(true);

        // Once the beam sequence owns the turret, missiles stay off and setup movement ends.
        // Scanner and afterburners were updated above for this frame.
        if (IsBeamSuppressingMissiles())
        {
            needsBeamSetupReposition = false;
            if (WeaponHandler)
            {
                WeaponHandler.OnStopFiringWeapon();
            }
            return;
        }

        beamSetupAimPoint = targetPoint;
        beamSetupTargetPosition = GetBeamSetupPosition(targetPoint);
        UpdateBeamAim(targetPoint);
        // needsBeamSetupReposition is true only when the beam is idle and usable but cannot charge
        // yet, or the range is off. For example, with preferred 350 and tolerance 35, a target at
        // 420 triggers it.
        bool canStartBeamCharge = CanStartBeamCharge(currentTargetHealth, targetPoint);
        bool isWithinPreferredBeamRange = IsWithinPreferredBeamEngagementRange(targetPoint);
        needsBeamSetupReposition = ShouldPrepareBeamShot(currentTargetHealth) && (!canStartBeamCharge || !isWithinPreferredBeamRange);

        bool isScannerFaceAligned = UpdateScannerFace(targetPoint);

        // A beam charge takes precedence over missiles. Both reposition flags clear because the
        // turret must hold still while charging.
        if (canStartBeamCharge)
        {
            needsBeamSetupReposition = false;
            needsClearShotReposition = false;
            if (WeaponHandler)
            {
                WeaponHandler.OnStopFiringWeapon();
            }

            BeginBeamCharge(currentTargetHealth);
            return;
        }

        // Without a selected primary weapon, the reposition flags keep their values and nothing
        // fires.
        bool hasPrimaryWeapon = WeaponHandler && WeaponHandler.SelectedWeapon;
        if (!hasPrimaryWeapon)
        {
            return;
        }

        // Missiles fire only along the scanner face. Until it is aligned, the weapon stays off and
        // no chase is requested.
        if (!isScannerFaceAligned)
        {
            needsClearShotReposition = false;
            WeaponHandler.OnStopFiringWeapon();
            return;
        }

        if (HasLineOfSightToTarget())
        {
            needsClearShotReposition = false;
            WeaponHandler.OnStartFiringWeapon();
            return;
        }

        // The target is in view of the scanner but blocked, so HandleMovement will move toward it
        // until line of sight returns.
        needsClearShotReposition = true;
        WeaponHandler.OnStopFiringWeapon();
    }

    /// <summary>
    /// Priority order: beam setup reposition (which also turns the body), then the clear-shot
    /// chase, then return to the owner, then base movement.
    /// </summary>
    protected override void HandleMovement()
    {
        if (ShouldRepositionForBeamSetup(out Vector3 setupTargetPosition))
        {
            RotateBodyTowardsPoint(beamSetupAimPoint);
            MoveTowardsPosition(setupTargetPosition, Mathf.Max(0f, chaseMoveSpeed));
            return;
        }

        if (ShouldChaseForClearShot(out Vector3 chaseTargetPosition))
        {
            MoveTowardsPosition(chaseTargetPosition, Mathf.Max(0f, chaseMoveSpeed));
            return;
        }

        if (TryGetOwnerReturnPosition(out Vector3 returnPosition))
        {
            // Squared so it can be compared with sqrMagnitude without a square root.
            float tolerance = Mathf.Max(0f, returnPositionTolerance);
            tolerance *= tolerance;
            if ((returnPosition - GetMovementPosition()).sqrMagnitude > tolerance)
            {
                MoveTowardsPosition(returnPosition, Mathf.Max(0f, returnMoveSpeed));
                return;
            }

            // Within tolerance the turret halts but still falls through to base.HandleMovement.
            StopMovement();
        }

        base.HandleMovement();
    }

    private void ApplySearchingVisualState()
    {
        // Uses a point straight ahead at the turret range, so the idle scroll speed reflects
        // CurrentTurretRange.
        UpdateScanner(transform.position + transform.forward * CurrentTurretRange, false);
        UpdateAfterburners(false);
        ResetScannerFaceTransform();
    }

    /// <summary>
    /// Sets emission on, a color by target state, and a scroll speed that depends on distance, all
    /// through a property block so the shared material is untouched.
    /// </summary>
    private void UpdateScanner(Vector3 targetPoint, bool hasTarget)
    {
        if (!scannerRenderer)
        {
            return;
        }

        if (scannerPropertyBlock == null)
        {
            scannerPropertyBlock = new MaterialPropertyBlock();
        }

        float distanceToTarget = Vector3.Distance(transform.position, targetPoint);
        float distanceT = Mathf.InverseLerp(scannerDistanceRange.min, scannerDistanceRange.max, distanceToTarget);
        // The max end is used at the near distance. With defaults, a target at 450 gives t 0.5 and
        // a speed of -0.525, between -0.9 near and -0.15 far.
        float scrollSpeed = Mathf.Lerp(scannerScrollSpeed.max, scannerScrollSpeed.min, distanceT);

        scannerRenderer.GetPropertyBlock(scannerPropertyBlock);
        scannerPropertyBlock.SetFloat(SwitchEmissionId, 1f);
        scannerPropertyBlock.SetColor(
            EmissionColorId,
            hasTarget ? targetAcquiredEmissionColor : searchingEmissionColor);
        scannerPropertyBlock.SetFloat(ScrollSpeedId, scrollSpeed);
        scannerRenderer.SetPropertyBlock(scannerPropertyBlock);
    }

    /// <summary>
    /// Feeds every afterburner unit the normalized body-local velocity direction and a thrust
    /// strength. Thrust is full while a target is held, otherwise speed over
    /// rotationVelocityForMaxDeflection clamped to 0..1.
    /// </summary>
    private void UpdateAfterburners(bool hasTarget, bool isFlaring = false)
    {
        if (afterburnerUnits == null)
        {
            return;
        }

        Vector3 bodyVelocityLocal = transform.InverseTransformDirection(smoothedWorldVelocity);
        Vector3 velocityDirection = bodyVelocityLocal.sqrMagnitude > MotionEpsilon
            ? bodyVelocityLocal.normalized
            : Vector3.zero;
        float thrustStrength = hasTarget
            ? 1f
            : rotationVelocityForMaxDeflection > 0f
                ? Mathf.Clamp01(bodyVelocityLocal.magnitude / rotationVelocityForMaxDeflection)
                : 0f;
        // Local x maps to vertical steering, z to horizontal steering, and y to throttle. Below
        // MotionEpsilon all three are zero.
        float steeringVertical = velocityDirection.x;
        float steeringHorizontal = velocityDirection.z;
        float flightThrottle = velocityDirection.y;

        foreach (AfterburnerUnit afterburnerUnit in afterburnerUnits)
        {
            if (!afterburnerUnit)
            {
                continue;
            }

            afterburnerUnit.EvaluateInput(
                thrustStrength,
                steeringVertical,
                steeringHorizontal,
                flightThrottle,
                1f,
                isFlaring);
        }
    }

    private void EnsureMotionStatesCached()
    {
        EnsureMotionTransformStateCached(ref scannerFaceState, scannerFaceTransform);
        Transform beamMuzzle = ResolveBeamMuzzleTransform();
        // The swivel and barrel use the muzzle as aim reference, so their rest aim direction is
        // the muzzle's forward rather than their own.
        EnsureMotionTransformStateCached(ref beamSwivelBaseState, beamSwivelBaseTransform, beamMuzzle);
        EnsureMotionTransformStateCached(ref beamBarrelState, beamBarrelTransform, beamMuzzle);
        EnsureMotionPartStatesCached(topLeftMotionPart, ref topLeftState, ref topLeftPositionState);
        EnsureMotionPartStatesCached(topRightMotionPart, ref topRightState, ref topRightPositionState);
        EnsureMotionPartStatesCached(bottomLeftMotionPart, ref bottomLeftState, ref bottomLeftPositionState);
        EnsureMotionPartStatesCached(bottomRightMotionPart, ref bottomRightState, ref bottomRightPositionState);
    }

    /// <summary>
    /// Returns true when no scanner face exists, so a missing face never blocks missile fire.
    /// </summary>
    private bool UpdateScannerFace(Vector3 targetPoint)
    {
        if (!scannerFaceTransform)
        {
            return true;
        }

        UpdateTargetFacingMotionTransform(scannerFaceTransform, ref scannerFaceState, targetPoint, scannerFaceDegreesPerSecond, scannerFaceRotationLimits);
        return IsScannerFaceAligned(targetPoint);
    }

    private void ResetScannerFaceTransform()
    {
        if (!scannerFaceTransform)
        {
            return;
        }

        ResetMotionTransform(scannerFaceTransform, ref scannerFaceState, scannerFaceDegreesPerSecond);
    }

    private bool IsScannerFaceAligned(Vector3 targetPoint)
    {
        return IsMotionTransformAlignedToConstrainedTarget(scannerFaceTransform, ref scannerFaceState, targetPoint, scannerFaceErrorTolerance, scannerFaceRotationLimits);
    }

    private void ResetMotionTransforms()
    {
        ResetMotionPart(topLeftMotionPart, ref topLeftState, ref topLeftPositionState);
        ResetMotionPart(topRightMotionPart, ref topRightState, ref topRightPositionState);
        ResetMotionPart(bottomLeftMotionPart, ref bottomLeftState, ref bottomLeftPositionState);
        ResetMotionPart(bottomRightMotionPart, ref bottomRightState, ref bottomRightPositionState);
    }

    private void UpdateAmbientMotionParts()
    {
        // During Charging and Firing, parts slide forward to their firing positions and their
        // rotations are left where they are.
        if (IsBeamVisualResponseActive())
        {
            UpdateBeamFiringMotionPart(topLeftMotionPart, ref topLeftPositionState);
            UpdateBeamFiringMotionPart(topRightMotionPart, ref topRightPositionState);
            UpdateBeamFiringMotionPart(bottomLeftMotionPart, ref bottomLeftPositionState);
            UpdateBeamFiringMotionPart(bottomRightMotionPart, ref bottomRightPositionState);
            return;
        }

        if (!animateMotionParts)
        {
            ResetMotionTransforms();
            return;
        }

        UpdateMotionPart(topLeftMotionPart, ref topLeftState, ref topLeftPositionState);
        UpdateMotionPart(topRightMotionPart, ref topRightState, ref topRightPositionState);
        UpdateMotionPart(bottomLeftMotionPart, ref bottomLeftState, ref bottomLeftPositionState);
        UpdateMotionPart(bottomRightMotionPart, ref bottomRightState, ref bottomRightPositionState);
    }

    private void EnsureMotionPartStatesCached(
        MotionPartConfig motionPart,
        ref MotionTransformState rotationState,
        ref MotionPositionState positionState)
    {
        EnsureMotionTransformStateCached(ref rotationState, motionPart.motionTransform);
        EnsureMotionPositionStateCached(ref positionState, motionPart.motionTransform);
    }

    private void UpdateMotionPart(MotionPartConfig motionPart, ref MotionTransformState rotationState, ref MotionPositionState positionState)
    {
        UpdateMotionRotation(motionPart, ref rotationState, motionDegreesPerSecond);
        UpdateMotionPosition(motionPart, ref positionState);
    }

    private void ResetMotionPart(MotionPartConfig motionPart, ref MotionTransformState rotationState, ref MotionPositionState positionState)
    {
        ResetMotionTransform(motionPart.motionTransform, ref rotationState, motionDegreesPerSecond);
        ResetMotionPosition(motionPart.motionTransform, ref positionState);
    }

    /// <summary>
    /// Aims from the transform's own position, or from the target itself when the transform is
    /// missing, which makes the direction zero and the call a no-op.
    /// </summary>
    private void UpdateTargetFacingMotionTransform(
        Transform motionTransform,
        ref MotionTransformState state,
        Vector3 targetPoint,
        float degreesPerSecond,
        AxisRotationLimits rotationLimits)
    {
        UpdateTargetFacingMotionTransform(
            motionTransform,
            ref state,
            targetPoint,
            motionTransform ? motionTransform.position : targetPoint,
            degreesPerSecond,
            rotationLimits);
    }

    /// <summary>
    /// Turns the transform toward targetPoint as seen from aimOrigin, clamped to the limits and
    /// capped at degreesPerSecond. The beam parts pass the muzzle position as origin.
    /// </summary>
    private void UpdateTargetFacingMotionTransform(
        Transform motionTransform,
        ref MotionTransformState state,
        Vector3 targetPoint,
        Vector3 aimOrigin,
        float degreesPerSecond,
        AxisRotationLimits rotationLimits)
    {
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionTransformStateCached(ref state, motionTransform);

        // A target sitting on the origin has no direction, so the part keeps its current rotation.
        Vector3 desiredAimDirectionWorld = targetPoint - aimOrigin;
        if (desiredAimDirectionWorld.sqrMagnitude <= MotionEpsilon)
        {
            return;
        }

        Transform parentTransform = motionTransform.parent;
        // Converted into parent space because the cached rest basis and localRotation are both
        // expressed there.
        Vector3 desiredAimDirectionParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(desiredAimDirectionWorld.normalized)
            : desiredAimDirectionWorld.normalized;

        if (!TryBuildDesiredLocalRotation(desiredAimDirectionParentLocal, state, out Quaternion desiredLocalRotation))
        {
            return;
        }

        desiredLocalRotation = ApplyRotationLimits(state.restLocalRotation, desiredLocalRotation, rotationLimits);

        // At 180 deg/s and 0.016 s per frame the part turns at most 2.88 degrees this frame.
        motionTransform.localRotation = Quaternion.RotateTowards(
            motionTransform.localRotation,
            desiredLocalRotation,
            degreesPerSecond * GetSimulationDeltaTime());
    }

    /// <summary>
    /// Tilts the part against body velocity, which is scaled, filtered to the enabled axes and
    /// mapped onto each axis limit. At rest or with all axes disabled, it eases back to the rest
    /// rotation.
    /// </summary>
    private void UpdateMotionRotation(MotionPartConfig motionPart, ref MotionTransformState state, float degreesPerSecond)
    {
        Transform motionTransform = motionPart.motionTransform;
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionTransformStateCached(ref state, motionTransform);

        float velocityMagnitude = smoothedWorldVelocity.magnitude;
        if (velocityMagnitude <= MotionEpsilon)
        {
            ResetMotionTransform(motionTransform, ref state, degreesPerSecond);
            return;
        }

        Transform parentTransform = motionTransform.parent;
        Vector3 velocityParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(smoothedWorldVelocity)
            : smoothedWorldVelocity;
        // With the threshold 25, a parent-local velocity of (0,0,10) becomes (0,0,0.4). With a
        // threshold of 0 only the direction is used, so any motion is full deflection.
        Vector3 velocityDirectionParentLocal = rotationVelocityForMaxDeflection > 0f
            ? Vector3.ClampMagnitude(velocityParentLocal / rotationVelocityForMaxDeflection, 1f)
            : velocityParentLocal.normalized;
        velocityDirectionParentLocal = FilterVelocityDirectionByEnabledAxes(
            velocityDirectionParentLocal,
            motionPart.rotationLimits);

        if (velocityDirectionParentLocal.sqrMagnitude <= MotionEpsilon)
        {
            ResetMotionTransform(motionTransform, ref state, degreesPerSecond);
            return;
        }

        // Pitch uses negated local y, yaw uses local x, and bank uses local z. Each input from -1
        // to 1 is mapped onto that axis's min or max.
        float pitchOffset = motionPart.rotationLimits.useX ? EvaluateAxisOffset(-velocityDirectionParentLocal.y, motionPart.rotationLimits.x) : 0f;
        float yawOffset = motionPart.rotationLimits.useY ? EvaluateAxisOffset(velocityDirectionParentLocal.x, motionPart.rotationLimits.y) : 0f;
        float bankOffset = motionPart.rotationLimits.useZ ? EvaluateAxisOffset(velocityDirectionParentLocal.z, motionPart.rotationLimits.z) : 0f;
        Quaternion desiredLocalRotation = BuildRelativeAxisOffsetRotation(state.restLocalRotation, pitchOffset, yawOffset, bankOffset);

        motionTransform.localRotation = Quaternion.RotateTowards(
            motionTransform.localRotation,
            desiredLocalRotation,
            degreesPerSecond * GetSimulationDeltaTime());
    }

    /// <summary>
    /// Eases toward the cached rest rotation at the given rate instead of snapping.
    /// </summary>
    private void ResetMotionTransform(Transform motionTransform, ref MotionTransformState state, float degreesPerSecond)
    {
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionTransformStateCached(ref state, motionTransform);
        motionTransform.localRotation = Quaternion.RotateTowards(
            motionTransform.localRotation,
            state.restLocalRotation,
            degreesPerSecond * GetSimulationDeltaTime());
    }

    private static MotionTransformState CreateMotionState(Transform motionTransform)
    {
        return CreateMotionState(motionTransform, motionTransform);
    }

    /// <summary>
    /// Captures the rest rotation and an aim basis taken from the reference transform. Up and right
    /// are projected into the plane perpendicular to aim, falling back to world up and right when
    /// degenerate.
    /// </summary>
    private static MotionTransformState CreateMotionState(Transform motionTransform, Transform aimReferenceTransform)
    {
        if (!motionTransform)
        {
            return default;
        }

        if (!aimReferenceTransform)
        {
            aimReferenceTransform = motionTransform;
        }

        Quaternion restLocalRotation = motionTransform.localRotation;

        Transform parentTransform = motionTransform.parent;
        Vector3 restAimDirectionParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(aimReferenceTransform.forward)
            : aimReferenceTransform.forward;
        float restAimMagnitude = restAimDirectionParentLocal.magnitude;
        // A zero-length forward cannot be normalized, so world forward stands in as the rest aim.
        if (restAimMagnitude <= MotionEpsilon)
        {
            restAimDirectionParentLocal = Vector3.forward;
        }
        else
        {
            restAimDirectionParentLocal /= restAimMagnitude;
        }

        Vector3 restAimUpDirectionParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(aimReferenceTransform.up)
            : aimReferenceTransform.up;

        Vector3 restAimRightDirectionParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(aimReferenceTransform.right)
            : aimReferenceTransform.right;

        Vector3 referenceAimUpDirectionParentLocal = ResolveReferenceDirection(
            restAimUpDirectionParentLocal,
            restAimDirectionParentLocal,
            Vector3.up);
        Vector3 referenceAimRightDirectionParentLocal = ResolveReferenceDirection(
            restAimRightDirectionParentLocal,
            restAimDirectionParentLocal,
            Vector3.right);

        // Rest rotation relative to the aim look frame. Rebuilding any aim frame and multiplying
        // by this keeps the part's offset from its reference, such as barrel to muzzle.
        Quaternion sharedAimBasisOffsetLocalRotation =
            Quaternion.Inverse(Quaternion.LookRotation(restAimDirectionParentLocal, referenceAimUpDirectionParentLocal)) *
            restLocalRotation;

        return new MotionTransformState(
            restLocalRotation,
            restAimDirectionParentLocal,
            referenceAimUpDirectionParentLocal,
            referenceAimRightDirectionParentLocal,
            sharedAimBasisOffsetLocalRotation);
    }

    /// <summary>
    /// Starts at progress 1 and at the current position, so the first UpdateMotionPosition
    /// immediately picks a new random target.
    /// </summary>
    private static MotionPositionState CreateMotionPositionState(Transform motionTransform)
    {
        if (!motionTransform)
        {
            return default;
        }

        return new MotionPositionState(
            motionTransform.localPosition,
            motionTransform.localPosition,
            motionTransform.localPosition,
            1f,
            true);
    }

    /// <summary>
    /// Finite-difference velocity blended 15% per frame toward the new sample. From rest at a
    /// constant 10 units/s it reads 1.5, then 2.775. Zero deltaTime, as when paused, skips the
    /// sample.
    /// </summary>
    private void UpdateBodyVelocity()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime <= 0f)
        {
            return;
        }

        Vector3 currentPosition = transform.position;
        Vector3 instantaneousVelocity = (currentPosition - previousWorldPosition) / deltaTime;
        previousWorldPosition = currentPosition;
        smoothedWorldVelocity = Vector3.Lerp(smoothedWorldVelocity, instantaneousVelocity, 0.15f);
    }

    private static Vector3 ResolveReferenceDirection(Vector3 direction, Vector3 planeNormal, Vector3 fallback)
    {
        if (TryProjectOntoAimPlane(direction, planeNormal, out Vector3 normalizedDirection))
        {
            return normalizedDirection;
        }

        return fallback;
    }

    /// <summary>
    /// Caches only once. Later calls keep the first captured pose even if the transform is
    /// reassigned.
    /// </summary>
    private static void EnsureMotionTransformStateCached(ref MotionTransformState state, Transform motionTransform)
    {
        if (!state.IsValid && motionTransform)
        {
            state = CreateMotionState(motionTransform);
        }
    }

    private static void EnsureMotionTransformStateCached(ref MotionTransformState state, Transform motionTransform, Transform aimReferenceTransform)
    {
        if (!state.IsValid && motionTransform)
        {
            state = CreateMotionState(motionTransform, aimReferenceTransform);
        }
    }

    private static void EnsureMotionPositionStateCached(ref MotionPositionState state, Transform motionTransform)
    {
        if (!state.isValid && motionTransform)
        {
            state = CreateMotionPositionState(motionTransform);
        }
    }

    /// <summary>
    /// Builds the local rotation that points the rest aim axis along the target direction. The up
    /// hint is the rest up projected off the target. If that fails because the target is parallel
    /// to up, the projected rest right is used instead.
    /// </summary>
    private static bool TryBuildDesiredLocalRotation(
        Vector3 targetDirectionParentLocal,
        MotionTransformState state,
        out Quaternion desiredLocalRotation)
    {
        desiredLocalRotation = default;

        if (!state.IsValid)
        {
            return false;
        }

        float targetMagnitude = targetDirectionParentLocal.magnitude;
        if (targetMagnitude <= MotionEpsilon)
        {
            return false;
        }

        targetDirectionParentLocal /= targetMagnitude;

        if (
            !TryProjectOntoAimPlane(state.restAimUpDirectionParentLocal, targetDirectionParentLocal, out Vector3 desiredAimUpDirectionParentLocal) &&
            !TryProjectOntoAimPlane(state.restAimRightDirectionParentLocal, targetDirectionParentLocal, out desiredAimUpDirectionParentLocal))
        {
            // Both hints collapse only for degenerate bases. The caller then keeps the current
            // rotation.
            return false;
        }

        Quaternion baseAlignmentRotation = Quaternion.LookRotation(
            targetDirectionParentLocal,
            desiredAimUpDirectionParentLocal);
        desiredLocalRotation = baseAlignmentRotation * state.sharedAimBasisOffsetLocalRotation;

        return true;
    }

    /// <summary>
    /// Removes the component along planeNormal and normalizes. Reports false when less than
    /// MotionEpsilon squared length remains.
    /// </summary>
    private static bool TryProjectOntoAimPlane(
        Vector3 direction,
        Vector3 planeNormal,
        out Vector3 projectedDirection)
    {
        projectedDirection = Vector3.ProjectOnPlane(direction, planeNormal);
        float sqrMagnitude = projectedDirection.sqrMagnitude;
        if (sqrMagnitude <= MotionEpsilon)
        {
            return false;
        }

        projectedDirection /= Mathf.Sqrt(sqrMagnitude);
        return true;
    }

    /// <summary>
    /// Expresses the desired rotation as an offset from rest, clamps its Euler angles per axis, and
    /// rebuilds it. With no axis enabled the rotation passes through unclamped.
    /// </summary>
    private static Quaternion ApplyRotationLimits(
        Quaternion restLocalRotation,
        Quaternion desiredLocalRotation,
        AxisRotationLimits limits)
    {
        if (!limits.HasAnyAxis)
        {
            return desiredLocalRotation;
        }

        Quaternion localOffsetRotation = Quaternion.Inverse(restLocalRotation) * desiredLocalRotation;
        Vector3 clampedOffsets = limits.ClampEulerOffset(NormalizeEulerAngles(localOffsetRotation.eulerAngles));
        return BuildRelativeAxisOffsetRotation(restLocalRotation, clampedOffsets.x, clampedOffsets.y, clampedOffsets.z);
    }

    private static Vector3 NormalizeEulerAngles(Vector3 eulerAngles)
    {
        eulerAngles.x = NormalizeEulerAngle(eulerAngles.x);
        eulerAngles.y = NormalizeEulerAngle(eulerAngles.y);
        eulerAngles.z = NormalizeEulerAngle(eulerAngles.z);
        return eulerAngles;
    }

    /// <summary>
    /// Maps angles into -180..180 so clamping sees signed offsets. For example, 350 becomes -10 and
    /// -190 becomes 170.
    /// </summary>
    private static float NormalizeEulerAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
        {
            angle -= 360f;
        }

        if (angle < -180f)
        {
            angle += 360f;
        }

        return angle;
    }

    /// <summary>
    /// Compares world forward to the target direction. A missing transform or a target at the
    /// origin counts as facing.
    /// </summary>
    private static bool IsMotionTransformFacingTarget(Transform motionTransform, Vector3 targetPoint, float errorTolerance)
    {
        if (!motionTransform)
        {
            return true;
        }

        Vector3 directionToTarget = targetPoint - motionTransform.position;
        if (directionToTarget.sqrMagnitude <= MotionEpsilon)
        {
            return true;
        }

        float angleError = Vector3.Angle(motionTransform.forward, directionToTarget.normalized);
        return angleError <= errorTolerance;
    }

    private bool IsMotionTransformAlignedToConstrainedTarget(
        Transform motionTransform,
        ref MotionTransformState state,
        Vector3 targetPoint,
        float errorTolerance,
        AxisRotationLimits rotationLimits)
    {
        return IsMotionTransformAlignedToConstrainedTarget(
            motionTransform,
            ref state,
            targetPoint,
            motionTransform ? motionTransform.position : targetPoint,
            errorTolerance,
            rotationLimits);
    }

    /// <summary>
    /// Compares the current local rotation with the limit-clamped desired rotation, so a target
    /// beyond the limits counts as aligned once the part reaches its limit. A degenerate basis
    /// reports not aligned.
    /// </summary>
    private bool IsMotionTransformAlignedToConstrainedTarget(
        Transform motionTransform,
        ref MotionTransformState state,
        Vector3 targetPoint,
        Vector3 aimOrigin,
        float errorTolerance,
        AxisRotationLimits rotationLimits)
    {
        if (!motionTransform)
        {
            return true;
        }

        EnsureMotionTransformStateCached(ref state, motionTransform);

        Vector3 desiredAimDirectionWorld = targetPoint - aimOrigin;
        if (desiredAimDirectionWorld.sqrMagnitude <= MotionEpsilon)
        {
            return true;
        }

        Transform parentTransform = motionTransform.parent;
        Vector3 desiredAimDirectionParentLocal = parentTransform
            ? parentTransform.InverseTransformDirection(desiredAimDirectionWorld.normalized)
            : desiredAimDirectionWorld.normalized;

        if (!TryBuildDesiredLocalRotation(desiredAimDirectionParentLocal, state, out Quaternion desiredLocalRotation))
        {
            return false;
        }

        desiredLocalRotation = ApplyRotationLimits(state.restLocalRotation, desiredLocalRotation, rotationLimits);

        float angleError = Quaternion.Angle(motionTransform.localRotation, desiredLocalRotation);
        return angleError <= errorTolerance;
    }

    private static Quaternion BuildRelativeAxisOffsetRotation(
        Quaternion restLocalRotation,
        float xOffset,
        float yOffset,
        float zOffset)
    {
        // Applied as X, then Y, then Z about local axes, and composed after the rest rotation so
        // the offsets are relative to rest.
        Quaternion localOffsetRotation =
            Quaternion.AngleAxis(xOffset, Vector3.right) *
            Quaternion.AngleAxis(yOffset, Vector3.up) *
            Quaternion.AngleAxis(zOffset, Vector3.forward);
        return restLocalRotation * localOffsetRotation;
    }

    private static Vector3 FilterVelocityDirectionByEnabledAxes(
        Vector3 velocityDirectionParentLocal,
        AxisRotationLimits limits)
    {
        return limits.FilterVector(velocityDirectionParentLocal);
    }

    /// <summary>
    /// Positive input moves toward limits.max and negative input toward limits.min. For example,
    /// -0.5 with a min of -20 gives -10, and 0 always gives 0.
    /// </summary>
    private static float EvaluateAxisOffset(float normalizedInput, MinMaxFloat limits)
    {
        float clampedInput = Mathf.Clamp(normalizedInput, -1f, 1f);
        return clampedInput >= 0f
            ? Mathf.Lerp(0f, limits.max, clampedInput)
            : Mathf.Lerp(0f, limits.min, -clampedInput);
    }

    private void UpdateMotionPosition(MotionPartConfig motionPart, ref MotionPositionState state)
    {
        Transform motionTransform = motionPart.motionTransform;
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionPositionStateCached(ref state, motionTransform);

        // A new target is chosen once the tween completes or the part is already within arrival
        // tolerance of it.
        if (state.progress >= 1f ||
            (motionTransform.localPosition - state.targetLocalPosition).sqrMagnitude <=
            motionPositionArrivalTolerance * motionPositionArrivalTolerance)
        {
            SetMotionPositionTarget(
                motionTransform,
                ref state,
                state.restLocalPosition + GetBiasedRandomOffset(motionPart.positionOffsets));
        }

        AdvanceMotionPosition(motionTransform, ref state);
    }

    /// <summary>
    /// Tweens back to rest. The tween restarts only when the target differs, so repeated calls
    /// continue one tween.
    /// </summary>
    private void ResetMotionPosition(Transform motionTransform, ref MotionPositionState state)
    {
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionPositionStateCached(ref state, motionTransform);

        if (state.targetLocalPosition != state.restLocalPosition)
        {
            SetMotionPositionTarget(motionTransform, ref state, state.restLocalPosition);
        }

        AdvanceMotionPosition(motionTransform, ref state);
    }

    private void UpdateBeamFiringMotionPart(MotionPartConfig motionPart, ref MotionPositionState state)
    {
        Transform motionTransform = motionPart.motionTransform;
        if (!motionTransform)
        {
            return;
        }

        EnsureMotionPositionStateCached(ref state, motionTransform);

        Vector3 targetLocalPosition = state.restLocalPosition;
        // Pushes along local z by the offset box's max z times the multiplier. For example, max z
        // 0.1 with multiplier 2 gives 0.2 ahead of rest.
        targetLocalPosition.z += motionPart.positionOffsets.max.z * beamFiringForwardOffsetMultiplier;

        // Retargeting every frame would reset progress to 0. Comparing first lets the tween
        // finish.
        if (state.targetLocalPosition != targetLocalPosition)
        {
            SetMotionPositionTarget(motionTransform, ref state, targetLocalPosition);
        }

        AdvanceMotionPosition(motionTransform, ref state, beamFiringMotionSpeedMultiplier);
    }

    /// <summary>
    /// Starts from the current position, not the old target, so interrupted tweens continue
    /// smoothly.
    /// </summary>
    private void SetMotionPositionTarget(Transform motionTransform, ref MotionPositionState state, Vector3 targetLocalPosition)
    {
        state.startLocalPosition = motionTransform.localPosition;
        state.targetLocalPosition = targetLocalPosition;
        state.progress = 0f;
    }

    /// <summary>
    /// Advances progress by distance per second over the total distance, then applies SmoothStep.
    /// For example, 0.5 units at 2 units/s and 0.02 s adds 0.08 per frame, about 13 frames.
    /// Rotation is passed through unchanged.
    /// </summary>
    private void AdvanceMotionPosition(Transform motionTransform, ref MotionPositionState state, float speedMultiplier = 1f)
    {
        float totalDistance = Vector3.Distance(state.startLocalPosition, state.targetLocalPosition);
        // A zero-length tween snaps to its target and completes at once, avoiding a division by
        // zero.
        if (totalDistance <= MotionEpsilon)
        {
            motionTransform.SetLocalPositionAndRotation(
                state.targetLocalPosition,
                motionTransform.localRotation);
            state.progress = 1f;
            return;
        }

        float simulationDeltaTime = GetSimulationDeltaTime();
        float adjustedUnitsPerSecond = motionPositionUnitsPerSecond * Mathf.Max(0f, speedMultiplier);
        state.progress = Mathf.Min(1f, state.progress + (adjustedUnitsPerSecond * simulationDeltaTime) / totalDistance);
        float easedProgress = Mathf.SmoothStep(0f, 1f, state.progress);
        Vector3 localPosition = Vector3.LerpUnclamped(state.startLocalPosition, state.targetLocalPosition, easedProgress);
        motionTransform.SetLocalPositionAndRotation(localPosition, motionTransform.localRotation);
    }

    /// <summary>
    /// Random point in the offset box, shifted by scaled body-local velocity and clamped back into
    /// the box.
    /// </summary>
    private Vector3 GetBiasedRandomOffset(MinMaxVector3 positionOffsets)
    {
        Vector3 randomOffset = positionOffsets.RandomInBox();
        if (motionVelocityInfluence <= 0f)
        {
            return randomOffset;
        }

        Vector3 velocityInfluence = transform.InverseTransformDirection(smoothedWorldVelocity) * motionVelocityInfluence;
        return positionOffsets.Clamp(randomOffset + velocityInfluence);
    }

    private static float GetSimulationDeltaTime()
    {
        return Time.deltaTime;
    }

    /// <summary>
    /// Idle does not advance the timer, so it stays 0 until the next charge starts.
    /// </summary>
    private void AdvanceBeamFireSequence()
    {
        if (beamSequenceState == BeamSequenceState.Idle)
        {
            return;
        }

        beamSequenceTime += GetSimulationDeltaTime();

        switch (beamSequenceState)
        {
            case BeamSequenceState.Charging:
                AdvanceBeamCharge();
                break;
            case BeamSequenceState.Canceling:
                AdvanceBeamCancel();
                break;
            case BeamSequenceState.Firing:
                AdvanceBeamFiring();
                break;
            case BeamSequenceState.Cooldown:
                AdvanceBeamCooldown();
                break;
        }
    }

    /// <summary>
    /// Tracks the target while charging. When the charge time ends, it fires only if aim, range and
    /// line of sight still hold, otherwise it cancels.
    /// </summary>
    private void AdvanceBeamCharge()
    {
        if (!TryGetBeamTargetPoint(out Vector3 targetPoint))
        {
            BeginBeamCancel();
            return;
        }

        UpdateBeamAim(targetPoint);

        if (beamSequenceTime < GetBeamChargeDuration())
        {
            return;
        }

        if (IsBeamReadyToFireAtTarget(targetPoint))
        {
            BeginBeamFire();
        }
        else
        {
            BeginBeamCancel();
        }
    }

    /// <summary>
    /// Runs until the timer reaches the charge duration. BeginBeamCancel preset the timer, so
    /// cancel lasts as long as the charge had run.
    /// </summary>
    private void AdvanceBeamCancel()
    {
        if (beamSequenceTime < GetBeamChargeDuration())
        {
            return;
        }

        // Clearing the lock and returning to Idle lets the next HandleFiring start a fresh charge.
        beamTargetHealth = null;
        beamSequenceState = BeamSequenceState.Idle;
        beamSequenceTime = 0f;
        StopParticleSystem(beamChargeParticleSystem, true);
    }

    /// <summary>
    /// Resolves the hit and applies due damage each frame. Firing lasts the core particle start
    /// delay plus its lifetime.
    /// </summary>
    private void AdvanceBeamFiring()
    {
        UpdateBeamImpactState();
        ApplyDueBeamDamageTicks();

        if (beamSequenceTime < GetBeamFireParticleDuration())
        {
            return;
        }

        BeginBeamCooldown();
    }

    private void AdvanceBeamCooldown()
    {
        if (beamSequenceTime < GetBeamCooldownDuration())
        {
            return;
        }

        beamTargetHealth = null;
        beamSequenceState = BeamSequenceState.Idle;
        beamSequenceTime = 0f;
        StopParticleSystem(beamCooldownSteamParticleSystem, false);
    }

    /// <summary>
    /// True only while idle with a core particle system and a living target. It gates both the
    /// setup flag and its use in movement.
    /// </summary>
    private bool ShouldPrepareBeamShot(TestHealthComponent targetHealth)
    {
        return beamSequenceState == BeamSequenceState.Idle &&
               beamCoreParticleSystem &&
               targetHealth &&
               !targetHealth.IsDead;
    }

    /// <summary>
    /// Rechecks the conditions at movement time and clears the flag when the beam left Idle or the
    /// target died after HandleFiring ran.
    /// </summary>
    private bool ShouldRepositionForBeamSetup(out Vector3 setupTargetPosition)
    {
        setupTargetPosition = default;

        if (!needsBeamSetupReposition)
        {
            return false;
        }

        TestHealthComponent currentTargetHealth = CurrentTargetHealth;
        if (!ShouldPrepareBeamShot(currentTargetHealth))
        {
            needsBeamSetupReposition = false;
            return false;
        }

        setupTargetPosition = beamSetupTargetPosition;
        return true;
    }

    private void RotateBodyTowardsPoint(Vector3 targetPoint)
    {
        Vector3 directionToTarget = targetPoint - transform.position;
        if (directionToTarget.sqrMagnitude <= MotionEpsilon)
        {
            return;
        }

        // The body turns at beamSetupBodyDegreesPerSecond, independent of the beam swivel rate.
        Quaternion desiredRotation = Quaternion.LookRotation(directionToTarget.normalized);
        float maxDegrees = Mathf.Max(0f, beamSetupBodyDegreesPerSecond);
        transform.rotation = Quaternion.RotateTowards(
            transform.rotation,
            desiredRotation,
            maxDegrees * Time.deltaTime);
    }

    private bool IsWithinPreferredBeamEngagementRange(Vector3 targetPoint)
    {
        // A preferred range of zero means any distance counts as in range.
        float preferredRange = ResolvePreferredBeamEngagementRange();
        if (preferredRange <= MotionEpsilon)
        {
            return true;
        }

        float tolerance = Mathf.Max(0f, beamEngagementRangeTolerance);
        float currentRange = Vector3.Distance(transform.position, targetPoint);
        return Mathf.Abs(currentRange - preferredRange) <= tolerance;
    }

    private bool ShouldChaseForClearShot(out Vector3 chaseTargetPosition)
    {
        chaseTargetPosition = default;

        if (!needsClearShotReposition)
        {
            return false;
        }

        TestHealthComponent currentTargetHealth = CurrentTargetHealth;
        if (!currentTargetHealth || currentTargetHealth.IsDead)
        {
            needsClearShotReposition = false;
            return false;
        }

        // Moves toward the target's transform position, not the predicted beam point.
        chaseTargetPosition = currentTargetHealth.transform.position;
        return true;
    }

    private bool TryGetOwnerReturnPosition(out Vector3 returnPosition)
    {
        returnPosition = default;
        if (!Owner)
        {
            return false;
        }

        // OwnerLocalOffset is in the owner's local space, so the return point follows the owner's
        // rotation.
        returnPosition = Owner.transform.TransformPoint(OwnerLocalOffset);
        return true;
    }

    private void CacheBeamCoilRestState()
    {
        if (!beamCoilTransform || hasBeamCoilRestRotation)
        {
            return;
        }

        beamCoilRestLocalRotation = beamCoilTransform.localRotation;
        hasBeamCoilRestRotation = true;
    }

    /// <summary>
    /// All conditions must hold: idle, a core system, a living target, the muzzle already within
    /// aim tolerance, enough sync charge, in range, and a clear line of sight.
    /// </summary>
    private bool CanStartBeamCharge(TestHealthComponent targetHealth, Vector3 targetPoint)
    {
        if (beamSequenceState != BeamSequenceState.Idle)
        {
            return false;
        }

        if (!beamCoreParticleSystem || !targetHealth || targetHealth.IsDead)
        {
            return false;
        }

        if (!IsBeamAimEstablished(targetPoint))
        {
            return false;
        }

        if (!HasEnoughSyncCharge(BeamSyncChargeCost))
        {
            return false;
        }

        return IsTargetInBeamRange(targetPoint) && HasLineOfSightToTarget();
    }

    private void BeginBeamCharge(TestHealthComponent targetHealth)
    {
        // If the charge cannot be consumed, the beam stays Idle and the next frame tries again.
        if (!TryConsumeSyncCharge(BeamSyncChargeCost))
        {
            return;
        }

        beamTargetHealth = targetHealth;
        beamSequenceState = BeamSequenceState.Charging;
        beamSequenceTime = 0f;
        beamFireParticlesStarted = false;
        ResetBeamImpactState();
        ResetBeamDamageTicks();
        // Core and steam effects from an earlier shot are cleared so only the charge effect shows.
        StopParticleSystem(beamCoreParticleSystem, true);
        StopParticleSystem(beamCooldownSteamParticleSystem, true);
        PlayParticleSystem(beamChargeParticleSystem);
        BeginBeamChargeAudio();
        ResetBeamCoilRotation();
    }

    /// <summary>
    /// The audio must start before the timer is rewritten because it reads the charge progress. The
    /// timer is then mirrored: canceling 0.05 s into a 0.2 s charge sets it to 0.15, leaving 0.05 s
    /// of cancel.
    /// </summary>
    private void BeginBeamCancel()
    {
        BeginBeamChargeCancelAudio();
        beamSequenceState = BeamSequenceState.Canceling;
        // Mirroring also keeps the light continuous. At 0.15/0.2, cancel intensity is 0.25 of
        // peak, the level the charge had reached.
        beamSequenceTime = GetBeamChargeDuration() - Mathf.Min(beamSequenceTime, GetBeamChargeDuration());
        beamFireParticlesStarted = false;
        ResetBeamImpactState();
        ResetBeamDamageTicks();
        StopParticleSystem(beamChargeParticleSystem, false);
    }

    /// <summary>
    /// Damage ticks are built here so the ramp spans exactly this firing pass.
    /// </summary>
    private void BeginBeamFire()
    {
        beamSequenceState = BeamSequenceState.Firing;
        beamSequenceTime = 0f;
        beamFireParticlesStarted = true;
        ResetBeamImpactState();
        BuildBeamDamageTicks();
        StopParticleSystem(beamChargeParticleSystem, false);
        PlayParticleSystem(beamCoreParticleSystem);
        // The impact effect starts stopped and appears only once the beam is judged to have
        // reached the hit point.
        StopParticleSystem(beamImpactParticleSystem, true);
        beamImpactParticlesStarted = false;
        StopBeamChargeAudio();
        BeginBeamFireAudio();
    }

    /// <summary>
    /// The core is stopped without clearing so particles already emitted can fade while steam and
    /// cooldown audio play.
    /// </summary>
    private void BeginBeamCooldown()
    {
        beamSequenceState = BeamSequenceState.Cooldown;
        beamSequenceTime = 0f;
        beamFireParticlesStarted = false;
        ResetBeamImpactState();
        ResetBeamDamageTicks();
        StopParticleSystem(beamCoreParticleSystem, false);
        ResetBeamCoilRotation();
        PlayParticleSystem(beamCooldownSteamParticleSystem);
        PlayBeamCooldownAudio();
    }

    /// <summary>
    /// Hard reset used at start and on disable. It clears every beam effect and the charge audio,
    /// and unlocks the target.
    /// </summary>
    private void ResetBeamSequence()
    {
        beamSequenceState = BeamSequenceState.Idle;
        beamSequenceTime = 0f;
        beamFireParticlesStarted = false;
        beamTargetHealth = null;
        ResetBeamImpactState();
        ResetBeamDamageTicks();
        StopParticleSystem(beamChargeParticleSystem, true);
        StopParticleSystem(beamCoreParticleSystem, true);
        StopParticleSystem(beamCooldownSteamParticleSystem, true);
        StopParticleSystem(beamImpactParticleSystem, true);
        StopBeamChargeAudio();
    }

    /// <summary>
    /// Aims the swivel and barrel so the muzzle, not each part's own pivot, points at the target.
    /// With neither present, the scanner face aims instead at the beam turn rate.
    /// </summary>
    private void UpdateBeamAim(Vector3 targetPoint)
    {
        Transform beamMuzzle = ResolveBeamMuzzleTransform();
        bool updatedBeamAimTransform = false;

        if (beamSwivelBaseTransform)
        {
            updatedBeamAimTransform = true;
            EnsureMotionTransformStateCached(ref beamSwivelBaseState, beamSwivelBaseTransform, beamMuzzle);
            UpdateTargetFacingMotionTransform(
                beamSwivelBaseTransform,
                ref beamSwivelBaseState,
                targetPoint,
                beamMuzzle.position,
                beamAimDegreesPerSecond,
                beamSwivelBaseRotationLimits);
        }

        if (beamBarrelTransform)
        {
            updatedBeamAimTransform = true;
            EnsureMotionTransformStateCached(ref beamBarrelState, beamBarrelTransform, beamMuzzle);
            UpdateTargetFacingMotionTransform(
                beamBarrelTransform,
                ref beamBarrelState,
                targetPoint,
                beamMuzzle.position,
                beamAimDegreesPerSecond,
                beamBarrelRotationLimits);
        }

        if (updatedBeamAimTransform)
        {
            return;
        }

        UpdateTargetFacingMotionTransform(
            scannerFaceTransform,
            ref scannerFaceState,
            targetPoint,
            beamAimDegreesPerSecond,
            scannerFaceRotationLimits);
    }

    /// <summary>
    /// Judged by the muzzle's world forward, which depends on the swivel and barrel having turned
    /// far enough.
    /// </summary>
    private bool IsBeamAimEstablished(Vector3 targetPoint)
    {
        return IsMotionTransformFacingTarget(ResolveBeamMuzzleTransform(), targetPoint, beamAimErrorTolerance);
    }

    private bool IsBeamReadyToFireAtTarget(Vector3 targetPoint)
    {
        if (!IsBeamAimEstablished(targetPoint) || !IsTargetInBeamRange(targetPoint))
        {
            return false;
        }

        return HasLineOfSightToTarget();
    }

    private bool TryGetBeamTargetPoint(out Vector3 targetPoint)
    {
        targetPoint = default;
        // Prefers the target locked at charge start and falls back to the current target.
        TestHealthComponent resolvedTargetHealth = beamTargetHealth ? beamTargetHealth : CurrentTargetHealth;
        if (!resolvedTargetHealth || resolvedTargetHealth.IsDead)
        {
            return false;
        }

        Transform aimOrigin = ResolveBeamMuzzleTransform();
        // No extra lead is passed, so while Charging the lead comes from the charge time still
        // remaining.
        targetPoint = GetPredictedBeamTargetPoint(
            resolvedTargetHealth,
            aimOrigin ? aimOrigin.position : transform.position);
        return true;
    }

    private bool IsTargetInBeamRange(Vector3 targetPoint)
    {
        Transform aimOrigin = ResolveBeamMuzzleTransform();
        float maxRange = Mathf.Max(0f, beamMaxRange);
        // Measured from the muzzle. A zero range means unlimited.
        return maxRange <= MotionEpsilon || (targetPoint - aimOrigin.position).sqrMagnitude <= maxRange * maxRange;
    }

    /// <summary>
    /// Fallback chain: muzzle, core particle transform, barrel, swivel, scanner face, then the
    /// turret root. Callers always get a transform.
    /// </summary>
    private Transform ResolveBeamMuzzleTransform()
    {
        if (beamMuzzleTransform)
        {
            return beamMuzzleTransform;
        }

        if (beamCoreParticleSystem)
        {
            return beamCoreParticleSystem.transform;
        }

        if (beamBarrelTransform)
        {
            return beamBarrelTransform;
        }

        if (beamSwivelBaseTransform)
        {
            return beamSwivelBaseTransform;
        }

        return scannerFaceTransform ? scannerFaceTransform : transform;
    }

    /// <summary>
    /// Linear prediction from the Rigidbody velocity. Targets without a body, or moving slower than
    /// MotionEpsilon, use the current center point.
    /// </summary>
    private Vector3 GetPredictedBeamTargetPoint(TestHealthComponent targetHealth, Vector3 fromPosition, float additionalLeadTime = 0f)
    {
        Vector3 currentTargetPoint = GetBeamTargetCenterPoint(targetHealth);
        if (!targetHealth.TryGetComponent<Rigidbody>(out Rigidbody targetBody))
        {
            return currentTargetPoint;
        }

        Vector3 targetVelocity = targetBody.linearVelocity;
        if (targetVelocity.sqrMagnitude <= MotionEpsilon)
        {
            return currentTargetPoint;
        }

        float totalLeadTime = GetBeamTargetLeadTime(fromPosition, currentTargetPoint, targetVelocity, additionalLeadTime);
        return currentTargetPoint + (targetVelocity * totalLeadTime);
    }

    /// <summary>
    /// Center of mass if there is a Rigidbody, else collider bounds center, else transform
    /// position. A missing component yields the world origin.
    /// </summary>
    private Vector3 GetBeamTargetCenterPoint(TestHealthComponent targetHealth)
    {
        if (!targetHealth)
        {
            return Vector3.zero;
        }

        if (targetHealth.TryGetComponent<Rigidbody>(out Rigidbody targetBody))
        {
            return targetBody.worldCenterOfMass;
        }

        if (targetHealth.TryGetComponent<Collider>(out Collider targetCollider))
        {
            return targetCollider.bounds.center;
        }

        return targetHealth.transform.position;
    }

    /// <summary>
    /// Lead equals the remaining charge (or the given lead when not charging) plus the beam travel
    /// time. Travel is computed once for the current distance, then recomputed for the point the
    /// target would reach, which is one refinement step.
    /// </summary>
    private float GetBeamTargetLeadTime(Vector3 origin, Vector3 currentTargetPoint, Vector3 targetVelocity, float additionalLeadTime)
    {
        float remainingChargeTime = beamSequenceState == BeamSequenceState.Charging
            ? Mathf.Max(0f, GetBeamChargeDuration() - beamSequenceTime)
            : Mathf.Max(0f, additionalLeadTime);
        float projectedArrivalTime = GetBeamImpactArrivalTime(Vector3.Distance(origin, currentTargetPoint));
        Vector3 projectedTargetPoint = currentTargetPoint + (targetVelocity * (remainingChargeTime + projectedArrivalTime));
        float refinedArrivalTime = GetBeamImpactArrivalTime(Vector3.Distance(origin, projectedTargetPoint));
        return remainingChargeTime + refinedArrivalTime;
    }

    /// <summary>
    /// Point on the line from the target through the turret at the preferred range. For example, a
    /// turret 500 away with range 350 moves 150 units closer.
    /// </summary>
    private Vector3 GetBeamSetupPosition(Vector3 targetPoint)
    {
        float preferredRange = ResolvePreferredBeamEngagementRange();
        if (preferredRange <= MotionEpsilon)
        {
            return targetPoint;
        }

        Vector3 setupDirection = transform.position - targetPoint;
        if (setupDirection.sqrMagnitude <= MotionEpsilon)
        {
            // When the turret sits on the target, it backs away along the owner-to-turret line, or
            // behind itself, or world back as a last resort.
            Vector3 ownerOffsetDirection = Owner
                ? GetMovementPosition() - Owner.transform.position
                : -transform.forward;
            setupDirection = ownerOffsetDirection.sqrMagnitude > MotionEpsilon
                ? ownerOffsetDirection.normalized
                : Vector3.back;
        }
        else
        {
            setupDirection.Normalize();
        }

        return targetPoint + (setupDirection * preferredRange);
    }

    /// <summary>
    /// Preferred range limited to 0..max. It is 0 when max range is disabled, which turns off
    /// range-based setup.
    /// </summary>
    private float ResolvePreferredBeamEngagementRange()
    {
        float maxRange = Mathf.Max(0f, beamMaxRange);
        if (maxRange <= MotionEpsilon)
        {
            return 0f;
        }

        return Mathf.Clamp(beamPreferredEngagementRange, 0f, maxRange);
    }

    private void UpdateBeamCoilRotation()
    {
        if (!beamCoilTransform)
        {
            return;
        }

        CacheBeamCoilRestState();

        // The coil spins only while the core fire effect is active and is restored to rest
        // otherwise.
        if (!IsBeamCoreParticleSequenceActive())
        {
            ResetBeamCoilRotation();
            return;
        }

        Vector3 rotationAxis = beamCoilRotationAxis.sqrMagnitude <= MotionEpsilon
            ? Vector3.up
            : beamCoilRotationAxis.normalized;
        float degrees = beamCoilDegreesPerSecond * GetSimulationDeltaTime();
        // Accumulates a local rotation about the axis. A zero axis falls back to local up.
        beamCoilTransform.localRotation *= Quaternion.AngleAxis(degrees, rotationAxis);
    }

    private void ResetBeamCoilRotation()
    {
        if (!beamCoilTransform || !hasBeamCoilRestRotation)
        {
            return;
        }

        beamCoilTransform.localRotation = beamCoilRestLocalRotation;
    }

    /// <summary>
    /// Caches once, including inactive children, so later renderers are not picked up.
    /// </summary>
    private void CacheBeamParticleRenderers()
    {
        if (hasCachedBeamParticleRenderers || !beamCoreParticleSystem)
        {
            return;
        }

        beamParticleRenderers = beamCoreParticleSystem.GetComponentsInChildren<ParticleSystemRenderer>(true);
        hasCachedBeamParticleRenderers = true;
    }

    private void UpdateBeamFireLights()
    {
        if (beamFireLights == null || beamFireLights.Length == 0)
        {
            return;
        }

        // One color and intensity are shared by all lights for the current beam state.
        Color lightColor = EvaluateBeamLightColor();
        float lightIntensity = EvaluateBeamLightIntensity();

        foreach (Light beamFireLight in beamFireLights)
        {
            if (!beamFireLight)
            {
                continue;
            }

            beamFireLight.color = lightColor;
            beamFireLight.intensity = lightIntensity;
        }
    }

    private Color EvaluateBeamLightColor()
    {
        if (beamSequenceState != BeamSequenceState.Cooldown)
        {
            return beamFireLightColor;
        }

        // During cooldown the color blends from fire to cooldown color over a span equal to the
        // charge duration, for example the first 0.2 s.
        float cooldownT = Mathf.Clamp01(beamSequenceTime / GetBeamChargeDuration());
        return Color.Lerp(beamFireLightColor, beamCooldownLightColor, cooldownT);
    }

    private float EvaluateBeamLightIntensity()
    {
        switch (beamSequenceState)
        {
            case BeamSequenceState.Charging:
            {
                // Intensity ramps linearly with charge progress. For example, halfway through the
                // charge gives half of peak.
                float chargeT = Mathf.Clamp01(beamSequenceTime / GetBeamChargeDuration());
                return beamFireLightPeakIntensity * chargeT;
            }
            case BeamSequenceState.Canceling:
            {
                float chargeT = Mathf.Clamp01(beamSequenceTime / GetBeamChargeDuration());
                return beamFireLightPeakIntensity * (1f - chargeT);
            }
            case BeamSequenceState.Firing:
                return beamFireLightPeakIntensity;
            case BeamSequenceState.Cooldown:
                return EvaluateBeamCooldownLightIntensity();
            default:
                return 0f;
        }
    }

    /// <summary>
    /// After the cooldown light duration the lights go dark. Before that, the pulse swings between
    /// 0.3 and 1.0 of cooldown peak at the pulse frequency, blended in from fire peak over the
    /// charge-duration span.
    /// </summary>
    private float EvaluateBeamCooldownLightIntensity()
    {
        if (beamCooldownLightDuration <= 0f || beamSequenceTime > beamCooldownLightDuration)
        {
            return 0f;
        }

        float pulseWave = 0.65f + (0.35f * Mathf.Sin(beamSequenceTime * beamCooldownLightPulseFrequency * Mathf.PI * 2f));
        float cooldownIntensity = beamCooldownLightPeakIntensity * pulseWave;
        float chargeT = Mathf.Clamp01(beamSequenceTime / GetBeamChargeDuration());
        return Mathf.Lerp(beamFireLightPeakIntensity, cooldownIntensity, chargeT);
    }

    private float GetBeamChargeDuration()
    {
        return Mathf.Max(MotionEpsilon, beamFireLightLeadTime);
    }

    private float GetBeamCooldownDuration()
    {
        return Mathf.Max(0f, beamCooldownDuration);
    }

    /// <summary>
    /// Total firing time: start delay plus lifetime. Without a core system it is zero, so Firing
    /// ends on the next frame.
    /// </summary>
    private float GetBeamFireParticleDuration()
    {
        if (!beamCoreParticleSystem)
        {
            return 0f;
        }

        return GetBeamFireParticleStartDelay() + GetBeamFireParticleLifetime();
    }

    private float GetBeamFireParticleStartDelay()
    {
        if (!beamCoreParticleSystem)
        {
            return 0f;
        }

        // Reads the constant value of the curve. Other curve modes are not evaluated here.
        ParticleSystem.MainModule particleMain = beamCoreParticleSystem.main;
        return Mathf.Max(0f, particleMain.startDelay.constant);
    }

    private float GetBeamFireParticleLifetime()
    {
        if (!beamCoreParticleSystem)
        {
            return 0f;
        }

        ParticleSystem.MainModule particleMain = beamCoreParticleSystem.main;
        return Mathf.Max(MotionEpsilon, particleMain.startLifetime.constant);
    }

    /// <summary>
    /// Time to reach max range. For example, a lifetime of 1 and a fraction of 0.25 gives 0.25 s.
    /// </summary>
    private float GetBeamRevealTravelDuration()
    {
        return GetBeamFireParticleLifetime() * Mathf.Clamp01(beamRevealTravelLifetimeFraction);
    }

    private void BuildBeamDamageTicks()
    {
        beamDamageStartTime = GetBeamFireParticleStartDelay();
        // The ramp spans the particle lifetime. ApplyDueBeamDamageTicks rescales it into the
        // window left after travel.
        beamDamageTicks = DamageRampUtility.BuildRamp(beamTotalDamage, GetBeamFireParticleLifetime());
        nextBeamDamageTickIndex = 0;
    }

    private void ResetBeamDamageTicks()
    {
        beamDamageTicks = Array.Empty<DamageRampTick>();
        beamDamageStartTime = 0f;
        nextBeamDamageTickIndex = 0;
    }

    /// <summary>
    /// Starts applying ticks only after the beam reaches the hit point, then compresses the ramp
    /// into the remaining fire window. For example, delay 0, lifetime 1, hit at 250 of 500 gives
    /// arrival 0.125 and window 0.875. At time 0.5 the ramp time is 0.375/0.875, about 0.43.
    /// </summary>
    private void ApplyDueBeamDamageTicks()
    {
        if (beamDamageTicks.Length == 0)
        {
            return;
        }

        // With no hit recorded, ticks are timed from the start delay alone.
        float impactArrivalTime = beamImpactDistance > MotionEpsilon
            ? GetBeamImpactArrivalTime(beamImpactDistance)
            : beamDamageStartTime;
        float travelAdjustedElapsedTime = beamSequenceTime - impactArrivalTime;
        if (travelAdjustedElapsedTime < 0f)
        {
            return;
        }

        float damageWindow = GetBeamFireParticleDuration() - impactArrivalTime;
        travelAdjustedElapsedTime *= GetBeamFireParticleLifetime() / Mathf.Max(MotionEpsilon, damageWindow);

        // Catches up on every tick now due, so a long frame can apply several at once.
        while (nextBeamDamageTickIndex < beamDamageTicks.Length &&
               beamDamageTicks[nextBeamDamageTickIndex].Time <= travelAdjustedElapsedTime)
        {
            ApplyBeamDamageTick(beamDamageTicks[nextBeamDamageTickIndex]);
            nextBeamDamageTickIndex++;
        }
    }

    private void ApplyBeamDamageTick(DamageRampTick damageTick)
    {
        if (damageTick.Damage <= 0)
        {
            return;
        }

        // Ticks that land while nothing damageable is hit are consumed without effect.
        TestHealthComponent resolvedImpactHealth = beamImpactHealth;
        if (!resolvedImpactHealth || resolvedImpactHealth.IsDead)
        {
            return;
        }

        resolvedImpactHealth.ModifyHealth(new TestHealthModificationRequest(
            HealthModificationType.Damage,
            damageTick.Damage,
            beamImpactPoint,
            Owner,
            SourceId));
    }

    /// <summary>
    /// Reraycast every frame so the beam follows the muzzle. The damage target is cleared first so
    /// a miss deals no damage. With no hit, the beam is drawn at full length.
    /// </summary>
    private void UpdateBeamImpactState()
    {
        beamImpactHealth = null;
        if (!TryResolveBeamImpact(out BeamImpactState beamImpactState))
        {
            SetBeamClipEnd(1f);
            StopBeamImpactParticleSystem();
            return;
        }

        beamImpactPoint = beamImpactState.point;
        beamImpactDistance = beamImpactState.distance;
        SetBeamClipEnd(ResolveBeamClipEnd(beamImpactState.distance));
        beamImpactHealth = ResolveBeamImpactHealth(beamImpactState.collider);

        // The impact effect waits until the beam has had time to travel to the hit distance.
        if (beamSequenceTime < GetBeamImpactArrivalTime(beamImpactState.distance))
        {
            return;
        }

        UpdateBeamImpactParticleSystem(beamImpactState);
    }

    /// <summary>
    /// Casts along the muzzle forward, ignoring triggers, and keeps the nearest hit outside this
    /// turret's own hierarchy. RaycastNonAlloc results are not ordered, hence the loop.
    /// </summary>
    private bool TryResolveBeamImpact(out BeamImpactState impactState)
    {
        impactState = default;

        Transform beamMuzzleTransform = ResolveBeamMuzzleTransform();
        if (!beamMuzzleTransform)
        {
            return false;
        }

        float maxRange = Mathf.Max(0f, beamMaxRange);
        if (maxRange <= MotionEpsilon)
        {
            return false;
        }

        Vector3 beamDirection = beamMuzzleTransform.forward;
        if (beamDirection.sqrMagnitude <= MotionEpsilon)
        {
            return false;
        }

        beamDirection.Normalize();
        Vector3 beamOrigin = beamMuzzleTransform.position;
        int hitCount = Physics.RaycastNonAlloc(
            beamOrigin,
            beamDirection,
            BeamImpactHits,
            maxRange,
            beamImpactLayerMask,
            QueryTriggerInteraction.Ignore);

        float closestDistance = float.MaxValue;
        RaycastHit closestHit = default;
        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = BeamImpactHits[i];
            if (!hit.collider || hit.collider.transform.IsChildOf(transform))
            {
                continue;
            }

            if (hit.distance >= closestDistance)
            {
                continue;
            }

            closestDistance = hit.distance;
            closestHit = hit;
        }

        ClearBeamImpactHits(hitCount);

        // The sentinel remains when every hit was skipped or none occurred.
        if (Mathf.Approximately(closestDistance, float.MaxValue))
        {
            return false;
        }

        // A zero normal is replaced by one facing back along the beam.
        Vector3 impactNormal = closestHit.normal.sqrMagnitude > MotionEpsilon
            ? closestHit.normal.normalized
            : -beamDirection;
        impactState = new BeamImpactState(closestHit.point, impactNormal, closestDistance, closestHit.collider);
        return true;
    }

    private static void ClearBeamImpactHits(int hitCount)
    {
        int cappedHitCount = Mathf.Min(hitCount, BeamImpactHits.Length);
        for (int i = 0; i < cappedHitCount; i++)
        {
            BeamImpactHits[i] = default;
        }
    }

    /// <summary>
    /// Fraction of max range at which the beam is cut. For example, 250 of 500 gives 0.5.
    /// </summary>
    private float ResolveBeamClipEnd(float hitDistance)
    {
        float maxRange = Mathf.Max(MotionEpsilon, beamMaxRange);
        return Mathf.Clamp01(hitDistance / maxRange);
    }

    /// <summary>
    /// Start delay plus the travel time scaled by the clip fraction. For example, 0 + 0.25 × 0.5
    /// gives 0.125 s.
    /// </summary>
    private float GetBeamImpactArrivalTime(float hitDistance)
    {
        float clipEnd = ResolveBeamClipEnd(hitDistance);
        float revealTravelDuration = GetBeamRevealTravelDuration();
        return GetBeamFireParticleStartDelay() + (revealTravelDuration * clipEnd);
    }

    /// <summary>
    /// Takes the nearest health component above the collider, excluding the turret's own health and
    /// dead targets.
    /// </summary>
    private TestHealthComponent ResolveBeamImpactHealth(Collider hitCollider)
    {
        if (!hitCollider)
        {
            return null;
        }

        TestHealthComponent resolvedHealth = hitCollider.GetComponentInParent<TestHealthComponent>();
        if (!resolvedHealth || resolvedHealth == HealthComponent || resolvedHealth.IsDead)
        {
            return null;
        }

        return resolvedHealth;
    }

    private void StopBeamImpactParticleSystem()
    {
        // Nothing to do when no impact was started and the system is not playing.
        if (!beamImpactParticlesStarted && (!beamImpactParticleSystem || !beamImpactParticleSystem.isPlaying))
        {
            return;
        }

        StopParticleSystem(beamImpactParticleSystem, false);
        beamImpactParticlesStarted = false;
    }

    /// <summary>
    /// Clears the impact data and restores the full-length beam. Each state transition calls this
    /// so stale hits never carry over.
    /// </summary>
    private void ResetBeamImpactState()
    {
        beamImpactHealth = null;
        beamImpactPoint = default;
        beamImpactDistance = 0f;
        SetBeamClipEnd(1f);
        StopBeamImpactParticleSystem();
    }

    private void CacheBeamAudioReferences()
    {
        // Falls back to an AudioSource on the impact particle object when none is assigned.
        if (!beamImpactAudioSource && beamImpactParticleSystem)
        {
            beamImpactAudioSource = beamImpactParticleSystem.GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Restarts the wind-up clip from its first sample at the configured volume.
    /// </summary>
    private void BeginBeamChargeAudio()
    {
        if (!beamChargeAudioSource || !beamChargeWindupClip)
        {
            return;
        }

        beamChargeAudioSource.Stop();
        beamChargeAudioSource.clip = beamChargeWindupClip;
        beamChargeAudioSource.loop = false;
        beamChargeAudioSource.volume = beamChargeVolume;
        beamChargeAudioSource.pitch = 1f;
        beamChargeAudioSource.timeSamples = 0;
        beamChargeAudioSource.Play();
    }

    private void BeginBeamChargeCancelAudio()
    {
        if (!beamChargeAudioSource || !beamChargeWinddownClip)
        {
            return;
        }

        // Charge progress when canceling decides how far into the wind-down clip playback starts.
        float chargeProgress = Mathf.Clamp01(GetBeamChargeDuration() <= MotionEpsilon
            ? 1f
            : beamSequenceTime / GetBeamChargeDuration());
        float winddownProgress = 1f - chargeProgress;
        beamChargeAudioSource.Stop();
        beamChargeAudioSource.clip = beamChargeWinddownClip;
        beamChargeAudioSource.loop = false;
        beamChargeAudioSource.volume = beamChargeVolume;
        beamChargeAudioSource.pitch = 1f;
        // Offset is 1 minus progress of the last sample index. For example, 25% charged on a
        // 1000-sample clip starts at sample 749. The clamp covers clips with no samples.
        beamChargeAudioSource.timeSamples = Mathf.Clamp(
            Mathf.RoundToInt(winddownProgress * Mathf.Max(beamChargeWinddownClip.samples - 1, 0)),
            0,
            Mathf.Max(beamChargeWinddownClip.samples - 1, 0));
        beamChargeAudioSource.Play();
    }

    /// <summary>
    /// Loop is cleared before stopping so a later Play does not loop unexpectedly.
    /// </summary>
    private void StopBeamChargeAudio()
    {
        if (!beamChargeAudioSource)
        {
            return;
        }

        beamChargeAudioSource.loop = false;
        beamChargeAudioSource.Stop();
    }

    /// <summary>
    /// Sets the pitch on the shared fire source, so later one-shots there set their own pitch back.
    /// </summary>
    private void PlayBeamCooldownAudio()
    {
        if (!beamFireAudioSource || !beamCooldownOneShotClip)
        {
            return;
        }

        beamFireAudioSource.pitch = beamCooldownOneShotPitch;
        beamFireAudioSource.PlayOneShot(beamCooldownOneShotClip, beamCooldownOneShotVolume);
    }

    private void BeginBeamFireAudio()
    {
        if (!beamFireAudioSource || !beamFireOneShotClip)
        {
            return;
        }

        beamFireAudioSource.pitch = 1f;
        beamFireAudioSource.PlayOneShot(beamFireOneShotClip, beamFireOneShotVolume);
    }

    /// <summary>
    /// Impact one-shot on its own source at normal pitch.
    /// </summary>
    private void BeginBeamImpactAudio()
    {
        if (!beamImpactAudioSource || !beamImpactOneShotClip)
        {
            return;
        }

        beamImpactAudioSource.pitch = 1f;
        beamImpactAudioSource.PlayOneShot(beamImpactOneShotClip, beamImpactOneShotVolume);
    }

    /// <summary>
    /// Writes the clip fraction to every cached beam renderer through a property block, keeping
    /// other block values read back from the renderer.
    /// </summary>
    private void SetBeamClipEnd(float clipEnd)
    {
        CacheBeamParticleRenderers();
        if (beamParticleRenderers.Length == 0)
        {
            return;
        }

        float resolvedClipEnd = Mathf.Clamp01(clipEnd);
        if (beamPropertyBlock == null)
        {
            beamPropertyBlock = new MaterialPropertyBlock();
        }

        foreach (ParticleSystemRenderer particleRenderer in beamParticleRenderers)
        {
            if (!particleRenderer)
            {
                continue;
            }

            particleRenderer.GetPropertyBlock(beamPropertyBlock);
            beamPropertyBlock.SetFloat(BeamClipEndId, resolvedClipEnd);
            particleRenderer.SetPropertyBlock(beamPropertyBlock);
        }
    }

    private void UpdateBeamFiringVisualResponse()
    {
        bool beamVisualResponseActive = IsBeamVisualResponseActive();
        bool hasLivingTarget = CurrentTargetHealth && !CurrentTargetHealth.IsDead;
        // Afterburners run at full thrust while a target is held or the beam charges or fires.
        // They flare only during Charging and Firing.
        UpdateAfterburners(hasLivingTarget || beamVisualResponseActive, beamVisualResponseActive);
    }

    private bool IsBeamCoreParticleSequenceActive()
    {
        // Set only while Firing, between BeginBeamFire and the next reset.
        return beamCoreParticleSystem && beamFireParticlesStarted;
    }

    private bool IsBeamVisualResponseActive()
    {
        switch (beamSequenceState)
        {
            case BeamSequenceState.Charging:
            case BeamSequenceState.Firing:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Includes Canceling, unlike the visual response, so missiles stay off until the wind-down
    /// finishes.
    /// </summary>
    private bool IsBeamSuppressingMissiles()
    {
        switch (beamSequenceState)
        {
            case BeamSequenceState.Charging:
            case BeamSequenceState.Canceling:
            case BeamSequenceState.Firing:
                return true;
            default:
                return false;
        }
    }

    protected override float GetSyncChargeCostPerWeaponShot(TestWeapon weapon)
    {
        return MissileSyncChargeCost;
    }

    /// <summary>
    /// Clears first so a replay always starts from an empty system.
    /// </summary>
    private static void PlayParticleSystem(ParticleSystem particleSystem)
    {
        if (!particleSystem)
        {
            return;
        }

        particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        particleSystem.Play(true);
    }

    /// <summary>
    /// clear=false lets emitted particles finish their lifetime. clear=true removes them at once.
    /// </summary>
    private static void StopParticleSystem(ParticleSystem particleSystem, bool clear)
    {
        if (!particleSystem)
        {
            return;
        }

        particleSystem.Stop(true, clear
            ? ParticleSystemStopBehavior.StopEmittingAndClear
            : ParticleSystemStopBehavior.StopEmitting);
    }
}
