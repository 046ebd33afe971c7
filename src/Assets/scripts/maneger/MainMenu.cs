/*
 * Drives the main menu UI using state held by GameManager. ShowList activates one child panel and
 * hides the others; when it shows the first panel, it also restarts the number animation and the
 * ring animations. Store_list and build_List destroy and re-create their buttons from
 * GameManager's items and from the chosen mode's levels, then size and place the level lists based
 * on the level counts. The volume sliders set the static Musicb and Soundb, and play shows a
 * life-gain ad instead of loading a level when no lives remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject Golist;
    public GameObject PGolist;
    public float Delay;
    public GameObject DancingNum;
    public GameObject RingsFather;
    public GameObject MusicButton;
    public GameObject SoundButton;
    public GameObject Modes_List;
    public GameObject Levels_Buttons;
    public GameObject Store_List;
    public GameObject lvls_Finished;
    public Text MoneyText;
    public GameObject Store_Buttons;
    public Text LivesText;
    private GameManager GM;
    private Mode[] modes;
    private item[] items;
    public static float Musicb = 1;
    public static float Soundb = 1;
    
    // Use this for initialization
    void Start()
    {
        // Requires GameManager's Awake to have run already. modes and items refer to GameManager's
        // own arrays, so changes made there show up here.
        GM = GameManager.GM;
        modes = GM.modes;
        items = GM.items;
        Update_dancingNum();
        MusicButton.transform.GetChild(0).GetComponent<Scrollbar>().value = Musicb;
        SoundButton.transform.GetChild(0).GetComponent<Scrollbar>().value = Soundb;
        LivesText.text = Ad_Manager.Lives.ToString();
        GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioSource>().volume = Musicb;
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Update_dancingNum()
    {
        // Shows id-1 as three digits: hundreds, tens and ones. Scene 27 gives 26, shown as 0, 2,
        // 6, so scene 2, the first level, shows as 001.
        DancingNum.transform.GetChild(0).GetComponent<Text>().text = (((GameManager.id - 1) / 100)).ToString();
        DancingNum.transform.GetChild(1).GetComponent<Text>().text = (((GameManager.id - 1) % 100) / 10).ToString();
        DancingNum.transform.GetChild(2).GetComponent<Text>().text = ((GameManager.id - 1) % 10).ToString();
    }
    IEnumerator colorSwitch()
    {
        yield return new WaitForSeconds(Delay);
    }

    public void ShowList(int child)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (i == child)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (child==0)
        {
            StartCoroutine(DancingNum.GetComponent<DancingNum>().NumberJump());
            // Replaces the DancingText on the first two ring children so each animation restarts
            // with cur set to its index and time 1.5. Destroying immediately keeps only the new
            // component on each object.
            for (int i = 0; i < 2; i++)
            {
                DestroyImmediate(RingsFather.transform.GetChild(i).GetComponent<DancingText>());

                DancingText d = RingsFather.transform.GetChild(i).gameObject.AddComponent<DancingText>();
                d.cur = i;
                d.time = 1.5f;
            }
        }
    }
    public void Switch_Music(float f)
    {
        Musicb = f;
        GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioSource>().volume = f;
    }

    /// <summary>
    /// AudioManager reads Soundb when it starts each clip, so a change affects only sounds played
    /// afterwards.
    /// </summary>
    public void Switch_Sound(float f)
    {
        Soundb = f;
    }

    public void play()
    {
        // With zero or fewer lives, no scene is loaded; the life-gain ad is offered instead.
        if (Ad_Manager.Lives <= 0) { Ad_Manager.Show_LifeGain_ad(); return; }
        GameManager.play();
    }

    public void Store_list()
    {
        // DestroyImmediate lets childCount drop on each pass; a deferred destroy would never end
        // this loop.
        while (Store_List.transform.childCount != 0)
        {
            DestroyImmediate(Store_List.transform.GetChild(0).gameObject);
        }

        for (int i = 0; i < items.Length; i++)
        {
            GameObject go = Instantiate(Store_Buttons);
            go.transform.SetParent(Store_List.transform);
            go.GetComponent<Item_button>().it = items[i];
            go.GetComponent<Item_button>().id = i;
            go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Skins/ball " + i);

            // The scale is reset to 1 after SetParent, because reparenting keeps the world scale
            // and that can change the local scale.
            go.transform.localScale = new Vector3(1,1,1);
            go.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite= Resources.Load<Sprite>("Skins/ball " + i);
            // An unlocked item shows its skin in child 0. A locked item shows child 1 with its
            // price.
            if (items[i].unlocked)
            {
                go.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                go.transform.GetChild(1).gameObject.SetActive(true);
                go.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = items[i].price+"";
            }
        }
        Update_Money();
        // Marks the selected skin through child 2 of the button at index Selected. This depends on
        // the buttons being created in item order and on Selected being less than items.Length.
        Store_List.transform.GetChild(GameManager.Selected).GetChild(2).gameObject.SetActive(true);
    }

    public void build_List(int n)
    {
        Debug.Log(0);
        float levelsize = 135;
        int cn=0;
        // Counts Done levels across all three difficulties for the finished/total display.
        for (int k = 0; k < 3; k++)
        {
            for (int i = 0; i < modes[n].levels[k].Count; i++)
            {
                Debug.Log(modes[n].levels[k][i].locks);
                if (modes[n].levels[k][i].locks == LvlButton.LockState.Done) { cn++; }
            }
        }
        Debug.Log(1);
        lvls_Finished.transform.GetChild(0).GetComponent<Text>().text =cn.ToString();
        lvls_Finished.transform.GetChild(2).GetComponent<Text>().text = modes[n].Count().ToString();

        // Content height is 840 plus 135 for each extra row of four. With 50 levels, that is
        // ceil(12.5) = 13 rows, so 840 + 135 × 12 = 2460.
        Modes_List.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 840 + levelsize * (Mathf.Ceil(modes[n].Count() / 4f) - 1));

        // Children 1 to 3 of Modes_List are the difficulty sections, each with its button grid at
        // child 1; the grids are emptied before they are rebuilt.
        for (int i = 1; i < 4; i++)
        {
            while (Modes_List.transform.GetChild(i).GetChild(1).childCount != 0)
            {
                DestroyImmediate(Modes_List.transform.GetChild(i).GetChild(1).GetChild(0).gameObject);
            }
        }
        Debug.Log(2);
        for (int i = 1; i < 4; i++)
        {
            Transform list = Modes_List.transform.GetChild(i).GetChild(1);
            for (int j = 0; j < modes[n].levels[i-1].Count; j++)
            {
                GameObject go=Instantiate(Levels_Buttons);
                go.transform.SetParent(list.transform);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.GetComponent<LvlButton>().lvl = modes[n].levels[i-1][j];
            }
        }
        
        // The second section is placed below the first by 481 plus the first difficulty's rows
        // times 135. Twenty levels give 5 rows, so y is -(481 + 675) = -1156.
        Modes_List.transform.GetChild(2).GetComponent<RectTransform>().localPosition = new Vector3( Modes_List.transform.GetChild(2).GetComponent<RectTransform>().localPosition.x,
                    (-1) * (481 + Mathf.CeilToInt((float)modes[n].levels[0].Count /4) * levelsize), 0);

        // The third section's offset uses the first two counts together. With 20 and 20 levels,
        // this is 581 + 40/4 × 135 = 1931, so y is -1931.
        Modes_List.transform.GetChild(3).GetComponent<RectTransform>().localPosition = new Vector3(Modes_List.transform.GetChild(3).GetComponent<RectTransform>().localPosition.x,
          (-1) * (581 + Mathf.CeilToInt(modes[n].levels[1].Count + modes[n].levels[0].Count) / 4f * levelsize), 0);

    }
    public void show_Diffculty(int i)
    {
        Debug.Log((i - 1) * 781 + 633);
        // Scrolls to difficulty section i: i = 1 gives y 118, i = 2 gives 899, and i = 3 gives
        // 1680.
        Modes_List.GetComponent<RectTransform>().localPosition = new Vector3(0, ((i - 1) * 781 + 633) - 515, 0);
    }

    public void Update_Money()
    {
        MoneyText.text = GameManager.Stars.ToString();
    }
}
