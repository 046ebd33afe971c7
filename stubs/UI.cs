// A plain stand-in for Unity's UI components, so that the game's scripts build and run without Unity: not Unity's code.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public Color color;
        public Sprite sprite;
    }

    public class Scrollbar : Behaviour
    {
        /// <summary>
        /// Not clamped here, while Unity's Scrollbar clamps value to 0..1.
        /// </summary>
        public float value;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
        public RectOffset padding = new RectOffset();
    }
}
