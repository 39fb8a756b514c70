/*
 * Fills one score-results panel with an icon, a summary line and gain, loss and net point labels
 * for an enemy type, a boss type or an obstacle. Each public Set method returns early when its
 * data asset is missing, and otherwise routes every field through null-checked setters, so an
 * unassigned UI reference is skipped. The panel is shown or hidden by activating or deactivating
 * the whole GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public sealed class ScorePanelImage : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text infoText;
    [SerializeField] private TMP_Text gainPointsText;
    [SerializeField] private TMP_Text lossPointsText;
    [SerializeField] private TMP_Text sumPointsText;

    [Header("TMP Inline Sprites")]
    [Tooltip("TMP sprite tag used for the kill icon, e.g. <sprite name=\"kill\"> or <sprite=0>.")]
    [SerializeField] private string killSpriteTag = "<sprite name=\"kill\">";

    [Tooltip("TMP sprite tag used for the escape icon, e.g. <sprite name=\"escape\"> or <sprite=1>.")]
    [SerializeField] private string escapeSpriteTag = "<sprite name=\"escape\">";

    public void SetEnemyData(EnemyArchetypeData archetype, int killCount, int escapeCount, int totalEnemies, int gainPointsMagnitude, int lossPointsMagnitude, int sumPoints)
    {
        if (!archetype)
            return;

        SetSprite(archetype.DisplayImage);
        // The first count is enemies resolved rather than kills: 3 kills, 1 escape and 10 total
        // give "Name (4/10)" and then "(3 kill-icon - 1 escape-icon)" on a second line.
        SetInfoText($"{archetype.DisplayName} ({killCount + escapeCount}/{totalEnemies})\n({killCount} {killSpriteTag} - {escapeCount} {escapeSpriteTag})");
        // The sign is prefixed here rather than taken from the value, so these arguments are
        // expected as magnitudes.
        SetPointsText(gainPointsText, $"+{gainPointsMagnitude}");
        SetPointsText(lossPointsText, $"-{lossPointsMagnitude}");
        SetSignedPointsText(sumPoints);
    }

    public void SetBossData(BossArchetypeData archetype, int defeatCount, int totalBosses, int gainPointsMagnitude, int lossPointsMagnitude, int sumPoints)
    {
        if (!archetype)
            return;

        SetSprite(archetype.DisplayImage);
        SetInfoText($"{archetype.DisplayName} ({defeatCount}/{totalBosses})\n({defeatCount} {killSpriteTag})");
        SetPointsText(gainPointsText, $"+{gainPointsMagnitude}");
        SetPointsText(lossPointsText, $"-{lossPointsMagnitude}");
        SetSignedPointsText(sumPoints);
    }

    public void SetObstacleData(ArcadeObstacleData obstacleData, int dodgeCount, int crashCount, int gainPointsMagnitude, int lossPointsMagnitude, int sumPoints)
    {
        if (!obstacleData)
            return;

        SetSprite(obstacleData.DisplayImage);
        // The ratio is dodges out of all encounters, so 7 dodges and 3 crashes give "(7/10)".
        // Unlike the other two setters, no icon line is added.
        SetInfoText($"{obstacleData.DisplayName} ({dodgeCount}/{dodgeCount + crashCount})");
        SetPointsText(gainPointsText, $"+{gainPointsMagnitude}");
        SetPointsText(lossPointsText, $"-{lossPointsMagnitude}");
        SetSignedPointsText(sumPoints);
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    private void SetSprite(Sprite sprite)
    {
        if (image)
            image.sprite = sprite;
    }

    private void SetInfoText(string text)
    {
        // The info text reuses the null-checked setter even though it is not a points field.
        SetPointsText(infoText, text);
    }

    private void SetPointsText(TMP_Text textField, string text)
    {
        if (textField)
            textField.text = text;
    }

    private void SetSignedPointsText(int points)
    {
        SetPointsText(sumPointsText, FormatSignedPoints(points));
    }

    private static string FormatSignedPoints(int points)
    {
        // Zero counts as non-negative and shows as "+0". Negatives keep the minus from ToString,
        // so -12 stays "-12".
        return points >= 0
            ? $"+{points}"
            : points.ToString();
    }
}
