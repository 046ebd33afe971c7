/*
 * Builds a grid of wall segments inside a mapsize rectangle centred on this transform, cut into
 * mapCuts.x+1 columns and mapCuts.y+1 rows. Setting Reload in the inspector triggers one rebuild
 * on the next Update. The rebuild first removes every child, then places the horizontal segments
 * and then the vertical ones. OnDrawGizmos previews the same rectangle and cut lines in yellow.
 */
using UnityEngine;

public class MapBuilder : MonoBehaviour {
    public Vector2 mapsize;
    public Vector2 mapCuts;
    public bool Reload=false;
    public float width = 0.5f;
    public GameObject walls;
    public GameObject Circles;
    void Update () {
		if(Reload)
        {
            UpdateMap();
            Reload = false;
        }
    }
    private void UpdateMap()
    {
        // DestroyImmediate is needed here because the loop condition reads childCount, and that
        // count must drop on each pass for the loop to end.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        // Horizontal lines: i runs over mapCuts.y+2 lines from top to bottom, and each line is
        // split into mapCuts.x+1 segments centred in their columns. With mapsize (10,8) and
        // mapCuts (1,1), cells are 5 by 4, lines sit at y offsets +4, 0 and -4, and segment
        // centres sit at x offsets -2.5 and +2.5.
        for (int i = 0; i <= mapCuts.y+1; i++)
        {
            for (int j = 0; j <= mapCuts.x; j++)
            {
                GameObject go = Instantiate(walls, transform);
                go.transform.position = new Vector2(transform.position.x - mapsize.x / 2 + mapsize.x / (mapCuts.x + 1) / 2 + mapsize.x / (mapCuts.x + 1) * j, transform.position.y + mapsize.y / 2 - mapsize.y / (mapCuts.y + 1) * i);
                // Each segment is one cell long plus width, so neighbouring segments overlap at
                // the joints.
                go.transform.localScale = new Vector3(mapsize.x / (mapCuts.x + 1) + width, width, 1);
                go.name = "Block i " + i + " " + j;
            }
        }
        // Vertical lines: j covers mapCuts.x+2 lines from left to right, with one segment per row,
        // centred half a cell up from that row's bottom edge.
        for (int i = 0; i <=mapCuts.y; i++)
        {
            for (int j = 0; j<= mapCuts.x+1; j++)
            {
                GameObject go = Instantiate(walls, transform);
                go.transform.position = new Vector2(transform.position.x - mapsize.x / 2 + mapsize.x / (mapCuts.x + 1) * j, transform.position.y - mapsize.y / 2 + mapsize.y / (mapCuts.y + 1) * i + mapsize.y / (mapCuts.y + 1) / 2);
                go.transform.localScale = new Vector3(width, mapsize.y / (mapCuts.y + 1) + width, 1);
                go.name = "Block j " + i + " " + j;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position, mapsize);
        // Only interior cut lines are drawn, starting at 1, because DrawWireCube already outlines
        // the border.
        for (int i = 1; i <= mapCuts.y; i++)
        {
            Gizmos.DrawLine(
                new Vector2(transform.position.x - mapsize.x / 2, transform.position.y + mapsize.y / 2 - mapsize.y / (mapCuts.y + 1) * i),
                new Vector2(transform.position.x + mapsize.x / 2, transform.position.y + mapsize.y / 2 - mapsize.y / (mapCuts.y + 1) * i));
        }
        for (int i = 1; i <= mapCuts.x; i++)
        {
            Gizmos.DrawLine(
                new Vector2(transform.position.x + mapsize.x / 2 - mapsize.x / (mapCuts.x + 1) * i, transform.position.y - mapsize.y / 2),
                new Vector2(transform.position.x + mapsize.x / 2 - mapsize.x / (mapCuts.x + 1) * i, transform.position.y + mapsize.y / 2));
        }
    }
}
