/*
 * Passes reverse and speed to this object's Animator, then sets every Spike under the first child
 * to c1 and every Spike under the second child to c2.
 */
using UnityEngine;

public class ColorChildren : MonoBehaviour {
    public colors c1;
    public colors c2;
    public bool reverse = false;
    public float speed=1;
    void Start () {
        GetComponent<Animator>().SetBool("Reverse", reverse);
        GetComponent<Animator>().SetFloat("speed", speed);

        Spike[] walls = transform.GetChild(0).GetComponentsInChildren<Spike>();
        Spike[] walls2 = transform.GetChild(1).GetComponentsInChildren<Spike>();
        foreach (Spike p in walls)
        {
            p.color = c1;
        }
        foreach (Spike p in walls2)
        {
            p.color = c2;
        }
    }
}
