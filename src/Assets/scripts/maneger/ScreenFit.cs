/*
 * Sizes the grid against the screen width as if it were 600 units wide. On a 1080-pixel-wide
 * screen, cells become 207, spacing becomes 36 and the side padding becomes 36.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFit : MonoBehaviour {
    public bool store=false;
    private void Awake()
    {

        GridLayoutGroup gg = gameObject.GetComponent<GridLayoutGroup>();
        float w = Screen.width;
        gg.cellSize = new Vector2(115f / 600 * w, 115f / 600 * w);
        gg.spacing = new Vector2(20f / 600 * w, 20f / 600 * w);
        gg.padding.left = (int)( 20f / 600 * w);
        gg.padding.right= (int)(20f / 600 * w);
    }
}
