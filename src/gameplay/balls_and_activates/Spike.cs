/*
 * A coloured spike that grows to its set scale when active and shrinks flat when not, with its
 * collider on only while it is tall enough. A ball of another colour touching it fails the level.
 * When such a ball leaves the trigger, the spike activates after activationDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spike : MonoBehaviour
{
    public colors color;
    public static LevelManager lm;
    public bool active = true;
    public bool TriggerActive;
    public float speed = 0.05f,percentage = 0.25f, activationDelay = 0.5f;
    Vector3 Scale;
    Collider2D Col;
    private void Start()
    {
        Scale = transform.localScale;
        // A trigger-activated spike starts inactive, with its height set to zero.
        if (TriggerActive)
            active = false;
        if (!active)
            transform.localScale = new Vector3(Scale.x, 0, Scale.z);

        transform.GetChild(0).GetComponent<SpriteRenderer>().color = GameManager.toColor(color);
        lm = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
        Col = GetComponent<PolygonCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        RollingBall b = col.gameObject.GetComponent<RollingBall>();
        if (b != null)
            if (b.color != color)
            {
                StartCoroutine(lm.end(false));
                b.Death();
            }

    }
    private void OnTriggerExit2D(Collider2D col)
    {
        RollingBall b = col.gameObject.GetComponent<RollingBall>();
        if (b != null)
            if (b.color != color)
            {
                // Activation is delayed, so the ball has activationDelay seconds to get clear
                // before the spike grows.
                StartCoroutine(Active());
            }

    }
    private void Update()
    {
        if (active)
            transform.localScale = Vector3.Lerp(transform.localScale,Scale,speed);
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(Scale.x, 0, Scale.z), speed);
            Debug.Log("getting smaller");
        }
        // The collider is on only above percentage of full height: with 0.25 and a full y-scale of
        // 2, that means above 0.5.
        if (transform.localScale.y / Scale.y > percentage)
        {
            Col.enabled = true;
        }
        else
        {
            Col.enabled = false;
        }
    }

    IEnumerator Active()
    {
        yield return new WaitForSeconds(activationDelay);
        active = true;
    }
}
