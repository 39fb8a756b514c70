/*
 * Shows one level tile: ApplyVisuals pushes a thumbnail, id label, high score, rank sprites and
 * lock state into serialized UI references, and SetSelected toggles a gold border. Each reference
 * is null-checked, so a tile prefab that lacks an element still updates the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class ArcadeLevelTileView : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image thumbnailImage;
    [SerializeField] private Image borderHighlightImage;
    [SerializeField] private TMP_Text levelIdLabel;
    [SerializeField] private TMP_Text highScoreLabel;
    [SerializeField] private Image difficultyRankImage;
    [SerializeField] private Image scoreRankImage;
    [SerializeField] private Image lockIconImage;
    [SerializeField] private Button button;

    public Button Button => button;

    /// <summary>
    /// The border gets Color.gold when selected and Color.clear otherwise, so the highlight image
    /// stays active but invisible when unselected.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (borderHighlightImage)
            borderHighlightImage.color = selected ? Color.gold : Color.clear;
    }

    public void ApplyVisuals(
        Sprite thumbnail,
        string levelId,
        int highScore,
        Sprite difficultySprite,
        Sprite scoreSprite,
        Sprite lockSprite,
        bool locked,
        bool showScoreRank,
        Color lockedTint,
        Color unlockedTint)
    {
        if (thumbnailImage)
        {
            thumbnailImage.sprite = thumbnail;
            thumbnailImage.color = locked ? lockedTint : unlockedTint;
        }

        if (levelIdLabel)
            levelIdLabel.text = levelId ?? string.Empty;

        if (highScoreLabel)
        {
            // "N0" formats with group separators and no decimals in the current culture, e.g.
            // 12345 becomes "12,345" under en-US.
            highScoreLabel.text = highScore.ToString("N0");
            // The score shows only on unlocked tiles with a positive score, so 0 and negative
            // values such as ArcadeProgressSaveData.MissingHighScore (-9999) stay hidden.
            highScoreLabel.gameObject.SetActive(!locked && highScore > 0);
        }

        if (difficultyRankImage)
        {
            difficultyRankImage.sprite = difficultySprite;
            difficultyRankImage.gameObject.SetActive(!locked);
        }

        if (scoreRankImage)
        {
            scoreRankImage.sprite = scoreSprite;
            scoreRankImage.gameObject.SetActive(!locked && showScoreRank);
        }

        if (lockIconImage)
        {
            lockIconImage.sprite = lockSprite;
            lockIconImage.gameObject.SetActive(locked);
        }

        // A locked tile is forced out of the selected look, even if it was highlighted before this
        // call.
        if (locked)
            SetSelected(false);
    }
}
