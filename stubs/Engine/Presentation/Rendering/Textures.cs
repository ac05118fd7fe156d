// Stand-in for UnityEngine.Texture, Texture2D and Sprite: blank placeholders with no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D spriteTexture;
        private Rect spriteRect;

        private Sprite()
        {
        }

        public Texture2D texture => spriteTexture;

        public Rect rect => spriteRect;

        /// <summary>
        /// Ignores the pivot, which the engine keeps on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.spriteRect = rect;
            return sprite;
        }
    }
}
