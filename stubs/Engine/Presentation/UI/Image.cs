// Stand-in for UnityEngine.UI.Image: keeps its sprite, colour and fill amount; draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite imageSprite;
        private float imageFillAmount = 1f;

        public Sprite sprite
        {
            get => imageSprite;
            set => imageSprite = value;
        }

        // Clamped to 0..1, as the engine does.
        public float fillAmount
        {
            get => imageFillAmount;
            set => imageFillAmount = Mathf.Clamp01(value);
        }

        // Sizes the RectTransform to the sprite's pixel size; nothing happens without a sprite.
        public void SetNativeSize()
        {
            if (imageSprite != null && transform is RectTransform rt)
            {
                rt.sizeDelta = new Vector2(imageSprite.rect.width, imageSprite.rect.height);
            }
        }
    }
}
