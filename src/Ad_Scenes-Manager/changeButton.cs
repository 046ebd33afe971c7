/*
 * Once any lives are available, shows Go and hides this object, which also stops this Update.
 */
using UnityEngine;

public class changeButton : MonoBehaviour
{
    public GameObject Go;
    private void Update()
    {
        if(Ad_Manager.Lives > 0)
        {
            Go.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
