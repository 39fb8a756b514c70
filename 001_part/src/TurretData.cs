/*
 * Configures a turret emplacement type: starting weapons and ammo, preferred engagement and owner
 * distances with tolerances, explosion behaviour and effects, arming, detection and rotation
 * values, escort and hunter movement, and knockback and shockwave values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewTurretType", menuName = "Scriptable/Emplacement Data/Turret")]
public class TurretData : EmplacementData
{
    //Other Fields
    public float detonationTime;
    public List<string> startingWeapons;
    public List<int> startingAmmo;

    public float preferredEngagementRange;
    public float preferredOwnerDistance;

    /// <summary>
    /// Because this field is static, one 10-slot collider buffer is shared by every turret type and
    /// instance; code that fills it sees at most 10 colliders and overwrites what was there.
    /// </summary>
    public static readonly Collider[] hitObjects = new Collider[10];

    [Header("Explosion Settings")]
    public bool explodesOnDepletion;
    public bool damageFalloff;
    public float explosionRadius;
    public int explosionDamage;

    public GameObject explosionEffect;
    public AudioClip  explosionSound;

    [Header("Turret Behavior")]
    public float armingTime = 2f;
    public float detectionRange = 2000f;
    public float rotationSpeed = 360f;

    [Header("Escort Movement")]
    public float followDistance = 5f;

    [Header("Shared Movement")]
    public float moveSpeed = 10f;

    [Header("Hunter Movement")]
    public float roamCooldown = 2f;
    public float engagementRangeTolerance = 5f;
    public float ownerDistanceTolerance = 10f;

    public float knockbackForce = 50f;
    public float shockwaveDuration = 0.5f;
}
