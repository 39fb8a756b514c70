/*
 * Draws a top-down radar on a UI panel from a list of contacts that the caller supplies on each
 * UpdateRadar call. Contacts beyond range are dropped. Each remaining position relative to the
 * player is mapped into radar space, then handled by a per-type method that takes a pooled UI blip
 * and colours it by team, distance and altitude. Five pools, each with an active counter, are
 * reused on every call: the counters are zeroed first, GetOrCreateBlip hands out entries in order
 * and grows a pool when it runs out, and DeactivateUnusedBlips hides every entry past its counter.
 * Until Initialize runs, radarRangeSqr stays zero, so only contacts at zero distance pass the
 * range check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestRadarSystem : MonoBehaviour
{
    [Header("Radar Settings")]
    [SerializeField] private RectTransform radarPanel;
    [SerializeField] private Transform player;
    [SerializeField] private Camera playerCamera;
    /// <summary>
    /// World units covered by the radar radius, which maps onto radarSize UI units. Initialize
    /// caches its square for the per-contact range test.
    /// </summary>
    [SerializeField] private float radarRange = 500f;
    [SerializeField] private float radarSize = 100f;
    /// <summary>
    /// The fade bounds are squared before use. Plane blips are fully opaque at or inside
    /// minFadeDistance and fully transparent at or beyond maxFadeDistance.
    /// </summary>
    [SerializeField] private float minFadeDistance = 100f;
    [SerializeField] private float maxFadeDistance = 500f;
    [SerializeField] private float edgeBuffer = 5f;

    [Header("Altitude Settings")]
    [SerializeField] private float maxAltitudeDifference = 800f;
    [SerializeField] private float altitudeScaleRange = 800f;
    [SerializeField, Range(0.1f, 1f)] private float minAltitudeScale = 0.75f;
    [SerializeField, Range(0f, 1f)] private float lowAltitudeTintStrength = 0.35f;
    [SerializeField, Range(0f, 1f)] private float highAltitudeTintStrength = 0.35f;
    /// <summary>
    /// Compared with the contact's absolute world y, not its height relative to the player.
    /// </summary>
    [SerializeField] private float cullBelowAltitude = 100f;

    [Header("Blip Settings")]
    [SerializeField] private GameObject planeBlipPrefab;
    [SerializeField] private GameObject arrowPrefab;
    [SerializeField] private GameObject lifelineBlipPrefab;
    [SerializeField] private GameObject shieldBlipPrefab;
    [SerializeField] private GameObject missileBlipPrefab;
    [SerializeField] private Transform blipContainer;
    [SerializeField] private RectTransform playerBlip;

    [Header("Direction Markers")]
    [SerializeField] private RectTransform directionMarkerContainer;

    /// <summary>
    /// In each pool, the entries before the matching active counter are the ones in use for the
    /// current update.
    /// </summary>
    private readonly List<GameObject> planeBlips = new();
    private readonly List<GameObject> planeArrows = new();
    private readonly List<GameObject> lifelineBlips = new();
    private readonly List<GameObject> shieldBlips = new();
    private readonly List<GameObject> missileBlips = new();
    /// <summary>
    /// Caches GetComponent&lt;Image&gt; per blip, including misses, so each blip is looked up only
    /// once.
    /// </summary>
    private readonly Dictionary<GameObject, Image> blipImages = new();

    private int activePlaneBlips;
    private int activePlaneArrows;
    private int activeLifelineBlips;
    private int activeShieldBlips;
    private int activeMissileBlips;

    private float radarRangeSqr;
    private TestController localController;

    /// <summary>
    /// Each call appends the preallocated entries to the pools again and creates another local
    /// player blip.
    /// </summary>
    public void Initialize(TestController localPlayer)
    {
        radarRangeSqr = radarRange * radarRange;
        localController = localPlayer;
        // A null localPlayer leaves player null, and UpdateRadar then hides every pooled blip.
        player = localPlayer ? localPlayer.transform : null;

        InitializeBlips(planeBlips, planeBlipPrefab, 20);
        InitializeBlips(planeArrows, arrowPrefab, 20);
        InitializeBlips(lifelineBlips, lifelineBlipPrefab, 12);
        InitializeBlips(shieldBlips, shieldBlipPrefab, 12);
        InitializeBlips(missileBlips, missileBlipPrefab, 16);

        InitializeLocalPlayerBlip();
    }

    public void UpdateRadar(IReadOnlyList<RadarContactInfo> contacts)
    {
        // The counters must start at zero so the handlers refill each pool from index 0.
        ResetActiveCounts();

        if (!player)
        {
            DeactivateAllPools();
            return;
        }

        var playerPos = player.position;

        foreach (var contact in contacts)
        {
            // The range test uses the distance carried by the contact, squared to avoid a square
            // root, not one recomputed from playerPos.
            var distSqr = contact.SqrDistanceToPlayer;
            if (distSqr > radarRangeSqr)
                continue;

            var relativePos = contact.Position - playerPos;
            // The off-screen flag is computed for every contact, but only planes act on it;
            // lifelines and missiles are simply drawn at the clamped edge position.
            var radarPos = GetBlipPosition(relativePos, out var isOffScreen);

            switch (contact.Type)
            {
                case RadarContactType.Controller:
                    HandleControllerContact(contact, relativePos, radarPos, isOffScreen, distSqr);
                    break;

                case RadarContactType.Lifeline:
                    HandleLifelineContact(contact, relativePos, radarPos);
                    break;

                case RadarContactType.Missile:
                    HandleMissileContact(contact, relativePos, radarPos);
                    break;
            }
        }

        // Hiding has to wait until every contact is handled, because only then are the counters
        // final.
        DeactivateUnusedBlips();
        UpdateDirectionMarkers();
    }

    private void HandleControllerContact(
        RadarContactInfo contact,
        Vector3 relativePos,
        Vector2 radarPos,
        bool isOffScreen,
        float distSqr
    )
    {
        if (contact.Source is not TestController controller)
            return;

        if (controller == localController
            || !controller.HealthComponent
            || controller.HealthComponent.IsDead
            || contact.Position.y < cullBelowAltitude)
            return;

        // The bounds are passed in reverse, so nearer means more opaque. With min 100 and max 500,
        // a distSqr of 90000 (300 units) gives (90000-250000)/(10000-250000) ≈ 0.67, and the
        // result is clamped to 0..1.
        var alpha = Mathf.InverseLerp(
            maxFadeDistance * maxFadeDistance,
            minFadeDistance * minFadeDistance,
            distSqr
        );

        // Off-screen planes become edge arrows with full alpha and altitude tint but no altitude
        // scaling.
        if (isOffScreen)
        {
            SetupArrowBlip(radarPos, contact.Team, NormalizeAltitude(relativePos.y));
        }
        else
        {
            // The heading is negated because a positive world yaw turns clockwise seen from above,
            // while a positive UI Z rotation turns counter-clockwise.
            SetupBlip(
                planeBlips,
                planeBlipPrefab,
                ref activePlaneBlips,
                radarPos,
                contact.Team,
                null,
                alpha,
                -contact.Rotation.eulerAngles.y,
                relativePos.y,
                true
            );
        }
    }

    private void HandleLifelineContact(RadarContactInfo contact, Vector3 relativePos, Vector2 radarPos)
    {
        if (contact.Source is not TestLifeline lifeline)
            return;

        // A dead or healthless lifeline shows neither its blip nor its shield.
        if (!lifeline.HealthComponent || lifeline.HealthComponent.IsDead)
            return;

        SetupBlip(
            lifelineBlips,
            lifelineBlipPrefab,
            ref activeLifelineBlips,
            radarPos,
            contact.Team,
            null,
            1f,
            0f,
            relativePos.y,
            true
        );

        // The shield is a second, 0.4-alpha blip at the same spot, drawn from its own pool and
        // counter.
        if (!lifeline.ShieldIsActive)
            return;

        SetupBlip(
            shieldBlips,
            shieldBlipPrefab,
            ref activeShieldBlips,
            radarPos,
            contact.Team,
            null,
            0.4f,
            0f,
            relativePos.y,
            true
        );
    }

    private void HandleMissileContact(RadarContactInfo contact, Vector3 relativePos, Vector2 radarPos)
    {
        if (contact.Source is not TestMissile missile)
            return;

        // Missiles are also skipped while inactive in the hierarchy.
        if (!missile.HealthComponent
            || missile.HealthComponent.IsDead
            || !missile.gameObject.activeInHierarchy)
            return;

        SetupBlip(
            missileBlips,
            missileBlipPrefab,
            ref activeMissileBlips,
            radarPos,
            contact.Team,
            null,
            1f,
            -contact.Rotation.eulerAngles.y,
            relativePos.y,
            true
        );
    }

    private void UpdateDirectionMarkers()
    {
        if (!player)
            return;

        // Rotating both containers by the player's yaw turns the map heading-up. A forward vector
        // (sinθ, cosθ) rotated counter-clockwise by θ becomes (0, 1).
        var cameraY = player.eulerAngles.y;

        if (directionMarkerContainer)
            directionMarkerContainer.localRotation = Quaternion.Euler(0, 0, cameraY);

        if (blipContainer)
            blipContainer.localRotation = Quaternion.Euler(0, 0, cameraY);
    }

    private void SetupBlip(
        List<GameObject> pool,
        GameObject prefab,
        ref int activeCount,
        Vector2 radarPos,
        Team team,
        Sprite icon = null,
        float alpha = 1f,
        float rotationZ = 0f,
        float altitudeOffset = 0f,
        bool applyAltitudeEffects = false
    )
    {
        // Null only when the pool is exhausted and the prefab is missing; that contact is then
        // skipped.
        var blipObj = GetOrCreateBlip(pool, prefab, ref activeCount);
        if (!blipObj)
            return;

        var blipRect = blipObj.GetComponent<RectTransform>();
        blipRect.anchoredPosition = radarPos;
        blipRect.localRotation = Quaternion.Euler(0, 0, rotationZ);

        // 0.5 is the neutral value, which leaves the team colour untinted in ApplyAltitudeTint.
        var normalizedAltitude = 0.5f;
        if (applyAltitudeEffects)
        {
            normalizedAltitude = NormalizeAltitude(altitudeOffset);
            // With minAltitudeScale 0.75 and a range of 800, a contact 400 units above or below is
            // scaled to 0.875.
            blipRect.localScale = Vector3.one * GetAltitudeScale(altitudeOffset);
        }
        else
        {
            blipRect.localScale = Vector3.one;
        }

        if (!blipImages.TryGetValue(blipObj, out var image))
        {
            image = blipObj.GetComponent<Image>();
            blipImages[blipObj] = image;
        }

        // A blip without an Image is still placed and shown, just not coloured.
        if (!image)
        {
            if (!blipObj.activeSelf)
                blipObj.SetActive(true);
            return;
        }

        // Every call here passes a null icon, so the prefab's sprite is kept.
        if (icon && image.sprite != icon)
            image.sprite = icon;

        ApplyTeamColor(image, team, alpha, normalizedAltitude);

        if (!blipObj.activeSelf)
            blipObj.SetActive(true);
    }

    private void SetupArrowBlip(Vector2 radarPos, Team team, float altitudeNormalized)
    {
        var arrowObj = GetOrCreateBlip(planeArrows, arrowPrefab, ref activePlaneArrows);
        if (!arrowObj)
            return;

        var arrowRect = arrowObj.GetComponent<RectTransform>();
        arrowRect.anchoredPosition = radarPos;

        // Atan2 measures from the +x axis. Subtracting 90 measures from +y instead, so a sprite
        // drawn pointing up ends up pointing away from the radar centre.
        var angle = Mathf.Atan2(radarPos.y, radarPos.x) * Mathf.Rad2Deg;
        arrowRect.localRotation = Quaternion.Euler(0, 0, angle - 90);

        if (!blipImages.TryGetValue(arrowObj, out var image))
        {
            image = arrowObj.GetComponent<Image>();
            blipImages[arrowObj] = image;
        }

        if (!image)
        {
            if (!arrowObj.activeSelf)
                arrowObj.SetActive(true);
            return;
        }

        ApplyTeamColor(image, team, 1f, altitudeNormalized);

        if (!arrowObj.activeSelf)
            arrowObj.SetActive(true);
    }

    private void InitializeBlips(List<GameObject> blipList, GameObject prefab, int count)
    {
        // With no prefab the pool stays empty and GetOrCreateBlip returns null for that type.
        if (!prefab)
            return;

        for (var i = 0; i < count; i++)
            blipList.Add(CreateBlip(prefab));
    }

    private void InitializeLocalPlayerBlip()
    {
        if (!planeBlipPrefab || !radarPanel)
            return;

        // Parented to the panel rather than blipContainer, so it stays centred and unrotated. It
        // belongs to no pool and is never hidden.
        var localBlip = Instantiate(planeBlipPrefab, radarPanel.transform);
        playerBlip = localBlip.GetComponent<RectTransform>();
        playerBlip.gameObject.SetActive(true);
        playerBlip.anchoredPosition = Vector2.zero;
        playerBlip.localRotation = Quaternion.identity;

        if (!playerBlip.TryGetComponent(out Image image))
            return;

        // Red is the fallback colour when there is no local controller.
        var team = localController ? localController.Team : Team.Red;
        ApplyTeamColor(image, team, 1f, 0.5f);
    }

    private Vector2 GetBlipPosition(Vector3 relativePos, out bool isOffScreen)
    {
        // With range 500 and size 100, a relative (250, y, 0) maps to (50, 0). (480, y, 0) maps to
        // 96, which exceeds the 90 limit, so it is flagged off-screen and pulled in to (85, 0).
        // Contacts between 450 and 500 units therefore count as off-screen.
        var radarPos = new Vector2(relativePos.x, relativePos.z) / radarRange * radarSize;

        var limit = radarSize * 0.9f;
        isOffScreen = radarPos.magnitude > limit;

        if (isOffScreen)
            radarPos = radarPos.normalized * (limit - edgeBuffer);

        return radarPos;
    }

    private GameObject GetOrCreateBlip(List<GameObject> pool, GameObject prefab, ref int activeCount)
    {
        // Reuses the next pooled entry when one is free, otherwise grows the pool. Pools never
        // shrink.
        if (activeCount < pool.Count)
            return pool[activeCount++];

        var newBlip = CreateBlip(prefab);
        if (!newBlip)
            return null;

        pool.Add(newBlip);
        activeCount++;
        return newBlip;
    }

    private GameObject CreateBlip(GameObject prefab)
    {
        if (!prefab)
            return null;

        // New blips start inactive; SetupBlip or SetupArrowBlip activates them once they are
        // styled.
        var blip = Instantiate(prefab, blipContainer);
        blip.SetActive(false);
        return blip;
    }

    private void DeactivateBlipPool(List<GameObject> pool, int activeCount)
    {
        for (var i = activeCount; i < pool.Count; i++)
        {
            var blip = pool[i];
            // Destroyed entries fail Unity's null check and are skipped.
            if (blip && blip.activeSelf)
                blip.SetActive(false);
        }
    }

    private void ApplyTeamColor(Image image, Team team, float alpha = 1f, float altitudeNormalized = 0.5f)
    {
        var color = TeamUtility.GetTeamColor(team);
        // Tinting comes first, then the alpha overrides whatever alpha the tint produced.
        color = ApplyAltitudeTint(color, altitudeNormalized);
        color.a = alpha;
        image.color = color;
    }

    private float NormalizeAltitude(float altitude)
    {
        // A non-positive span disables tinting by returning the neutral value.
        if (maxAltitudeDifference <= 0f)
            return 0.5f;

        var clamped = Mathf.Clamp(altitude, -maxAltitudeDifference, maxAltitudeDifference);
        // With a span of 800, a contact 400 above maps to 0.75 and one 800 or more below maps to
        // 0.
        return Mathf.InverseLerp(-maxAltitudeDifference, maxAltitudeDifference, clamped);
    }

    private float GetAltitudeScale(float altitude)
    {
        if (altitudeScaleRange <= 0f)
            return 1f;

        var clamped = Mathf.Clamp(Mathf.Abs(altitude), 0f, altitudeScaleRange);
        return Mathf.Lerp(1f, minAltitudeScale, clamped / altitudeScaleRange);
    }

    private Color ApplyAltitudeTint(Color baseColor, float normalizedAltitude)
    {
        // Maps 0..1 to -1..1. Contacts below the player are lightened toward white and contacts
        // above are darkened toward black; for example, 0.75 gives 0.5 × 0.35 = 0.175 toward
        // black.
        var centered = (normalizedAltitude - 0.5f) * 2f;
        return centered < 0f
            ? Color.Lerp(baseColor, Color.white, -centered * lowAltitudeTintStrength)
            : Color.Lerp(baseColor, Color.black, centered * highAltitudeTintStrength);
    }

    private void ResetActiveCounts()
    {
        activePlaneBlips = 0;
        activePlaneArrows = 0;
        activeLifelineBlips = 0;
        activeShieldBlips = 0;
        activeMissileBlips = 0;
    }

    private void DeactivateAllPools()
    {
        // Passing 0 hides every entry, including those used in the previous update.
        DeactivateBlipPool(planeBlips, 0);
        DeactivateBlipPool(planeArrows, 0);
        DeactivateBlipPool(lifelineBlips, 0);
        DeactivateBlipPool(shieldBlips, 0);
        DeactivateBlipPool(missileBlips, 0);
    }

    private void DeactivateUnusedBlips()
    {
        DeactivateBlipPool(planeBlips, activePlaneBlips);
        DeactivateBlipPool(planeArrows, activePlaneArrows);
        DeactivateBlipPool(lifelineBlips, activeLifelineBlips);
        DeactivateBlipPool(shieldBlips, activeShieldBlips);
        DeactivateBlipPool(missileBlips, activeMissileBlips);
    }
}
