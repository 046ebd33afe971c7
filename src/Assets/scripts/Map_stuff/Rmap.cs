/*
 * Gives every child SpriteRenderer that has no Spike the chosen color and sorting order spriteI,
 * and puts each child SpriteMask one order above and one below that.
 */
using UnityEngine;

public class Rmap : MonoBehaviour {

    public colors color;
    public int spriteI;
    public float size = 1;
    public float diff = 0.18f;

	void Start () {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].gameObject.GetComponent<Spike>() == null)
            {
                renderers[i].sortingOrder = spriteI;
                renderers[i].color = GameManager.toColor(color);
            }
        }
        SpriteMask[] sprites = GetComponentsInChildren<SpriteMask>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].frontSortingOrder = spriteI + 1;
            sprites[i].backSortingOrder = spriteI - 1;
        }
    }
    void Update ()
    {
        transform.GetChild(0).localScale = new Vector3(size,size,1);
        // The second child stays diff smaller than the first; with the defaults, size 1 and diff
        // 0.18, it is scaled to 0.82.
        transform.GetChild(1).localScale = new Vector3(size - diff, size - diff, 1);
    }
}
