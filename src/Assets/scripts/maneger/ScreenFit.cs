using UnityEngine;
using UnityEngine.UI;

public class ScreenFit : MonoBehaviour {
    public bool store=false;
    private void Awake()
    {

        GridLayoutGroup gg = gameObject.GetComponent<GridLayoutGroup>();
        float w = Screen.width;
        gg.cellSize = new Vector2(0.19166666f * w, 0.19166666f * w);
        gg.spacing = new Vector2(0.033333335f * w, 0.033333335f * w);
        gg.padding.left = (int)( 20f / 600 * w);
        gg.padding.right= (int)(20f / 600 * w);
    }
}
