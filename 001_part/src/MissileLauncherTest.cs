/*
 * Fires test missiles from a launch point at a randomly chosen transform from the targets list,
 * either on a repeating timer in Update or when Space is pressed. Each launch instantiates the
 * prefab, zeroes its rigidbody velocity, passes the demo flight manager along, and hands Launch a
 * MissileLaunchData built from that target.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This is a component to test
/// missile behaviours
/// </summary>
public class MissileLauncherTest : MonoBehaviour
{
    public DemoFlightSceneManager demoFlightManager;
    public List<Transform> targets = new List<Transform>();

    [Header("Missile Setup")]
    public TestMissile missilePrefab;
    public Transform launchPoint;

    [Header("Launch Settings")]
    public float launchInterval = 2f;
    public bool autoFire = true;

    float timer;

    void Update()
    {
        if (autoFire)
        {
            timer += Time.deltaTime;
            if (timer >= launchInterval)
            {
                // Resetting to zero instead of subtracting the interval drops any overshoot, so a
                // long frame delays the next shot rather than firing sooner.
                timer = 0f;
                LaunchRandomMissile();
            }
        }

        // Optional manual fire
        if (Input.GetKeyDown(KeyCode.Space))
            LaunchRandomMissile();
    }

    void LaunchRandomMissile()
    {
        // Missing setup turns the launch into a silent no-op; an empty list must stop here, since
        // Random.Range(0, 0) returns 0 and indexing would fail.
        if (missilePrefab == null || launchPoint == null || targets.Count == 0)
            return;

        // The integer Random.Range excludes its maximum, so with three targets the index is 0, 1
        // or 2.
        Transform target = targets[Random.Range(0, targets.Count)];

        // Instantiate missile
        TestMissile missile = Instantiate(missilePrefab, launchPoint.position, launchPoint.rotation);

        // Ensure it starts with zero velocity
        var rb = missile.MissileRigidbody;
        rb.linearVelocity = Vector3.zero;

        missile.demoFlightManager = this.demoFlightManager;
        // Setup launch data
        var data = new MissileLaunchData
        {
            Target = target,
            TargetPoint = target.position,
            Owner = null,
            WeaponKey = missilePrefab != null ? missilePrefab.name : missile.name,
            WeaponIcon = null
        };

        // Launch missile
        missile.Launch(data);
    }
}
