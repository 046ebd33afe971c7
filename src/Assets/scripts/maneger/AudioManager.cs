/*
 * Keeps one persistent AudioManager in instance and plays clips by index. Each Play_sound spawns a
 * copy of Ago, plays sounds[n] at the MainMenu.Soundb volume, and destroys the copy once the clip
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {
    public static AudioManager instance;
    public AudioClip[] sounds;
    public GameObject Ago;
    void Start () {
        if(instance==null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        DontDestroyOnLoad(gameObject);
	}
    public void Play_sound(int n)
    {
        GameObject g = Instantiate(Ago);
        g.GetComponent<AudioSource>().clip=sounds[n];
        g.GetComponent<AudioSource>().volume = MainMenu.Soundb;
        g.GetComponent<AudioSource>().Play();
        Destroy(g, sounds[n].length);
    }
}
