// Stand-in for the Unity engine (not the engine): sprites, sprite renderers and canvases. Nothing is
// drawn; the host prints what would be on screen.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// A disabled canvas hides everything under it.
    /// </summary>
    public class Canvas : Behaviour
    {
    }
}
