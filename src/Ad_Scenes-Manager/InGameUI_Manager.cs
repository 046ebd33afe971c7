/*
 * Fills the in-game HUD and end panel from GameManager and Ad_Manager state when the scene starts,
 * and answers button presses for the next level, retrying, pausing, the main menu and watching a
 * life ad. The scene is picked by build index. Pausing works by setting Time.timeScale, which the
 * menu route resets before it loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameUI_Manager : MonoBehaviour
{
    public GameObject score;
    public GameObject RealUI;
    public GameObject pauseGo;
    public GameObject EndUI;
  
    
    public void Start()
    {
        // The float range 0 to 5.99 is floored, so the index is 0 to 5, one of the first six
        // colours.
        score.GetComponent<Image>().color = GameManager.ColorsList[Mathf.FloorToInt(Random.Range(0f, 5.99f))];
        score.transform.GetChild(0).GetComponent<Text>().text = Ad_Manager.Lives + "";

        RealUI.transform.GetChild(0).GetComponent<Text>().text = GameManager.lvlNames[GameManager.id - 2];

        var x = RealUI.transform.GetChild(1);
        // The level shown is id - 1, split into digits: id 48 gives 47, shown as "0", "4", "7".
        x.GetChild(0).GetComponent<Text>().text = ((GameManager.id - 1) / 100) + "";
        x.GetChild(1).GetComponent<Text>().text = ((GameManager.id - 1) % 100 / 10) + "";
        x.GetChild(2).GetComponent<Text>().text = ((GameManager.id - 1) % 10) + "";

        EndUI.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (GameManager.id - 1) + "";

        // The video-ad button is shown on about one start in six, and only if an ad is ready;
        // otherwise the sibling at index 8 is shown.
        bool IsVideoAd = Random.Range(1,7) == 2 && UnityEngine.Advertisements.Advertisement.IsReady();

        EndUI.transform.GetChild(7).gameObject.SetActive(IsVideoAd);
        EndUI.transform.GetChild(8).gameObject.SetActive(!IsVideoAd);


    }
    public void Next(bool b)
    {
        if (b)
        {
            // On success, a level shown as 99 goes back to scene 1 instead of the next build
            // index.
            if (GameManager.id - 1 == 99)
                SceneManager.LoadScene(1);
            else
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void pause(bool b)
    {
        if (b)
        {
            // Pausing is refused once the level has ended, so the end panel never gets a frozen
            // timescale.
            if (!LevelManager.instance.ended)
            {
                Time.timeScale = 0;
                pauseGo.SetActive(true);
            }
        }
        else
        {
            Time.timeScale = 1;
            pauseGo.SetActive(false);
        }
    }
    public void Back_to_MainMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void GainLifeAd(GameObject go)
    {
        Ad_Manager.Show_LifeGain_ad();
        // After the ad call, reaching 12 lives swaps this button for its sibling at index 2.
        if (Ad_Manager.Lives == 12)
        {
            go.transform.parent.GetChild(2).gameObject.SetActive(true);
            go.SetActive(false);
        }
    }
   
}
