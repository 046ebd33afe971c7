/*
 * Hides this Text, and its child Text when son is set, while lives remain. At zero lives it shows
 * GameManager.countDown instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class liveCounter : MonoBehaviour
{
    Text text;
    Text text2;
    public bool son;
    void Awake()
    {
        text = GetComponent<Text>();
        // son decides whether there is a child Text to toggle along with this one.
        if (son)
            text2 = transform.GetChild(0).GetComponent<Text>();
    }
    private void Update()
    {
        if (Ad_Manager.Lives > 0) 
        { 
            text.enabled = false;
            if (son)
                text2.enabled = false;
        }
        else 
        {
            text.enabled = true;
            if (son)
                text2.enabled = true;

            text.text = GameManager.countDown + "";
        }
    }
}
