/*
 * Colours three child Texts from GameManager.ColorsList, each one step ahead of the one before.
 * Every `time` seconds the colours rotate through the first ColorSize entries. At start the
 * children's Animators are turned on one by one, NumberJumpDelay apart, so the digits jump in
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DancingNum : MonoBehaviour
{
    public static int ColorSize = 4;
    int cur = 0;
    public float time,NumberJumpDelay;
    GameObject[] Go = new GameObject[3];
    private void Start()
    {
        for (int i = 0; i < 3; i++)
        {
             Go[i] = transform.GetChild(i).gameObject;
            // Child i takes colour (cur + i) % ColorSize: with cur 3 and ColorSize 4 the children
            // get colours 3, 0 and 1.
            Go[i].GetComponent<Text>().color = GameManager.ColorsList[(cur + i) % ColorSize];
            
        }
        StartCoroutine(ColorSw());
        StartCoroutine(NumberJump());
    }
    public IEnumerator NumberJump()
    {
        // All three Animators are switched off first, so only the staggered enables below start
        // them.
        for (int i = 0; i < 3; i++)
            Go[i].GetComponent<Animator>().enabled = false;

        Go[0].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(NumberJumpDelay);
        Go[1].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(NumberJumpDelay);
        Go[2].GetComponent<Animator>().enabled = true;

    }
    IEnumerator ColorSw()
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            cur++;
            // The wrap keeps cur within 0 to ColorSize - 1, so the rotation never indexes past the
            // first four colours.
            cur %= ColorSize;
            for (int i = 0; i < 3; i++)
            {
                Go[i] = transform.GetChild(i).gameObject;
                Go[i].GetComponent<Text>().color = GameManager.ColorsList[(cur + i) % ColorSize];
            }
        }
    }
   
}
