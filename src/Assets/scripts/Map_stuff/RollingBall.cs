/*
 * Controls the tilt-driven ball. Start colors and skins the first child from GameManager, shapes
 * the trail, and then removes all other children. FixedUpdate sets the Rigidbody2D velocity from
 * the accelerometer while CanMove is true and the level has not ended; otherwise it holds the
 * velocity at zero. Death spawns a colored particle effect, plays sound 2 and destroys the ball.
 * Reached stops the ball, disables its collider, clears the trail, starts the child's Death
 * animation and asks LevelManager to check whether the level is finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RollingBall : MonoBehaviour {
    public colors color;
    public GameObject DeathEffect;
    private Vector2 dir;
    private Rigidbody2D rb;
    private static float speed = 405;
    public bool CanMove=true;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = GameManager.toColor(color);
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Skins/ball " + GameManager.Selected);
        transform.GetChild(0).localScale = new Vector3(1, 1, 1);
        setTailPath();
        // Removes every child except the first by always deleting index 1, so the visible ball
        // stays at index 0.
        while (transform.childCount > 1)
        {
            DestroyImmediate(transform.GetChild(1).gameObject);
        }
    }

    void FixedUpdate()
    {
        if (CanMove && !LevelManager.instance.ended)
        {

            // Speed scales with the ball's own localScale. For example, x tilt 0.5, fixedDeltaTime
            // 0.02 and scale 1 give 0.5 × 405 × 0.02 × 4 = 16.2.
            dir = new Vector2(Input.acceleration.x, Input.acceleration.y) * speed  * Time.fixedDeltaTime * 4 * transform.localScale;
            rb.velocity = dir;
        }
        else
        {
            rb.velocity = Vector3.zero;
        }
    }
    public void Death()
    {
        GameObject go = Instantiate(DeathEffect);
        go.transform.position = this.gameObject.transform.position;
        go.GetComponent<ParticleSystem>().startColor = GameManager.toColor(color);
        AudioManager.instance.Play_sound(2);
        Destroy(gameObject);
    }

    public void Reached()
    {
        CanMove = false;
        gameObject.GetComponent<Collider2D>().enabled = false;
        this.transform.position = this.transform.position;
        GetComponent<TrailRenderer>().Clear();
        transform.GetChild(0).GetComponent<Animator>().SetBool("Death", true);
        LevelManager.instance.CheckIsFinished();
        AudioManager.instance.Play_sound(3);
    }

    public void setTailPath()
    {
        AnimationCurve curve = GetComponent<TrailRenderer>().widthCurve;
        Keyframe zero = curve.keys[1];
        // Moves the curve's second key to time 0.1 with a width of four times the world x scale,
        // keeping its tangents and weights; the curve must already have at least two keys.
        curve.MoveKey(1, new Keyframe(0.1f, transform.lossyScale.x * 4, zero.inTangent, zero.outTangent,zero.inWeight,zero.outWeight));
        GetComponent<TrailRenderer>().widthCurve = curve;
        GetComponent<TrailRenderer>().startColor = GameManager.toColor(color);
    }
}
