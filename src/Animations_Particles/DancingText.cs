/*
 * Cycles the colour of this object's Text, Image or both through the first ColorSize entries of
 * GameManager.ColorsList. The colour steps every `time` seconds until stop() is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DancingText : MonoBehaviour
{
    public static int ColorSize = 4;
    public int cur = -1;
    public float time;
    private Text t;
    private Image im;

    private void Start()
    {
        // A cur of -1 means no start colour was set; the int overload of Random.Range excludes its
        // upper bound, so the pick is 0, 1 or 2.
        if (cur == -1)
            cur = UnityEngine.Random.Range(0, ColorSize -1);
        t = GetComponent<Text>();
        // Either component may be missing; each one is coloured only if present.
        if (t != null)
        {
            t.color = GameManager.ColorsList[cur];
        }
        im = GetComponent<Image>();
        if (im != null)
        {
            im.color = GameManager.ColorsList[cur];
        }
        StartCoroutine(ColorSw());
    }

    public IEnumerator ColorSw()
    {
        
        while (true)
        {
            yield return new WaitForSeconds(time);
            cur++;
            // Wrapping keeps cur within 0 to 3 with ColorSize 4: from 3 it goes back to 0.
            cur %= ColorSize;
            if (t != null)
                t.color = GameManager.ColorsList[cur];
            if (im != null)
                im.color = GameManager.ColorsList[cur];
        }
    }
    public void stop()
    {
        // Stops every coroutine on this component, not just ColorSw.
        StopAllCoroutines();
    }
}
