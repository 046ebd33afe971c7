/*
 * Spawns one laser per angle in lasers and switches them on and off through an Animator. Each
 * physics step it stretches every beam to the first thing its ray hits. Each spawned laser sits
 * under child 0, with a spark particle as its child 0 and the beam sprite with its LaserBeam and
 * BoxCollider2D as its child 1. Update_color, the size update and the child lookups all depend on
 * that layout and on the spawn order matching lasers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser_Projector : MonoBehaviour
{
    SpriteRenderer sr;
    public colors color;
    public float multi;
    Transform child;
    Transform spark;
    BoxCollider2D box;
    /// <summary>
    /// Durations are in seconds. Elapsed_time shortens only the first wait of a phase and is then
    /// reset to 0.
    /// </summary>
    public float Activa_Time = 5, Disactive_Time = 1, Reload_Time = 0.1f, Elapsed_time;
    /// <summary>
    /// 1 means the active phase; any other value runs the inactive phase next.
    /// </summary>
    public int active = 1;
    colors Prev_Color = colors.cyan;
    bool prev_start = true;
    public bool toggling = true;
    Animator anime;
    public float[] lasers;
    public GameObject laser_prefab;
    void Start()
    {
        anime = GetComponent<Animator>();
        for (int i = 0; i < lasers.Length; i++)
        {
            GameObject go = Instantiate(laser_prefab);
            go.transform.SetParent(transform.GetChild(0));
            go.transform.localPosition = Vector3.zero;
            // Each entry is an angle in degrees about z, relative to the holder.
            go.transform.Rotate(new Vector3(0, 0, lasers[i]));
        }

        // The holder takes the projector's world rotation as its local rotation, and the ray
        // directions in Update_laserBeamSize come from these rotated children.
        transform.GetChild(0).localRotation = transform.rotation;
        StartCoroutine(toggle());
        Update_color();
    }
    private void FixedUpdate()
    {
        Update_laserBeamSize();
    }

    IEnumerator toggle()
    {
        while (true)
        {
            if (toggling)
            {
                // The Animator parameter gets 1 while active, -1 while switching off, and 0 during
                // the reload pause before the next active phase.
                anime.SetInteger("Activation", active);
                if (active == 1)
                {
                    yield return new WaitForSeconds(Activa_Time - Elapsed_time);
                    Elapsed_time = 0;
                    active = -1;
                }
                else
                {
                    yield return new WaitForSeconds(Disactive_Time - Elapsed_time);
                    anime.SetInteger("Activation", 0);
                    Elapsed_time = 0;
                    yield return new WaitForSeconds(Reload_Time);
                    active = 1;                      
                }
            }
            else
            {
                // While toggling is off, the state is polled every half second and the Animator is
                // left as it is.
                yield return new WaitForSeconds(0.5f);
            }


        }
    }

    void Update_color()
    {
        // Colours are applied only on the first call or after color changes, which saves the
        // lookups.
        if (Prev_Color != color || prev_start)
        {
            Color c = GameManager.toColor(color);
            transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().color = c;
            Transform a = transform.GetChild(0);
            for (int i = 0; i < lasers.Length; i++)
            { 
                a.GetChild(i).GetChild(0).GetComponent<ParticleSystem>().startColor = c;
                // The beam's LaserBeam colour is set with its sprite, so the beam hurts exactly
                // the balls that don't match what it shows.
                a.GetChild(i).GetChild(1).GetComponent<LaserBeam>().color = color;
                a.GetChild(i).GetChild(1).GetComponent<SpriteRenderer>().color = c;
            }
            Prev_Color = color;
            prev_start = false;
        }
    }
    void Update_laserBeamSize()
    {
        for (int i = 0; i < lasers.Length; i++)
        {
            sr = transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<SpriteRenderer>();
            child = transform.GetChild(0).GetChild(i).GetChild(1);
            spark = transform.GetChild(0).GetChild(i).GetChild(0);
            box = transform.GetChild(0).GetChild(i).GetChild(1).GetComponent<BoxCollider2D>();
            // The ray starts at the projector and runs 20 units along the laser's down direction
            // (-up).
            RaycastHit2D ray = Physics2D.Raycast(transform.position, transform.GetChild(0).GetChild(i).up * -1, 20);
            // With hit distance d, the sprite is d * multi tall, the beam is centred at -d/2, the
            // spark sits at -d, and the collider is d * (multi - 0.2) tall. For d = 4 and multi =
            // 1 that gives 4, -2, -4 and 3.2.
            sr.size = new Vector2(sr.size.x, (ray.point - new Vector2(transform.position.x, transform.position.y)).magnitude * multi);
            child.localPosition = new Vector3(child.localPosition.x, (ray.point - new Vector2(transform.position.x, transform.position.y)).magnitude / -2, child.localPosition.z);
            spark.localPosition = new Vector3(spark.localPosition.x, (ray.point - new Vector2(transform.position.x, transform.position.y)).magnitude / -1, spark.localPosition.z);
            box.size = new Vector2(box.size.x, (ray.point - new Vector2(transform.position.x, transform.position.y)).magnitude * (multi - 0.2f));
        }
    }
}
