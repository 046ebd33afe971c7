/*
 * Serializable shop entry holding a skin's price and its unlocked flag.
 */
using UnityEngine;

[System.Serializable]
public class item
{
    public int price;
    public bool unlocked;
}
