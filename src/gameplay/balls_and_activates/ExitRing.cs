/*
 * An exit that takes in a ball of its own colour once the ball is close to its centre. It counts
 * the ball for the LevelManager and then removes both the ball and itself.
 */
using UnityEngine;

public class ExitRing : MonoBehaviour
{
    public static LevelManager lm;
    public colors c;
    private void Start()
    {
        GetComponent<SpriteRenderer>().color = GameManager.toColor(c);
        lm = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
    }
    void OnTriggerStay2D(Collider2D col)
    {
        RollingBall b = col.gameObject.GetComponent<RollingBall>();
        if (b != null)
            if (b.color == c)
                if ((b.transform.position - transform.position).magnitude < 0.18) 
                {
                    lm.curBall++;
                    b.Reached();
                    b.transform.position = transform.position;
                    // The ball lingers 0.5 s after being snapped to the centre; destroying the
                    // ring at once means each ring counts only one ball.
                    Destroy(b.gameObject,0.5f);
                    Destroy(this.gameObject);
                }
    }
}
