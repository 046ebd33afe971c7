/*
 * A store entry that either selects its item when it is unlocked or buys it with stars. Its id is
 * also the child index of its entry in the main menu's Store_List. Both the selection and the
 * purchase are saved to PlayerPrefs.
 */
using UnityEngine;

public class Item_button : MonoBehaviour
{
    public int id;
    public item it;
    /// <summary>
    /// Shared by every button; each Start looks it up again from the object tagged MainMenu.
    /// </summary>
    static MainMenu MM;
    void Start()
    {
        MM = GameObject.FindGameObjectWithTag("MainMenu").GetComponent<MainMenu>();
    }

    private void Update()
    {

    }
    public void use()
    {
        if (it.unlocked)
        {
            // Child 2 of a store entry is its selection marker; the old one is hidden before
            // Selected changes, so only one stays lit.
            MM.Store_List.transform.GetChild(GameManager.Selected).GetChild(2).gameObject.SetActive(false);
            GameManager.Selected = id;
            PlayerPrefs.SetInt("selected", id);
            MM.Store_List.transform.GetChild(id).GetChild(2).gameObject.SetActive(true);
        }
        else if (GameManager.Stars >= it.price)
        {
            GameManager.AddStars(-it.price);
            MM.Update_Money();
            it.unlocked = true;
            // The unlock is also written to GameManager's items list, so the purchase shows there
            // as well as on this button's item.
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().items[id].unlocked = true;
            PlayerPrefs.SetInt("item " + id,1);
            transform.GetChild(0).gameObject.SetActive(true);
            // Child 0 is turned on and child 1 off to show the bought state.
            transform.GetChild(1).gameObject.SetActive(false);
        }
    }
}
