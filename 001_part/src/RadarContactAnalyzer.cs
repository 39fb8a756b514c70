using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the radar picture for the local player from a scene manager's live entities.
/// Every scan refills <c>contacts</c> with all live planes, lifelines, missiles and arcade enemies
/// (the radar filters by its own range), refills <c>targets</c> with the health components that get
/// HUD markers (alive, inside the detection radius, not hidden behind an obstruction from the
/// camera), and reports the most imminent hostile missile. A player whose radar is jammed
/// (TestRadarJam) gets no contacts and no missile warning; hostile planes in stealth (TestStealth)
/// are left out entirely.
/// </summary>
public static class RadarContactAnalyzer
{
    /// <summary>
    /// A missile that is not homing on the player counts as a threat when its straight-line
    /// closest approach passes within its explosion plus proximity radius times this factor.
    /// </summary>
    private const float NearMissFactor = 1.5f;
    private const float MinClosingSpeed = 0.01f;

    public static RadarScanResult ScanDemoFlight(
        DemoFlightSceneManager sceneManager,
        TestPlayerController localPlayer,
        Vector3 playerPosition,
        Vector3 playerVelocity,
        float detectionRadiusSqr,
        Camera playerCamera,
        LayerMask obstructionMask,
        List<RadarContactInfo> contacts,
        HashSet<TestHealthComponent> targets)
    {
        contacts?.Clear();
        targets?.Clear();
        var scan = new ScanState(localPlayer, playerPosition, playerVelocity, detectionRadiusSqr, playerCamera, obstructionMask, contacts, targets);
        if (!sceneManager)
            return scan.Result;

        foreach (TestController controller in sceneManager.activeControllers)
            scan.AddController(controller);

        foreach (TestLifeline lifeline in sceneManager.activeLifelines)
            scan.AddLifeline(lifeline);

        foreach (TestMissile missile in sceneManager.activeMissiles)
            scan.AddMissile(missile);

        return scan.Result;
    }

    public static RadarScanResult ScanArcade(
        ArcadeSceneManager sceneManager,
        TestPlayerController localPlayer,
        Vector3 playerPosition,
        Vector3 playerVelocity,
        float detectionRadiusSqr,
        Camera playerCamera,
        LayerMask obstructionMask,
        List<RadarContactInfo> contacts,
        HashSet<TestHealthComponent> targets)
    {
        contacts?.Clear();
        targets?.Clear();
        var scan = new ScanState(localPlayer, playerPosition, playerVelocity, detectionRadiusSqr, playerCamera, obstructionMask, contacts, targets);
        if (!sceneManager)
            return scan.Result;

        foreach (ArcadeEnemyController enemy in sceneManager.ActiveEnemies)
            scan.AddArcadeEnemy(enemy);

        foreach (TestLifeline lifeline in sceneManager.ActiveLifelines)
            scan.AddLifeline(lifeline);

        // Boss parts and registered emplacements are marker targets only; they have no radar blip.
        foreach (BossMarkerTargetInfo marker in sceneManager.ActiveBossMarkerTargets)
        {
            if (marker.IsValid)
                scan.AddTarget(marker.Health, marker.Health.transform);
        }

        // The arcade pools keep their launched missiles to themselves, so live missiles are found
        // in the scene (inactive pooled ones are not returned).
        foreach (TestMissile missile in Object.FindObjectsByType<TestMissile>(FindObjectsSortMode.None))
            scan.AddMissile(missile);

        return scan.Result;
    }

    private sealed class ScanState
    {
        private readonly TestPlayerController localPlayer;
        private readonly Transform playerRoot;
        private readonly Vector3 playerPosition;
        private readonly Vector3 playerVelocity;
        private readonly float detectionRadiusSqr;
        private readonly Camera playerCamera;
        private readonly int obstructionMask;
        private readonly List<RadarContactInfo> contacts;
        private readonly HashSet<TestHealthComponent> targets;

        private readonly bool radarJammed;
        private float bestImpactTime = float.PositiveInfinity;
        private float distanceAtBestImpact;

        public ScanState(TestPlayerController localPlayer, Vector3 playerPosition, Vector3 playerVelocity, float detectionRadiusSqr,
            Camera playerCamera, LayerMask obstructionMask, List<RadarContactInfo> contacts, HashSet<TestHealthComponent> targets)
        {
            this.localPlayer = localPlayer;
            playerRoot = localPlayer ? localPlayer.transform.root : null;
            this.playerPosition = playerPosition;
            this.playerVelocity = playerVelocity;
            this.detectionRadiusSqr = detectionRadiusSqr;
            this.playerCamera = playerCamera;
            this.obstructionMask = obstructionMask;
            this.contacts = contacts;
            this.targets = targets;
            radarJammed = localPlayer && localPlayer.StatusHandler && localPlayer.StatusHandler.HasStatusEffect<TestRadarJam>();
        }

        public RadarScanResult Result => float.IsPositiveInfinity(bestImpactTime)
            ? RadarScanResult.None
            : new RadarScanResult(bestImpactTime, distanceAtBestImpact);

