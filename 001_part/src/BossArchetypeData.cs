/*
 * Describes one boss: its identity and flavor text, the prefab to spawn, and the difficulty and
 * defeat score used for arcade analysis. OnValidate, which Unity runs in the Editor when the asset
 * loads or changes, logs errors for missing setup but blocks nothing.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Arcade/Boss Archetype", fileName = "BossArchetype")]
public sealed class BossArchetypeData : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string bossId;
    public string BossId => bossId;

    [SerializeField] private string displayName;
    public string DisplayName => displayName;

    [SerializeField] private Sprite displayImage;
    public Sprite DisplayImage => displayImage;

    [TextArea]
    [SerializeField] private string flavorText;
    public string FlavorText => flavorText;

    [Header("Prefab")]
    [SerializeField] private GameObject bossPrefab;
    public GameObject BossPrefab => bossPrefab;

    [Header("Arcade Analysis")]
    [Min(0)]
    [SerializeField] private int difficultyRating;
    public int DifficultyRating => difficultyRating;

    [Min(0)]
    [SerializeField] private int defeatScore;
    public int DefeatScore => defeatScore;

    private void OnValidate()
    {
        if (string.IsNullOrWhiteSpace(bossId))
            Debug.LogError($"[{nameof(BossArchetypeData)}] '{name}' is missing a {nameof(BossId)}.", this);

        if (string.IsNullOrWhiteSpace(displayName))
            Debug.LogError($"[{nameof(BossArchetypeData)}] '{name}' is missing a {nameof(DisplayName)}.", this);

        // Returns after a missing prefab, so the component check below never runs on a null
        // reference.
        if (bossPrefab == null)
        {
            Debug.LogError($"[{nameof(BossArchetypeData)}] '{name}' must define a boss prefab.", this);
            return;
        }

        // TryGetComponent looks only at the prefab's root object, so a BossController placed on a
        // child does not satisfy this check.
        if (!bossPrefab.TryGetComponent(out BossController _))
            Debug.LogError($"[{nameof(BossArchetypeData)}] '{name}' prefab must include a {nameof(BossController)}.", this);
    }
}
