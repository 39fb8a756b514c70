using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public sealed class ArcadePoolManager : MonoBehaviour
{
    [Header("Tracer Pool")]
    [SerializeField] private Tracer[] tracerPool = System.Array.Empty<Tracer>();

    [Header("Sonic Boom Pool")]
    [SerializeField] private ParticleSystem[] sonicBoomPool = System.Array.Empty<ParticleSystem>();

    [Header("Explosion Pool")]
    [SerializeField] private ParticleSystem[] explosionPool = System.Array.Empty<ParticleSystem>();

    [Header("Rocky Explosion Pool")]
    [SerializeField] private RockyExplosionPoolEntry[] rockyExplosionPool = System.Array.Empty<RockyExplosionPoolEntry>();

    [Header("Audio Pool")]
    [SerializeField] private AudioSource[] audioSourcePool = System.Array.Empty<AudioSource>();

    [Header("Default Audio Clips")]
    [SerializeField] private AudioClip explosionClip;
    [SerializeField] private AudioClip sonicBoomClip;

    [Header("Missile Pools")]
    [SerializeField] private MissilePoolEntry[] missilePoolEntries = System.Array.Empty<MissilePoolEntry>();

    [Header("Emplacement Pools")]
    [SerializeField] private EmplacementPoolEntry[] emplacementPoolEntries = System.Array.Empty<EmplacementPoolEntry>();

    private readonly Dictionary<ArcadeObstacleData, RockyExplosionRuntimePool> rockyExplosionLookup = new();
    private readonly Dictionary<string, List<TestMissile>> missilePools = new(System.StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<EmplacementData, List<TestEmplacement>> emplacementPools = new();
    private readonly List<TestMissile> activeMissiles = new();
    private readonly Dictionary<ParticleSystem, Vector3> rockyExplosionBaseScales = new();

    private int tracerCursor;
    private int sonicBoomCursor;
    private int explosionCursor;
    private int audioCursor;

    private void Awake()
    {
        BuildRockyExplosionLookup();
        BuildMissileLookup();
        BuildEmplacementLookup();
    }

    // Activates and returns an inactive Tracer from the pool, or false if none are available.
    // Round-robins the search starting from the last served index.
    public bool TryGetTracer(out Tracer tracer) =>
        TryGetInactiveComponent(tracerPool, ref tracerCursor, out tracer);

    // Fires a sonic boom cone-burst particle effect at the trigger transform's position.
    // coneAngle controls the emission half-angle in degrees.
    // forwardOffset moves the spawn point forward along the transform's forward direction.
    public bool TryPlaySonicBoom(Transform triggerTransform, float coneAngle, float forwardOffset)
    {
        if (!triggerTransform)
            return false;

        if (!TryGetStoppedParticleSystem(sonicBoomPool, ref sonicBoomCursor, out ParticleSystem ps))
            return false;

        Vector3 forward = triggerTransform.forward;
        Vector3 spawnPosition = triggerTransform.position + forwardOffset * forward;
        Quaternion rotation = Quaternion.LookRotation(-forward, triggerTransform.up);
        ps.transform.SetPositionAndRotation(spawnPosition, rotation);

        var shapeModule = ps.shape;
        shapeModule.angle = coneAngle;

        ps.Clear(true);
        ps.Play(true);

        PlayAudioClip(spawnPosition, sonicBoomClip);
        return true;
    }

    // Fires the default explosion particle effect at the given world position.
    // Used for missile impacts and any obstacle with no per-data explosion configured.
    public bool TryPlayExplosion(Vector3 origin)
    {
        if (!TryGetStoppedParticleSystem(explosionPool, ref explosionCursor, out ParticleSystem ps))
            return false;

        ps.transform.position = origin;
        ps.Clear(true);
        ps.Play(true);

        PlayAudioClip(origin, explosionClip);
        return true;
    }

    // Starts a coroutine that plays the obstacle-specific rocky explosion and
    // waits for it to finish before restoring the explosion's original scale.
    public void TriggerRockyExplosion(ArcadeObstacleData obstacleData, Vector3 origin, float obstacleSize)
    {
        StartCoroutine(PlayRockyExplosionRoutine(obstacleData, origin, obstacleSize));
    }

    // Plays the particle effect and audio clip configured on ArcadeObstacleData.
    // Falls back to the pool-level explosionClip if no RockBreakClip is configured.
    // Outputs the particle system so the caller can scale its transform for the explosion size.
    public bool TryPlayRockyExplosion(ArcadeObstacleData obstacleData, Vector3 origin, out ParticleSystem ps)
    {
        ps = null;

        if (!obstacleData)
            return false;

        if (!rockyExplosionLookup.TryGetValue(obstacleData, out RockyExplosionRuntimePool runtimePool))
            return false;

        if (!TryGetStoppedParticleSystem(runtimePool.particleEffects, ref runtimePool.cursor, out ParticleSystem candidate))
            return false;

        candidate.transform.position = origin;
        candidate.Clear(true);
        candidate.Play(true);

        AudioClip clip         = runtimePool.rockBreakClip ? runtimePool.rockBreakClip : explosionClip;
        PlayAudioClip(origin, clip);

        ps = candidate;
        return true;
    }

    // Picks a free AudioSource from the pool, positions it in world space, and plays the clip.
    // Round-robins through the pool starting from the last used index.
    public void PlayAudioClip(Vector3 position, AudioClip clip)
    {
        if (!clip)
            return;

        if (!TryGetFreeAudioSource(audioSourcePool, ref audioCursor, out AudioSource source))
            return;

        source.transform.position = position;
        source.clip = clip;
        source.Play();
    }

    public void LaunchMissile(Vector3 position, Quaternion rotation, in MissileLaunchData launchData)
    {
        if (!missilePools.TryGetValue(launchData.WeaponKey, out List<TestMissile> pool) || pool == null || pool.Count == 0)
            return;

        for (int index = 0; index < pool.Count; index++)
        {
            TestMissile candidate = pool[index];
            if (!candidate || candidate.gameObject.activeSelf)
            {
                continue;
            }

            Transform missileTransform = candidate.transform;
            missileTransform.SetPositionAndRotation(position, rotation);
            candidate.demoFlightManager = null;
            candidate.arcadePoolManager = this;
            RegisterMissile(candidate);

            candidate.MissileCollider.enabled = false;

            candidate.gameObject.SetActive(true);
            candidate.Launch(launchData);
            return;
        }
    }

    public void UnregisterMissile(TestMissile missile)
    {
        if (missile == null)
            return;

        activeMissiles.Remove(missile);
    }

    public bool TryAcquireEmplacement(EmplacementData data, Vector3 position, Quaternion rotation, out TestEmplacement emplacement)
    {
        emplacement = null;

        if (!data)
            return false;

        if (!emplacementPools.TryGetValue(data, out List<TestEmplacement> pool) || pool == null || pool.Count == 0)
            return false;

        for (int index = 0; index < pool.Count; index++)
        {
            TestEmplacement candidate = pool[index];
            if (!candidate || candidate.gameObject.activeSelf)
            {
                continue;
            }

            candidate.BeginPoolActivation(this);
            candidate.transform.SetPositionAndRotation(position, rotation);
            candidate.gameObject.SetActive(true);
            emplacement = candidate;
            return true;
        }

        return false;
    }

    public void ReleaseEmplacement(TestEmplacement emplacement)
    {
        if (!emplacement)
            return;

        emplacement.gameObject.SetActive(false);
    }

    private System.Collections.IEnumerator PlayRockyExplosionRoutine(ArcadeObstacleData obstacleData, Vector3 origin, float obstacleSize)
    {
        if (!TryPlayRockyExplosion(obstacleData, origin, out ParticleSystem explosion))
            yield break;

        Transform explosionTransform = explosion.transform;
        if (!rockyExplosionBaseScales.TryGetValue(explosion, out Vector3 originalScale))
        {
            originalScale = explosionTransform.localScale;
            rockyExplosionBaseScales[explosion] = originalScale;
        }
        float sizeMultiplier = obstacleSize > 0f ? obstacleSize : 1f;
        explosionTransform.localScale = originalScale * sizeMultiplier;

        while (explosion && explosion.IsAlive(true))
            yield return null;

        if (explosionTransform)
            explosionTransform.localScale = originalScale;
    }

    // Builds a dictionary mapping each ArcadeObstacleData asset to its pre-allocated
    // particle effect pool. Called once in Awake so the lookup is ready before gameplay.
    private void BuildRockyExplosionLookup()
    {
        rockyExplosionLookup.Clear();

        RockyExplosionPoolEntry[] entries = rockyExplosionPool;
        if (entries == null || entries.Length == 0)
            return;

        foreach (RockyExplosionPoolEntry entry in entries)
        {
            if (entry == null)
                continue;

            ArcadeObstacleData obstacleData = entry.ObstacleData;
            if (!obstacleData)
                continue;

            ParticleSystem[] particleEffects = entry.ParticleEffects ?? System.Array.Empty<ParticleSystem>();
            if (particleEffects.Length == 0)
                continue;

            rockyExplosionLookup[obstacleData] = new RockyExplosionRuntimePool(particleEffects, entry.RockBreakClip);
        }
    }

    private void BuildMissileLookup()
    {
        missilePools.Clear();

        MissilePoolEntry[] entries = missilePoolEntries;
        if (entries == null || entries.Length == 0)
            return;

        foreach (MissilePoolEntry entry in entries)
        {
            if (entry == null)
                continue;

            RegisterMissilePool(entry.WeaponKey, entry.Missiles);
        }
    }

    private void BuildEmplacementLookup()
    {
        emplacementPools.Clear();

        EmplacementPoolEntry[] entries = emplacementPoolEntries;
        if (entries == null || entries.Length == 0)
            return;

        foreach (EmplacementPoolEntry entry in entries)
        {
            if (entry == null)
                continue;

            RegisterEmplacementPool(entry.EmplacementData, entry.Emplacements);
        }
    }

    private void RegisterMissilePool(string key, List<TestMissile> pool)
    {
        if (string.IsNullOrWhiteSpace(key) || pool == null)
        {
            return;
        }

        missilePools[key] = pool;
    }

    private void RegisterEmplacementPool(EmplacementData data, List<TestEmplacement> pool)
    {
        if (!data || pool == null)
        {
            return;
        }

        emplacementPools[data] = pool;
    }

    private void RegisterMissile(TestMissile missile)
    {
        if (missile == null || activeMissiles.Contains(missile))
        {
            return;
        }

        activeMissiles.Add(missile);
    }

    // Walks the pool starting from cursor, skipping null entries
    // and any currently active components. Advances the cursor past the returned item
    // so the next call continues from where this one left off.
    private static bool TryGetInactiveComponent<T>(T[] pool, ref int cursor, out T item) where T : Component
    {
        item = default;

        if (pool == null || pool.Length == 0)
            return false;

        int length = pool.Length;
        int start  = cursor;

        for (int offset = 0; offset < length; offset++)
        {
            int index = (start + offset) % length;
            T candidate = pool[index];

            if (!candidate)
                continue;

            GameObject candidateObject = candidate.gameObject;
            if (!candidateObject || candidateObject.activeSelf)
                continue;

            cursor = (index + 1) % length;
            candidateObject.SetActive(true);
            item = candidate;
            return true;
        }

        cursor = (start + 1) % length;
        return false;
    }

    // Same null/active filtering as TryGetInactiveComponent but checks isPlaying
    // instead of activeSelf, since ParticleSystems can be stopped while their
    // GameObject remains active.
    private static bool TryGetStoppedParticleSystem(ParticleSystem[] pool, ref int cursor, out ParticleSystem ps)
    {
        ps = null;

        if (pool == null || pool.Length == 0)
            return false;

        int length = pool.Length;
        int start  = cursor;

        for (int offset = 0; offset < length; offset++)
        {
            int index = (start + offset) % length;
            ParticleSystem candidate = pool[index];

            if (!candidate)
                continue;

            if (candidate.isPlaying)
                continue;

            cursor = (index + 1) % length;
            ps = candidate;
            return true;
        }

        cursor = (start + 1) % length;
        return false;
    }

    // Returns the first free AudioSource in the pool using the same round-robin cursor pattern.
    private static bool TryGetFreeAudioSource(AudioSource[] pool, ref int cursor, out AudioSource source)
    {
        source = null;

        if (pool == null || pool.Length == 0)
            return false;

        int length = pool.Length;
        int start  = cursor;

        for (int offset = 0; offset < length; offset++)
        {
            int index = (start + offset) % length;
            AudioSource candidate = pool[index];

            if (!candidate)
                continue;

            if (candidate.isPlaying)
                continue;

            cursor = (index + 1) % length;
            source = candidate;
            return true;
        }

        cursor = (start + 1) % length;
        return false;
    }

    // Associates an ArcadeObstacleData asset with its pre-allocated particle effect pool and break sound.
    [System.Serializable]
    private sealed class RockyExplosionPoolEntry
    {
        [SerializeField] private ArcadeObstacleData obstacleData;
        [SerializeField] private ParticleSystem[] particleEffects = System.Array.Empty<ParticleSystem>();
        [SerializeField] private AudioClip rockBreakClip;

        public ArcadeObstacleData ObstacleData => obstacleData;
        public ParticleSystem[] ParticleEffects => particleEffects;
        public AudioClip RockBreakClip => rockBreakClip;
    }

    [System.Serializable]
    private sealed class MissilePoolEntry
    {
        [SerializeField] private string weaponKey;
        [SerializeField] private List<TestMissile> missiles = new List<TestMissile>();

        public string WeaponKey => weaponKey;
        public List<TestMissile> Missiles => missiles;
    }

    [System.Serializable]
    public sealed class EmplacementPoolEntry
    {
        [SerializeField] private EmplacementData emplacementData;
        [SerializeField] private List<TestEmplacement> emplacements = new List<TestEmplacement>();

        public EmplacementData EmplacementData => emplacementData;
        public List<TestEmplacement> Emplacements => emplacements;
    }

    // Cached runtime representation of one pool entry, keyed by ArcadeObstacleData.
    // Tracks the cursor, rock break clip and particle systems that go with a given obstacle definition.
    private sealed class RockyExplosionRuntimePool
    {
        public readonly ParticleSystem[] particleEffects;
        public readonly AudioClip rockBreakClip;
        public int cursor;

        public RockyExplosionRuntimePool(ParticleSystem[] particleEffects, AudioClip rockBreakClip)
        {
            this.particleEffects = particleEffects ?? System.Array.Empty<ParticleSystem>();
            this.rockBreakClip   = rockBreakClip;
        }
    }
}
