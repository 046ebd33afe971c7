/*
 * Runs one level: a slow-motion fade-in at start, a count of balls that have reached their exit,
 * and the end routine that scores a win or loss. On a win it awards stars, unlocks the next levels
 * and advances the saved level id. On a loss it takes a life and may start the life-regain
 * countdown. The static instance and the ended flag are read by other scripts, and the end panel's
 * fixed child order is assumed throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    int modenum;
    public int lvlNumber , Balls_Number = 1 , curBall;
    public GameObject EndUI;

    public bool ended;
    const float StartDelay = 0.75f;
    public GameObject AllBlack;
    private void Awake()
    {
        // Set in Awake so other scripts can reach it from their Start.
        instance = this;
    }
    void Start()
    {
        AllBlack = Resources.Load<GameObject>("Prefabs/AllBlack");
        StartCoroutine(Lvl_Start());
    }
    public void CheckIsFinished()
    {
        // A win needs exactly Balls_Number balls counted in curBall.
        if(Balls_Number == curBall)
            StartCoroutine(end(true));
    }
    public IEnumerator end(bool b)
    {
        // ended is set before the delay, so pausing is refused straight away.
        ended = true;
        yield return new WaitForSeconds(0.8f);
        if (b) {
            levelID v = Mode.scenetoID[SceneManager.GetActiveScene().buildIndex];
            // Stars are given only for a level not yet Done: clearing difficulty 2 for the first
            // time gives (2 + 1) * 5 = 15, and replays give none.
            if (GameManager.GM.modes[v.mode].levels[v.diffculty][v.number].locks != LvlButton.LockState.Done)
            {
                GameManager.AddStars(((v.diffculty + 1) * 5));
            }
            EndUI.transform.GetChild(0).GetComponent<Text>().text = "Completed";
            EndUI.transform.GetChild(3).gameObject.SetActive(true);
            // Marks this level Done, the next open and the one after ad_open.
            GameManager.SaveLvl(SceneManager.GetActiveScene().buildIndex, LvlButton.LockState.Done);
            GameManager.SaveLvl(SceneManager.GetActiveScene().buildIndex + 1, LvlButton.LockState.open);
            GameManager.SaveLvl(SceneManager.GetActiveScene().buildIndex + 2, LvlButton.LockState.ad_open);
            // The id moves on unless this is the last playable scene, in which case it wraps back
            // to 2.
            if (SceneManager.GetActiveScene().buildIndex < Mode.lastScene - 1)
                GameManager.id++;
            else
                GameManager.id = 2;
            PlayerPrefs.SetInt("id", GameManager.id);
            GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioManager>().Play_sound(5);
        }
        else
        {
            Ad_Manager.Lives--;
            PlayerPrefs.SetInt("lives", Ad_Manager.Lives);
            if (Ad_Manager.Lives <= 0)
            {
                // Lives are clamped to 0 before the empty-lives panel shows and GameManager starts
                // its regain countdown by name.
                Ad_Manager.Lives = 0;
                EndUI.transform.GetChild(4).gameObject.SetActive(true);
                GameManager.GM.StartCoroutine("GainLifeCountDown");
            }
            else
            {
                EndUI.transform.GetChild(2).gameObject.SetActive(true);
            }
            EndUI.transform.GetChild(0).GetComponent<Text>().text = "Failed";
            GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioManager>().Play_sound(4);
        }

        EndUI.transform.GetChild(1).GetComponent<Text>().text = GameManager.Stars + "";
        if (b)
            EndUI.transform.GetChild(3).gameObject.SetActive(true);
        else if (Ad_Manager.Lives > 0)
            EndUI.transform.GetChild(2).gameObject.SetActive(true);

        // On the last scene, a win shows child 2 in place of child 3.
        if(SceneManager.GetActiveScene().buildIndex == Mode.lastScene - 1 && b)
        {
            EndUI.transform.GetChild(3).gameObject.SetActive(false);
            EndUI.transform.GetChild(2).gameObject.SetActive(true);
        }
        EndUI.SetActive(true);
    }
    IEnumerator Lvl_Start()
    {
        GameObject go = Instantiate(AllBlack);
        go = go.transform.GetChild(0).gameObject;
        // Time starts at 0.01 and gains 0.05 twenty times, reaching 1.01 before it is set to
        // exactly 1. WaitForSeconds counts scaled time, so the early steps take much longer in
        // real time.
        Time.timeScale = 0.01f;
        for (int i = 0; i < 20; i++)
        {
            Time.timeScale += 0.05f;
            yield return new WaitForSeconds(0.0375f);
        }
        Time.timeScale = 1;
        // go points at the overlay's first child, so its parent is the spawned AllBlack root,
        // which is removed whole.
        DestroyImmediate(go.transform.parent.gameObject);
    }

}
