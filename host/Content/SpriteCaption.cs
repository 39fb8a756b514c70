// Host content: what a player sees of a picture, in words. Art here is a blank placeholder sprite
// with a name ("Score ThreeStars", "Difficulty D", "Lock"), so an image whose sprite the game picks
// (a level tile's rank badges and lock icon) carries a caption text that shows that sprite's name
// and makes the picture readable in the host's --dump. It only reads the image; the game decides.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Content
{
    public sealed class SpriteCaption : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private TMP_Text caption;

        /// <summary>Adds a caption under <paramref name="image"/> that follows its sprite.</summary>
        public static SpriteCaption Add(Image image)
        {
            var go = new GameObject("Sprite", typeof(RectTransform), typeof(TextMeshProUGUI));
            go.transform.SetParent(image.transform, false);
            var text = go.GetComponent<TextMeshProUGUI>();
            text.raycastTarget = false;
            var c = image.gameObject.AddComponent<SpriteCaption>();
            c.image = image;
            c.caption = text;
            c.Refresh();
            return c;
        }

        private void OnEnable() => Refresh();

        private void LateUpdate() => Refresh();

        private void Refresh()
        {
            if (!caption)
                return;
            string shown = image && image.sprite ? image.sprite.name : string.Empty;
            if (caption.text != shown)
                caption.text = shown;
        }
    }
}
