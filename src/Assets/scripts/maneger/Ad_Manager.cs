/*
 * Keeps lives and ad state in static fields and shows rewarded videos through Unity Ads. Only the
 * first Awake loads lives from PlayerPrefs, seeding 12 on first run, and loads the Ad_UI prefab;
 * the loaded flag makes later instances skip this. Each Show method registers a static callback
 * that acts on the video result: a stars reward, a refill to 12 lives, or unlocking a level
 * button. The unlock flow stores its target in static fields before showing the video, so the
 * callback uses whatever the most recent call set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Ad_Manager : MonoBehaviour
{
    public static int Lives { get; set; }
    public static bool loaded = false;
    public static GameObject Ad_UI = null;
    //only first scene that have this object will store data and can fatch addvirtaiment at any scene
    public void Awake()
    {
        if (!loaded)
        {
            if (PlayerPrefs.HasKey("lives"))
            {
                Lives = PlayerPrefs.GetInt("lives");
            }
            else
            {
                PlayerPrefs.SetInt("lives", 12);
                Lives = 12;
            }
            Ad_UI = Resources.Load<GameObject>("Prefabs/Ad_UI");
            loaded = true;
        }
    }
    /// <summary>
    /// Only Finished pays out, adding 30 stars and saving them; Failed and Skipped leave stars
    /// unchanged.
    /// </summary>
    public static void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
                GameManager.Stars += 30;
                PlayerPrefs.SetInt("stars", GameManager.Stars);
                break;
        }
    }
    /// <summary>
    /// Does nothing unless an ad is ready; otherwise it shows the video and then swaps the two
    /// buttons under child 3 and updates the star text.
    /// </summary>
    public void Show_reward_Video()
    {
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleAdResult;
            Advertisement.Show("rewardedVideo", options);

            transform.GetChild(3).GetChild(7).gameObject.SetActive(false);
            transform.GetChild(3).GetChild(8).gameObject.SetActive(true);
            GameManager.AddStars(30);
            transform.GetChild(3).GetChild(1).GetComponent<Text>().text = (GameManager.Stars + 30).ToString();
        }
    }

    public static void HandleLifeGainAdResult(ShowResult result)
    {

        // Lives return to 12 and are saved only when the video is watched to the end.
        if (result == ShowResult.Finished)
        {
            Lives = 12;
            PlayerPrefs.SetInt("lives", 12);
        }
    }

    public static void Show_LifeGain_ad()
    {
        if (Advertisement.IsReady())
        {

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleLifeGainAdResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }


    private static int lvl;
    private static Transform LevelFather;
    private static int sibilingIndex;
    public static void HandleUnlockLvlAdResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            LevelFather.GetChild(sibilingIndex).GetComponent<LvlButton>().setState(LvlButton.LockState.open);

            // childCount-1 is the last valid index, so the next button is marked ad_open only if
            // it exists. With 5 buttons, sibilingIndex 3 updates index 4, and sibilingIndex 4
            // updates nothing more.
            if ((LevelFather.childCount - 1) >= (sibilingIndex + 1))
            {
                LevelFather.GetChild(sibilingIndex + 1).GetComponent<LvlButton>().setState(LvlButton.LockState.ad_open);
            }
        }
    }

    /// <summary>
    /// Stores the level and the button's parent and index for HandleUnlockLvlAdResult before
    /// showing the video; unlike the other Show methods, it does not check IsReady first.
    /// </summary>
    public static void Show_UnlockLvl_Ad(int lvlC, Transform t, int si)
    {
        lvl = lvlC;
        sibilingIndex = si;
        LevelFather = t;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleUnlockLvlAdResult;
        Advertisement.Show("rewardedVideo", options);

    }
}
