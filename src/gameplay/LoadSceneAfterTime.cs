/*
 * Loads scene 1 once `time` seconds have passed, counted in fixed steps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneAfterTime : MonoBehaviour
{
    public float time;
    float curTime;
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime gives the fixed step length.
        curTime += Time.deltaTime;
        if(curTime >= time)
        {
            SceneManager.LoadScene(1);
        }    
    }
}
