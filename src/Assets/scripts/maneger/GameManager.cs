/*
 * Keeps global game state in a persistent singleton: stars, the selected skin, the current scene
 * id, the level tree in modes and the shop items. Awake keeps only the first instance, stops the
 * screen from sleeping, builds mode 0 from lvlNames, and loads saved progress from PlayerPrefs.
 * Each level's progress is stored under a "mode difficulty number" key, and SaveLvl only ever
 * raises a level's lock state. toColor maps the colors enum to a fixed palette by its integer
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class GameManager : MonoBehaviour
{
    public static int Stars { get; set; }
    public static GameManager GM;
    public static int countDown = 0;
    public Mode[] modes;
    public item[] items;


    public static string[] lvlNames = {"WARM UP","Jerusalem Road","Together","Lost My Way","Hide & Seek","Different Ways","Careful steps","Climb The Hill","Hard To Lo♥e",
                                                "Stairs of HELL","Falling Floor","Time Heals","Triangle Of Faith","Earth is Flat","Thorns","Hard a Little","Traped like a mouse",
                                                "Beneath Cells", "Near","One More...","Beautiful Gift","Deep","Thron King","Wind Mill","Holi Hop","Breaking IN","FATAL RINGS","Broken Fang",
                                                "MONSTER","Drep Drop","Hate Slap","Stairs of Success","Only Path","Tomb Trip","Dance around the FIRE","Enterprise","Behind Enemy Lines","VOID DANCE",
                                                "ST★R WARZ","Shinning pyr▲mid","Electron","Beauty Dance","NOOB","Color Shift","IS OK?","One Goal \nDifferent Roads","RELAX","Breaking Fast","Logic",
                                                "Camper"};

    void Awake()
    {
        // Returning early stops a duplicate from building the level tree again, which would
        // advance Mode.lastScene and register another set of scene numbers.
        if (GM != null) { DestroyImmediate(this.gameObject); return; }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        DontDestroyOnLoad(this.gameObject);
        GM = this;
        {
            #region Normal Levels
            // Scene numbers start at Mode.lastScene, which is 2, so these 20+20+10 = 50 levels
            // take scenes 2 through 51. lvlNames supplies exactly 50 names, and modes must already
            // have at least one slot from the inspector.
            modes[0] = new Mode(new int[3] {20,20,10}, GameManager.lvlNames);
            #endregion

        } // setup levles
        Load_Data();
    }

    /// <summary>
    /// toColor indexes this array by the enum's integer value, so colors values must stay within 0
    /// to 6.
    /// </summary>
    public static readonly Color[] ColorsList = { new Color(178f / 255f, 67f / 255f, 170f / 255f,1), new Color(231f / 255f, 24f / 255f, 94f / 255f, 1),
                                                  new Color(0.04004982f, 0.9433962f, 0.5762607f,1),new Color(253f / 255f, 222f / 255f, 7f / 255f,1),
                                                  new Color(0.6961387f, 0.9150943f, 0.0561143f,1),new Color(0.086f, 0.81f, 0.83f,1),
                                                  new Color(204f / 255f, 0, 0.09924927f, 1)};

    public static Color toColor(colors c)
    {
        return ColorsList[(int)c];
    }
    public static int Selected = 0;
    public static int id = 2;
    /// <summary>
    /// Loads the last stored scene id without changing it; play(int) also records the scene in id.
    /// </summary>
    public static void play()
    {
        SceneManager.LoadScene(id);
    }
    public static void play(int scene)
    {
        id = scene;
        SceneManager.LoadScene(scene);
    }
    private void Load_Data()
    {
        if (!PlayerPrefs.HasKey("selected"))
        {
            PlayerPrefs.SetInt("selected", 0);
            Selected = 0;
        }
        else
        {
            Selected = PlayerPrefs.GetInt("selected");
        }
        // A missing "item 0" key counts as a first run and unlocks only item 0. Otherwise item i
        // is unlocked exactly when its key exists, whatever the stored value is.
        if (!PlayerPrefs.HasKey("item 0"))
        {
            items[0].unlocked = true;
            PlayerPrefs.SetInt("item 0", 1);
        }
        else
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (PlayerPrefs.HasKey("item " + i))
                {
                    items[i].unlocked = true;
                }
                else
                {
                    items[i].unlocked = false;
                }
            }
        }


        // "Opened" marks a returning player. Stars, id and every stored level state are restored,
        // and levels with no key keep the locked state set by their constructor.
        if (PlayerPrefs.HasKey("Opened"))
        {
            Stars = PlayerPrefs.GetInt("stars");
            id = PlayerPrefs.GetInt("id");
            for (int m = 0; m < modes.Length; m++)
            {
                for (int d = 0; d < modes[m].levels.Length; d++)
                {
                    for (int l = 0; l < modes[m].levels[d].Count; l++)
                    {
                        if (PlayerPrefs.HasKey(m + " " + d + " " + l))
                        {
                            modes[m].levels[d][l].locks = (LvlButton.LockState)PlayerPrefs.GetInt(m + " " + d + " " + l);
                        }
                    }
                }
            }

        }
        else
        {
            PlayerPrefs.SetInt("Opened", 1);
            Stars = 0;
            PlayerPrefs.SetInt("last mode", 0);
            PlayerPrefs.SetInt("id", 2);



            Stars = 0;
            id = 2;
            // First run: in every difficulty, level 0 is saved as open and level 1 as ad_open, so
            // each difficulty needs at least two levels.
            for (int m = 0; m < modes.Length; m++)
            {
                for (int d = 0; d < modes[m].levels.Length; d++)
                {
                    modes[m].levels[d][0].SaveLvl(LvlButton.LockState.open);
                    modes[m].levels[d][1].SaveLvl(LvlButton.LockState.ad_open);
                }
            }
        }
    }

    public static void SaveLvl(int scene, LvlButton.LockState LS)
    {
        // Only scenes 2 to lastScene-1 map to levels. With 50 levels, lastScene is 52, so scene 51
        // is the last one accepted.
        if (scene < 2 || scene >= Mode.lastScene) { return; }
        levelID lvlp = Mode.scenetoID[scene];
        LvlButton.LockState state = GM.modes[lvlp.mode].levels[lvlp.diffculty][lvlp.number].locks;
        // Relies on the numeric order of LockState: a request at or below the current state is
        // ignored.
        if (LS <= state) { return; }
        GM.modes[lvlp.mode].levels[lvlp.diffculty][lvlp.number].SaveLvl(LS);
    }

    public static void AddStars(int extra)
    {
        Stars += extra;
        PlayerPrefs.SetInt("stars", Stars);
    }

    /// <summary>
    /// Counts countDown down from 60 once per second, then sets Lives back to 12 without writing it
    /// to PlayerPrefs.
    /// </summary>
    IEnumerator GainLifeCountDown()
    {
        countDown = 60;
        for (int i = 0; i < 60 ; i++)
        {
            yield return new WaitForSeconds(1);
            countDown--;
        }
        Ad_Manager.Lives = 12;
    }
}
