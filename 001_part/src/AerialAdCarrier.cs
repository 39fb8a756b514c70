/*
 * Runs a carrier that rotates holographic ad profiles across its banner displays and walks back
 * and forth along a tube path, one band at a time. Ad cycling is driven by Update: it holds a
 * window of profiles on screen, fades all displays out, shifts the window by one, then fades them
 * back in. Movement runs only when TickPathMotion is called, and needs AssignOccupancy and then
 * InitialiseMotion first, which fix the grid, anchor cell and band window. Each band step reserves
 * the next cell in the shared PathCellGrid, slides along the path toward that cell's band-center
 * distance, and then moves its occupancy there. At either end of the window, or when a reservation
 * fails, the carrier pauses, turns to a side yaw, and reverses direction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A vehicle carrying holographic ad banners along a tube path.
/// Manages profile cycling and back-and-forth movement along the tube.
/// </summary>
[DisallowMultipleComponent]
[UnityEngine.Scripting.APIUpdating.MovedFrom(false, null, null, "AirshipAdCarrier")]
public sealed class AerialAdCarrier : MonoBehaviour
{
    /// <summary>
    /// Entries can be null; every lookup counts only entries that pass the truth test, so positions
    /// refer to the filtered list.
    /// </summary>
    [Header("Assigned Ads")]
    [SerializeField] private List<HologramAdProfile> assignedAdProfiles = new List<HologramAdProfile>(2);

    [Header("Cycling")]
    [SerializeField, Min(0f)] private float activeProfileDurationSeconds = 4.4f;
    [SerializeField, Min(0f)] private float fadeOutDurationSeconds = 0.3f;
    [SerializeField, Min(0f)] private float fadeInDurationSeconds = 0.3f;

    [Header("Movement")]
    [SerializeField, Min(0f)] private float movementSpeedMetersPerSecond = 25f;
    [SerializeField, Min(0f)] private float edgeDisplayPauseSeconds = 2f;
    [SerializeField, Min(0f)] private float turnRateDegreesPerSecond = 180f;

    [Header("References")]
    [SerializeField] private List<HologramAdBanner> adDisplays = new List<HologramAdBanner>(2);
    [SerializeField] private TestHealthComponent testHealthComponent;

    /// <summary>
    /// Cycle state: at most one of the two transition flags is set, and the elapsed counters
    /// restart at each phase change.
    /// </summary>
    private float activePhaseElapsedSeconds;
    private float transitionElapsedSeconds;
    private int currentProfileStartIndex;
    private bool isTransitioningOut;
    private bool isTransitioningIn;

    // ── Occupancy / Motion ──
    private PathCellGrid occupancyGrid;
    /// <summary>
    /// The anchor is the footprint's center cell; hasOccupancyAnchor is true only when the grid is
    /// non-null and the anchor was valid for its band count when assigned.
    /// </summary>
    private PathCellCoord occupancyAnchor;
    private CellFootprint occupancyFootprint = CellFootprint.SingleCell;
    private EntityId occupancyOwnerId;
    private bool hasOccupancyAnchor;

    private ArcadeSceneManager sceneManager;
    private TubePathBuilder pathBuilder;
    private float bandSize;

    // Motion state
    private int motionBandLimit;
    /// <summary>
    /// Inclusive band range the anchor may move within; a max of -1 keeps CanMove false until
    /// ConfigureMotionWindow sets a real range.
    /// </summary>
    private int motionMinBand;
    private int motionMaxBand = -1;
    private int motionDirection = 1;
    private float motionPathDistance;
    private float motionTargetDistance;
    private PathCellCoord motionReservationCoord;
    private PathCellCoord motionTargetCoord;
    private bool hasMotionReservation;
    private bool hasMotionTarget;
    /// <summary>
    /// Direction to take once the current edge pause ends, always the reverse of the direction that
    /// hit the edge.
    /// </summary>
    private int pausedExitMotionDirection;
    private const float PausedYawDegrees = 90f;
    private float edgeDisplayPauseRemainingSeconds;
    private bool isEdgeDisplayPaused;
    /// <summary>
    /// False until the first transform is applied, so the first placement snaps its rotation
    /// instead of turning toward it.
    /// </summary>
    private bool hasAppliedMotionTransform;
    private float motionStartDelayRemainingSeconds;

    public IReadOnlyList<HologramAdBanner> AdDisplays => adDisplays;
    public TestHealthComponent TestHealthComponent => testHealthComponent;
    public float ActiveProfileDurationSeconds => activeProfileDurationSeconds;
    public float MovementSpeedMetersPerSecond => movementSpeedMetersPerSecond;
    public float EdgeDisplayPauseSeconds => edgeDisplayPauseSeconds;
    public float TurnRateDegreesPerSecond => turnRateDegreesPerSecond;
    /// <summary>
    /// -1 when no valid anchor has been assigned.
    /// </summary>
    public int CurrentBandIndex => hasOccupancyAnchor ? occupancyAnchor.bandIndex : -1;
    public bool IsFrozen { get; private set; }

    private void Reset()
    {
        CacheReferences();
        ApplyAssignedAds();
    }

    private void Awake()
    {
        ApplyAssignedAds();
    }

    private void OnValidate()
    {
        CacheReferences();
        ClampSerializedValues();
        ApplyAssignedAds();
    }

    /// <summary>
    /// Only ad cycling runs here; path motion advances solely through TickPathMotion, and freezing
    /// stops both.
    /// </summary>
    private void Update()
    {
        if (!Application.isPlaying) return;
        if (IsFrozen) return;
        UpdateProfileCycling(Time.deltaTime);
    }

    /// <summary>
    /// Releases any pending step reservation before removing the held occupancy, so the grid keeps
    /// no cells owned by this carrier.
    /// </summary>
    private void OnDestroy()
    {
        ClearMotionReservation();
        if (occupancyGrid != null && hasOccupancyAnchor && occupancyAnchor.IsValid(occupancyGrid.BandCount))
            occupancyGrid.RemoveOccupancy(occupancyAnchor, occupancyFootprint, occupancyOwnerId);
        if (sceneManager)
            sceneManager.DeregisterActiveAerialCarrier(this);
    }

    // ══════════════════════════ Public API ══════════════════════════

    public void SetAds(IReadOnlyList<HologramAdProfile> adProfiles)
    {
        // Rebuilds the list with only the entries that pass the truth test, so a null argument
        // just clears all ads.
        EnsureAssignedProfileList();
        assignedAdProfiles.Clear();
        if (adProfiles != null)
        {
            foreach (HologramAdProfile adProfile in adProfiles)
                if (adProfile) assignedAdProfiles.Add(adProfile);
        }
        ApplyAssignedAds();
    }

    [ContextMenu("Apply Assigned Ads")]
    public void ApplyAssignedAds()
    {
        // Resets cycling even when no profile is valid, but displays keep whatever they showed
        // before in that case.
        if (adDisplays == null || adDisplays.Count == 0) return;
        ResetCycleState();

        int validProfileCount = CountValidAssignedProfiles();
        if (validProfileCount <= 0) return;

        int displayIndex = 0;
        foreach (HologramAdBanner adDisplay in adDisplays)
        {
            if (!adDisplay) continue;
            // Display n gets valid profile n modulo the count, matching ApplyProfileWindow(0);
            // with 2 displays and 1 profile both show it.
            HologramAdProfile adProfile = GetValidAssignedProfileAt(displayIndex % validProfileCount);
            if (adProfile) adDisplay.SetProfile(adProfile, applyValues: true);
            adDisplay.SetContentVisibility(1f);
            displayIndex++;
        }
    }

    // ── Occupancy ──

    public void AssignOccupancy(PathCellGrid grid, PathCellCoord anchorCoord, CellFootprint footprint)
    {
        // Stores the footprint in normalized form so later reserve, add and remove calls all use
        // the same shape.
        occupancyGrid = grid;
        occupancyAnchor = anchorCoord;
        occupancyFootprint = footprint.Normalized();
        occupancyOwnerId = GetEntityId();
        hasOccupancyAnchor = grid != null && anchorCoord.IsValid(grid.BandCount);
    }

    public void InitialiseMotion(TubePathBuilder builder, int bandLimit, ArcadeSceneManager manager)
    {
        // Must follow AssignOccupancy, since the motion window and the initial placement read the
        // stored grid and anchor. It also resets direction to forward, so InitialiseMotionOffset
        // has to come after it to take effect.
        pathBuilder = builder;
        sceneManager = manager;
        motionBandLimit = Mathf.Max(0, bandLimit);
        motionDirection = 1;
        hasMotionTarget = false;
        hasMotionReservation = false;
        isEdgeDisplayPaused = false;
        IsFrozen = false;
        bandSize = builder ? builder.BandSize : 0f;
        ConfigureMotionWindow();
        ApplyTransformFromCurrentCell();
    }

    public void SetFrozen(bool frozen) => IsFrozen = frozen;

    public void InitialiseCycleOffset(float profileTimeOffsetSeconds)
    {
        // Starts the active phase partway through: with a duration of 4.4 and an offset of 1.0,
        // the first fade-out begins 3.4 seconds later. Any later ApplyAssignedAds call resets it
        // to zero.
        activePhaseElapsedSeconds = Mathf.Clamp(profileTimeOffsetSeconds, 0f, activeProfileDurationSeconds);
    }

    public void InitialiseMotionOffset(float motionDelaySeconds, int initialDirection)
    {
        // Zero or positive directions both map to +1. The delay counts down only in TickPathMotion
        // and after any edge pause.
        motionStartDelayRemainingSeconds = Mathf.Max(0f, motionDelaySeconds);
        motionDirection = initialDirection < 0 ? -1 : 1;
    }

    public void TickPathMotion(float deltaTime)
    {
        // An active edge pause takes the whole tick, including the tick in which it ends, so
        // movement resumes on the next call.
        if (IsFrozen || deltaTime <= 0f) return;
        if (TickEdgeDisplayPause(deltaTime)) return;

        if (motionStartDelayRemainingSeconds > 0f)
        {
            motionStartDelayRemainingSeconds = Mathf.Max(0f, motionStartDelayRemainingSeconds - deltaTime);
            return;
        }

        if (!CanMove()) return;

        // The budget can cover several band steps per tick: at 25 m/s and 0.1 s there are 2.5 m,
        // so with 1 m left to the target the step completes and 1.5 m carry into the next step.
        float distanceBudget = movementSpeedMetersPerSecond * deltaTime;
        while (distanceBudget > 0f)
        {
            if (!hasMotionTarget && !TryBeginStep()) return;

            float previousDistance = motionPathDistance;
            motionPathDistance = Mathf.MoveTowards(motionPathDistance, motionTargetDistance, distanceBudget);

            float traveledDistance = Mathf.Abs(motionPathDistance - previousDistance);
            distanceBudget -= traveledDistance;
            // Gives the rotation only the share of the frame spent on this segment, so turning
            // speed stays tied to time rather than to step count.
            float targetDeltaTime = movementSpeedMetersPerSecond > 0f ? traveledDistance / movementSpeedMetersPerSecond : 0f;
            ApplyTransformAtDistance(motionPathDistance, deltaTime: targetDeltaTime);

            // A partial step keeps the target and its reservation for the next tick; a failed
            // commit ends the tick after reversing direction.
            if (!Mathf.Approximately(motionPathDistance, motionTargetDistance)) return;
            if (!CommitMotionTarget()) return;
        }
    }

    // ══════════════════════════ Internal ══════════════════════════

    private void CacheReferences()
    {
        // Drops destroyed entries and only searches children (inactive ones included) when nothing
        // is left, so an assigned list is never reordered.
        if (!testHealthComponent) testHealthComponent = GetComponent<TestHealthComponent>();
        EnsureDisplayList();
        adDisplays.RemoveAll(banner => !banner);
        if (adDisplays.Count > 0) return;

        HologramAdBanner[] foundBanners = GetComponentsInChildren<HologramAdBanner>(true);
        if (foundBanners == null || foundBanners.Length == 0) return;

        int frontBannerIndex = -1;
        int backBannerIndex = -1;

        for (int i = 0; i < foundBanners.Length; i++)
        {
            HologramAdBanner banner = foundBanners[i];
            if (!banner) continue;
            string bannerName = banner.name.ToLowerInvariant();
            // The else-if means a name containing both words counts only as the front banner, and
            // only the first match of each kind is used.
            if (frontBannerIndex < 0 && bannerName.Contains("front"))
                frontBannerIndex = i;
            else if (backBannerIndex < 0 && bannerName.Contains("back"))
                backBannerIndex = i;
        }

        if (frontBannerIndex >= 0) adDisplays.Add(foundBanners[frontBannerIndex]);
        if (backBannerIndex >= 0 && backBannerIndex != frontBannerIndex) adDisplays.Add(foundBanners[backBannerIndex]);

        // Remaining banners follow in the order GetComponentsInChildren returned them, after front
        // and back.
        for (int i = 0; i < foundBanners.Length; i++)
        {
            if (i == frontBannerIndex || i == backBannerIndex) continue;
            HologramAdBanner banner = foundBanners[i];
            if (banner) adDisplays.Add(banner);
        }
    }

    private int CountValidAssignedProfiles() => assignedAdProfiles?.Count(adProfile => adProfile) ?? 0;

    private void UpdateProfileCycling(float deltaTime)
    {
        int displayCount = CountValidDisplays();
        int profileCount = CountValidAssignedProfiles();
        // Cycling needs more valid profiles than displays; with 2 displays and 2 profiles every
        // profile is already shown, so nothing fades.
        if (displayCount <= 0 || profileCount <= displayCount) return;

        if (isTransitioningOut) UpdateFadeOut(deltaTime);
        else if (isTransitioningIn) UpdateFadeIn(deltaTime);
        else
        {
            activePhaseElapsedSeconds += deltaTime;
            if (activePhaseElapsedSeconds < activeProfileDurationSeconds) return;
            activePhaseElapsedSeconds = 0f;
            // A zero fade-out swaps at once; a zero fade-in then also shows the new window in the
            // same frame.
            if (fadeOutDurationSeconds <= 0f)
            {
                SetAllDisplayVisibility(0f);
                AdvanceProfileWindow();
                if (fadeInDurationSeconds <= 0f) SetAllDisplayVisibility(1f);
                else { isTransitioningIn = true; transitionElapsedSeconds = 0f; }
            }
            else { isTransitioningOut = true; transitionElapsedSeconds = 0f; }
        }
    }

    private void UpdateFadeOut(float deltaTime)
    {
        transitionElapsedSeconds += deltaTime;
        // Visibility falls linearly: with a 0.3 s fade, 0.15 s elapsed gives alpha 0.5 and
        // visibility 0.5.
        float alpha = fadeOutDurationSeconds > 0f ? Mathf.Clamp01(transitionElapsedSeconds / fadeOutDurationSeconds) : 1f;
        SetAllDisplayVisibility(1f - alpha);
        if (alpha < 1f) return;
        SetAllDisplayVisibility(0f);
        AdvanceProfileWindow();
        isTransitioningOut = false;
        transitionElapsedSeconds = 0f;
        if (fadeInDurationSeconds <= 0f) SetAllDisplayVisibility(1f);
        else isTransitioningIn = true;
    }

    private void UpdateFadeIn(float deltaTime)
    {
        transitionElapsedSeconds += deltaTime;
        float alpha = fadeInDurationSeconds > 0f ? Mathf.Clamp01(transitionElapsedSeconds / fadeInDurationSeconds) : 1f;
        SetAllDisplayVisibility(alpha);
        if (alpha < 1f) return;
        SetAllDisplayVisibility(1f);
        isTransitioningIn = false;
        transitionElapsedSeconds = 0f;
    }

    private void AdvanceProfileWindow()
    {
        int profileCount = CountValidAssignedProfiles();
        if (profileCount <= 0) return;
        // Shifts the window by one profile, wrapping: with 3 profiles the start index goes 0, 1,
        // 2, 0.
        currentProfileStartIndex = (currentProfileStartIndex + 1) % profileCount;
        ApplyProfileWindow(currentProfileStartIndex);
    }

    private void ApplyProfileWindow(int startProfileIndex)
    {
        int profileCount = CountValidAssignedProfiles();
        if (profileCount <= 0 || adDisplays == null) return;
        int displayIndex = 0;
        foreach (HologramAdBanner adDisplay in adDisplays)
        {
            if (!adDisplay) continue;
            // Displays take consecutive profiles from the start index: start 2 with 3 profiles and
            // 2 displays gives profiles 2 and 0.
            HologramAdProfile adProfile = GetValidAssignedProfileAt((startProfileIndex + displayIndex) % profileCount);
            if (adProfile) adDisplay.SetProfile(adProfile, applyValues: true);
            displayIndex++;
        }
    }

    private void SetAllDisplayVisibility(float visibility)
    {
        if (adDisplays == null) return;
        float clamped = Mathf.Clamp01(visibility);
        foreach (HologramAdBanner adDisplay in adDisplays)
            if (adDisplay) adDisplay.SetContentVisibility(clamped);
    }

    /// <summary>
    /// Walks the filtered list each call, so the cost is linear in the number of assigned profiles.
    /// </summary>
    private HologramAdProfile GetValidAssignedProfileAt(int validProfileIndex)
    {
        if (assignedAdProfiles == null || validProfileIndex < 0) return null;
        int valid = 0;
        foreach (HologramAdProfile adProfile in assignedAdProfiles.Where(p => p))
        {
            if (valid == validProfileIndex) return adProfile;
            valid++;
        }
        return null;
    }

    private int CountValidDisplays() => adDisplays?.Count(d => d) ?? 0;

    private void ResetCycleState()
    {
        activePhaseElapsedSeconds = 0f;
        transitionElapsedSeconds = 0f;
        currentProfileStartIndex = 0;
        isTransitioningOut = false;
        isTransitioningIn = false;
    }

    private void ClampSerializedValues()
    {
        activeProfileDurationSeconds = Mathf.Max(0f, activeProfileDurationSeconds);
        fadeOutDurationSeconds = Mathf.Max(0f, fadeOutDurationSeconds);
        fadeInDurationSeconds = Mathf.Max(0f, fadeInDurationSeconds);
        movementSpeedMetersPerSecond = Mathf.Max(0f, movementSpeedMetersPerSecond);
        edgeDisplayPauseSeconds = Mathf.Max(0f, edgeDisplayPauseSeconds);
        turnRateDegreesPerSecond = Mathf.Max(0f, turnRateDegreesPerSecond);
    }

    private void ConfigureMotionWindow()
    {
        motionMinBand = 0;
        motionMaxBand = -1;
        // Without a valid anchor the window stays empty (0 to -1), which keeps CanMove false.
        if (!(occupancyGrid != null && hasOccupancyAnchor) || !occupancyAnchor.IsValid(occupancyGrid.BandCount)) return;
        int occupancyHalfSize = occupancyFootprint.HalfSize;
        int minimumBand = occupancyHalfSize;
        // Bands are clamped so the footprint never leaves the grid: 20 bands, half size 1, anchor
        // 3 and limit 5 give a window of 1 to 8.
        int maximumBand = occupancyGrid.BandCount - 1 - occupancyHalfSize;
        motionMinBand = Mathf.Clamp(occupancyAnchor.bandIndex - motionBandLimit, minimumBand, maximumBand);
        motionMaxBand = Mathf.Clamp(occupancyAnchor.bandIndex + motionBandLimit, minimumBand, maximumBand);
    }

    private bool CanMove()
    {
        // A window of one band, zero speed, a zero limit or a zero band size all mean the carrier
        // stays put.
        if (motionBandLimit <= 0 || movementSpeedMetersPerSecond <= 0f || bandSize <= 0f) return false;
        if (!(occupancyGrid != null && hasOccupancyAnchor) || !occupancyAnchor.IsValid(occupancyGrid.BandCount)) return false;
        return pathBuilder && motionMaxBand > motionMinBand;
    }

    private bool TryBeginStep()
    {
        // Steps keep the current lane and move one band in the current direction.
        int candidateBand = occupancyAnchor.bandIndex + motionDirection;
        if (candidateBand < motionMinBand || candidateBand > motionMaxBand)
        {
            BeginEdgeDisplayPause(-motionDirection);
            return false;
        }

        PathCellCoord targetCoord = new PathCellCoord(candidateBand, occupancyAnchor.laneIndex);
        if (!targetCoord.IsValid(occupancyGrid.BandCount)) return false;

        ClearMotionReservation();

        // A blocked next cell is handled like an edge: pause, then reverse, rather than waiting
        // for the cell to clear.
        if (!occupancyGrid.TryReserveArea(targetCoord, occupancyFootprint, occupancyOwnerId, true))
        {
            BeginEdgeDisplayPause(-motionDirection);
            return false;
        }

        hasMotionReservation = true;
        motionReservationCoord = targetCoord;
        motionTargetCoord = targetCoord;
        motionTargetDistance = occupancyGrid.GetCell(targetCoord).bandCenterDistance;
        hasMotionTarget = true;
        return true;
    }

    private bool TickEdgeDisplayPause(float deltaTime)
    {
        if (!isEdgeDisplayPaused) return false;
        // The turn toward the paused yaw uses the real frame time, at the configured turn rate.
        bool reachedPausedYaw = ApplyTransformAtDistance(motionPathDistance, PausedYawDegrees, deltaTime);
        edgeDisplayPauseRemainingSeconds -= deltaTime;
        // The pause ends only when the timer has run out and the side yaw has been reached, so a
        // slow turn rate can extend it.
        if (edgeDisplayPauseRemainingSeconds > 0f || !reachedPausedYaw) return true;
        isEdgeDisplayPaused = false;
        motionDirection = pausedExitMotionDirection;
        return true;
    }

    private void BeginEdgeDisplayPause(int nextDirection)
    {
        pausedExitMotionDirection = nextDirection;
        // With no pause time the carrier reverses at once and never turns to the side yaw.
        if (edgeDisplayPauseSeconds <= 0f) { motionDirection = pausedExitMotionDirection; return; }
        isEdgeDisplayPaused = true;
        edgeDisplayPauseRemainingSeconds = edgeDisplayPauseSeconds;
    }

    private bool CommitMotionTarget()
    {
        PathCellCoord previousAnchorCoord = occupancyAnchor;
        // The old footprint is released before adding the new one, since the two footprints
        // overlap whenever the half size is at least one.
        occupancyGrid.RemoveOccupancy(occupancyAnchor, occupancyFootprint, occupancyOwnerId);

        if (!occupancyGrid.TryAddOccupancy(motionTargetCoord, occupancyFootprint, occupancyOwnerId))
        {
            // On failure the carrier goes back to its old cell: it restores that occupancy, snaps
            // to the old band center, drops the reservation, and reverses.
            occupancyGrid.TryAddOccupancy(previousAnchorCoord, occupancyFootprint, occupancyOwnerId);
            ClearMotionReservation();
            occupancyAnchor = previousAnchorCoord;
            motionPathDistance = occupancyGrid.GetCell(previousAnchorCoord).bandCenterDistance;
            ApplyTransformFromCurrentCell();
            motionDirection *= -1;
            return false;
        }

        // After a successful add, the reservation flag is cleared here without calling
        // ClearReservation.
        hasMotionReservation = false;
        hasMotionTarget = false;
        occupancyAnchor = motionTargetCoord;
        motionPathDistance = motionTargetDistance;
        ApplyTransformFromCurrentCell();
        return true;
    }

    private void ClearMotionReservation()
    {
        // Also clears any pending target and edge pause, so TryBeginStep calling it before each
        // new reservation cancels no pause in practice, since steps only start outside a pause.
        if (!hasMotionReservation) return;
        if (occupancyGrid != null && motionReservationCoord.IsValid(occupancyGrid.BandCount))
            occupancyGrid.ClearReservation(motionReservationCoord, occupancyFootprint, occupancyOwnerId);
        hasMotionReservation = false;
        hasMotionTarget = false;
        isEdgeDisplayPaused = false;
    }

    private void ApplyTransformFromCurrentCell()
    {
        if (!(occupancyGrid != null && hasOccupancyAnchor) || !occupancyAnchor.IsValid(occupancyGrid.BandCount)) return;
        if (!pathBuilder) return;

        PathCellInfo currentCell = occupancyGrid.GetCell(occupancyAnchor);
        motionPathDistance = currentCell.bandCenterDistance;
        // Snaps rotation only on the very first placement; later calls turn with zero time and
        // leave the rotation unchanged.
        ApplyTransformAtDistance(motionPathDistance, snapRotation: !hasAppliedMotionTransform);
    }

    private bool ApplyTransformAtDistance(float pathDistance, float yawDegrees = 0f, float deltaTime = 0f, bool snapRotation = false)
    {
        if (!pathBuilder || !(occupancyGrid != null && hasOccupancyAnchor) || !occupancyAnchor.IsValid(occupancyGrid.BandCount))
            return false;

        PathCellInfo currentCell = occupancyGrid.GetCell(occupancyAnchor);
        pathBuilder.GetTubeCenterAtDistance(pathDistance, out Vector3 tubeCenter, out Quaternion tubeRotation);
        // The lane offset comes from the anchor cell and is applied in the tube's local frame,
        // with z zero so it never shifts along the path.
        Vector3 laneSpaceOffset = new Vector3(currentCell.laneLocalOffset.x, currentCell.laneLocalOffset.y, 0f);
        Vector3 targetPosition = tubeCenter + tubeRotation * laneSpaceOffset;
        // Yaw turns about the tube's local up axis; motion uses 0 and edge pauses use
        // PausedYawDegrees.
        Quaternion targetRotation = tubeRotation * Quaternion.AngleAxis(yawDegrees, Vector3.up);

        transform.position = targetPosition;
        return ApplyRotation(targetRotation, deltaTime, snapRotation);
    }

    private bool ApplyRotation(Quaternion targetRotation, float deltaTime, bool snapRotation)
    {
        // The first placement and a zero turn rate snap straight to the target rotation; a zero
        // deltaTime leaves the rotation as it is.
        if (snapRotation || !hasAppliedMotionTransform || turnRateDegreesPerSecond <= 0f)
        {
            transform.rotation = targetRotation;
            hasAppliedMotionTransform = true;
            return true;
        }

        // A zero time step only reports whether the rotation is already within 0.01 degrees of the
        // target.
        if (deltaTime <= 0f) return Quaternion.Angle(transform.rotation, targetRotation) <= 0.01f;

        // Turns by at most rate times time: 180 degrees per second over 0.25 s reaches the
        // 90-degree pause yaw.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnRateDegreesPerSecond * deltaTime);
        hasAppliedMotionTransform = true;
        return Quaternion.Angle(transform.rotation, targetRotation) <= 0.01f;
    }

    private void EnsureAssignedProfileList()
    {
        if (assignedAdProfiles == null) assignedAdProfiles = new List<HologramAdProfile>(2);
    }

    private void EnsureDisplayList()
    {
        if (adDisplays == null) adDisplays = new List<HologramAdBanner>(2);
    }
}
