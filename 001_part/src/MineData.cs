/*
 * Describes one mine type's blast, timings, effects and sounds. The static ten-slot Collider array
 * belongs to the class, so every mine type shares one buffer rather than owning a copy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewMineType", menuName = "Scriptable/Mine Type")]
public class MineData : ScriptableObject
{
    public string mineName;
    public float explosionRadius;
    public int damage;
    public GameObject explosionEffect;
    public AudioClip explosionSound;
    public AudioClip armedSound;
    public float detonationTime;
    public float knockbackForce = 50f;
    public float shockwaveDuration = 0.5f;
    public float armingTime = 2f;

    public static readonly Collider[] hitObjects = new Collider[10];
}
