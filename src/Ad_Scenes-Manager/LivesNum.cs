/*
 * Copies the Ad_Manager lives count into this object's Text on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesNum : MonoBehaviour
{
    Text text;
    void Awake()
    {
        text = GetComponent<Text>();
    }
    private void Update()
    {
        text.text = Ad_Manager.Lives + "";
    }
}
