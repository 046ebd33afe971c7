/*
 * A laser beam segment that fails the level when a ball of another colour enters its trigger.
 * Balls of the beam's own colour pass through.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    public colors color;
    public static LevelManager lm;

    public void Start()
    {
        lm = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        RollingBall b = col.gameObject.GetComponent<RollingBall>();
        if (b != null)
            if (b.color != color) {
                // The fail routine runs on this beam's component, so it keeps going even if the
                // ball is destroyed.
                StartCoroutine(lm.end(false));
                b.Death();
            }
    }
}
