/*
 * A level-select button that shows a level's lock state and starts the level, or the matching ad,
 * when pressed. It shows the level number when open, a lock sprite otherwise, a Done mark, and a
 * background colour per state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvlButton : MonoBehaviour
{
    public level lvl;

    public Sprite[] Sp = new Sprite[2];
    public Color[] ColList = new Color[4];

    /// <summary>
    /// The order matters: setState compares states as integers, and the integer also indexes
    /// ColList, so there must be four colours.
    /// </summary>
    public enum LockState
    {
        locked,
        ad_open,
        open,
        Done
    }

    void Start()
    {
        if (lvl.locks == LockState.Done || lvl.locks == LockState.open)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(false);
            // The shown number is the scene index minus one.
            transform.GetChild(0).GetComponent<Text>().text = lvl.scene - 1 + "";

            if (lvl.locks == LockState.Done)
                transform.GetChild(2).gameObject.SetActive(true);

        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(true);
            if (lvl.locks == LockState.locked)
                transform.GetChild(1).GetComponent<Image>().sprite = Sp[0];
            else
                transform.GetChild(1).GetComponent<Image>().sprite = Sp[1];
        }

        GetComponent<Image>().color = ColList[(int)lvl.locks];
    }
    public void setState(LockState LS)
    {
        // States only move forward: a Done button asked to become open is left as it is, and an
        // equal state is skipped too.
        if (LS <= lvl.locks)
            return;
        lvl.SaveLvl(LS);
        if (LS == LockState.Done || LS == LockState.open)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(0).GetComponent<Text>().text = lvl.scene - 1 + "";

            if (LS == LockState.Done)
                transform.GetChild(2).gameObject.SetActive(true);

        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(true);
            if (LS == LockState.locked)
                transform.GetChild(1).GetComponent<Image>().sprite = Sp[0];
            else
                transform.GetChild(1).GetComponent<Image>().sprite = Sp[1];
        }

        GetComponent<Image>().color = ColList[(int)LS];
    }
    public void play()
    {
        if (lvl.locks == LockState.Done || lvl.locks == LockState.open)
        {
            // With no lives, pressing an open level shows the life ad instead of loading.
            if (Ad_Manager.Lives <= 0)
            {
                Ad_Manager.Show_LifeGain_ad();
                return;
            }
            PlayerPrefs.SetInt("id", GameManager.id);
            GameManager.play(lvl.scene);
        }
        else if(lvl.locks == LockState.ad_open)
        {
            // The parent and sibling index let the ad code find this button again once the ad
            // unlocks the level.
            Ad_Manager.Show_UnlockLvl_Ad(lvl.scene, transform.parent, transform.GetSiblingIndex());
        }
    }
}