        private Team PlayerTeam => localPlayer ? localPlayer.Team : Team.Undefined;

        public void AddController(TestController controller)
        {
            if (!controller || controller == localPlayer || !controller.gameObject.activeInHierarchy)
                return;
            if (controller.Team != PlayerTeam && controller.StatusHandler && controller.StatusHandler.HasStatusEffect<TestStealth>())
                return;

            Transform t = controller.transform;
            AddContact(t, RadarContactType.Controller, controller.Team, controller);
            AddTarget(controller.HealthComponent, t);
        }

        public void AddLifeline(TestLifeline lifeline)
        {
            if (!lifeline || !lifeline.gameObject.activeInHierarchy)
                return;

            Transform t = lifeline.transform;
            AddContact(t, RadarContactType.Lifeline, lifeline.Team, lifeline);
            AddTarget(lifeline.HealthComponent, t);
        }

        public void AddArcadeEnemy(ArcadeEnemyController enemy)
        {
            if (!enemy || !enemy.gameObject.activeInHierarchy)
                return;

            Transform t = enemy.transform;
            AddContact(t, RadarContactType.ArcadeEnemy, Team.Undefined, enemy);
            AddTarget(enemy.Health, t);
        }

        public void AddMissile(TestMissile missile)
        {
            if (!missile || !missile.gameObject.activeInHierarchy)
                return;
            if (missile.HealthComponent && missile.HealthComponent.IsDead)
                return;

            Transform t = missile.transform;
            AddContact(t, RadarContactType.Missile, missile.Team, missile);
            AddTarget(missile.HealthComponent, t);
            EvaluateMissileThreat(missile);
        }

        public void AddTarget(TestHealthComponent health, Transform targetTransform)
        {
            if (targets == null || !health || health.IsDead || !targetTransform)
                return;
            if (localPlayer && health == localPlayer.HealthComponent)
                return;
            if ((targetTransform.position - playerPosition).sqrMagnitude > detectionRadiusSqr)
                return;
            if (IsObstructed(targetTransform))
                return;

            targets.Add(health);
        }

        private void AddContact(Transform t, RadarContactType type, Team team, Component source)
        {
            if (contacts == null || radarJammed)
                return;

            Vector3 position = t.position;
            contacts.Add(new RadarContactInfo(position, t.rotation, (position - playerPosition).sqrMagnitude, type, team, source));
        }

        /// <summary>
        /// Something on the obstruction mask between the camera and the target hides it; the target
        /// itself and the local player's own colliders do not.
        /// </summary>
        private bool IsObstructed(Transform target)
        {
            if (!playerCamera)
                return false;

            Vector3 origin = playerCamera.transform.position;
            Vector3 toTarget = target.position - origin;
            float distance = toTarget.magnitude;
            if (distance <= 0.001f)
                return false;

            if (!Physics.Raycast(origin, toTarget / distance, out RaycastHit hit, distance, obstructionMask, QueryTriggerInteraction.Ignore))
                return false;

            Transform hitRoot = hit.transform ? hit.transform.root : null;
            return hitRoot != target.root && hitRoot != playerRoot;
        }

        private void EvaluateMissileThreat(TestMissile missile)
        {
            if (!localPlayer || radarJammed)
                return;
            if (missile.Owner == localPlayer)
                return;
            if (missile.Team != Team.Undefined && missile.Team == PlayerTeam)
                return;

            Vector3 missileVelocity = missile.MissileRigidbody ? missile.MissileRigidbody.linearVelocity : Vector3.zero;
            Vector3 offset = missile.transform.position - playerPosition;
            Vector3 relativeVelocity = missileVelocity - playerVelocity;
            float distance = offset.magnitude;
            if (distance <= 0.001f)
            {
                Consider(0f, 0f);
                return;
            }

            // Speed at which the gap shrinks; a missile that is not closing is no threat.
            float closingSpeed = -Vector3.Dot(offset, relativeVelocity) / distance;
            if (closingSpeed <= MinClosingSpeed)
                return;

            bool homingOnPlayer = missile.isHoming && missile.target && missile.target.root == playerRoot;
            if (homingOnPlayer)
            {
                Consider(distance / closingSpeed, distance);
                return;
            }

            // Straight-line closest approach of a missile flying past.
            float relativeSpeedSqr = relativeVelocity.sqrMagnitude;
            float timeToClosest = -Vector3.Dot(offset, relativeVelocity) / relativeSpeedSqr;
            float missDistance = (offset + relativeVelocity * timeToClosest).magnitude;
            float dangerRadius = (missile.explosionRadius + missile.proximityTriggerDistance) * NearMissFactor;
            if (missDistance <= dangerRadius)
                Consider(timeToClosest, distance);
        }

        private void Consider(float impactTime, float distance)
        {
            if (impactTime >= bestImpactTime)
                return;

            bestImpactTime = impactTime;
            distanceAtBestImpact = distance;
        }
    }
}
