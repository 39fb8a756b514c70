/*
 * Maps difficulty and score ranks, enemy classes and stat modifiers to UI sprites. The rank and
 * class lookups cast the enum to an integer and index a fixed-size array, so array order must
 * follow enum order. Status effect sprites are found by comparing sprite names, first against a
 * modifier's buff name and then against its stat type's name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ArcadeVisualLibrary", menuName = "Arcade/Visual Library")]
public sealed class ArcadeVisualLibrary : ScriptableObject
{
    [Header("Difficulty Rank Sprites")]
    [SerializeField] private Sprite[] difficultyRankSprites = new Sprite[9];

    [Header("Score Rank Sprites")]
    [SerializeField] private Sprite[] scoreRankSprites = new Sprite[6];

    [Header("Enemy Class Sprites")]
    [SerializeField] private Sprite[] enemyClassSprites = new Sprite[3];

    [Header("Status Effect Sprites")]
    [SerializeField] private Sprite[] namedStatusEffectSprites;
    [SerializeField] private Sprite[] statTypeStatusEffectSprites;

    [Header("Misc")]
    [SerializeField] private Sprite lockIconSprite;
    public Sprite LockIconSprite => lockIconSprite;

    [SerializeField] private Sprite placeholderSprite;
    public Sprite PlaceholderSprite => placeholderSprite;
    
    [SerializeField] private Sprite obstacleSprite;
    public Sprite ObstacleSprite => obstacleSprite;

    public Sprite GetDifficultySprite(DifficultyRank rank)
    {
        // An index below zero or past the array end, e.g. index 9 with nine difficulty slots,
        // returns the placeholder instead of throwing; an in-range slot left empty is returned as
        // null, not replaced.
        int index = (int)rank;
        return index >= 0 && index < difficultyRankSprites.Length ? difficultyRankSprites[index] : placeholderSprite;
    }

    public Sprite GetScoreSprite(ScoreRank rank)
    {
        int index = (int)rank;
        return index >= 0 && index < scoreRankSprites.Length ? scoreRankSprites[index] : placeholderSprite;
    }

    public Sprite GetEnemyClassSprite(EnemyClass enemyClass)
    {
        int index = (int)enemyClass;
        return index >= 0 && index < enemyClassSprites.Length ? enemyClassSprites[index] : placeholderSprite;
    }

    public bool TryGetStatusEffectSprite(StatModifier modifier, out Sprite sprite, out bool isUnique)
    {
        sprite = null;
        isUnique = false;

        if (modifier == null)
            return false;

        // A non-blank buff name that matches a named sprite wins and is flagged unique; otherwise
        // the lookup falls through to the stat type's enum name, with isUnique left false.
        if (!string.IsNullOrWhiteSpace(modifier.buffName)
            && TryFindSpriteByName(namedStatusEffectSprites, modifier.buffName, out sprite))
        {
            isUnique = true;
            return true;
        }

        return TryFindSpriteByName(statTypeStatusEffectSprites, modifier.statType.ToString(), out sprite);
    }

    private static bool TryFindSpriteByName(Sprite[] sprites, string spriteName, out Sprite sprite)
    {
        sprite = null;

        if (sprites == null || string.IsNullOrWhiteSpace(spriteName))
            return false;

        foreach (Sprite candidate in sprites)
        {
            // Matching is exact and case-sensitive on the sprite's name; null entries are skipped
            // and the first match in array order is returned.
            if (candidate == null || candidate.name != spriteName)
                continue;

            sprite = candidate;
            return true;
        }

        return false;
    }
}
