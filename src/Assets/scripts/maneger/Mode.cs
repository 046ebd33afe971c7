/*
 * Holds the level tree. Each Mode keeps three difficulty lists of level objects and registers
 * every level in static maps between scene numbers and levelIDs. Scene numbers come from the
 * shared counter lastScene, which starts at 2 and increases by one per level across all modes;
 * modeNum numbers the modes in the order they are built. Each level saves its lock state in
 * PlayerPrefs under a "mode difficulty number" key.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mode
{
    public List<level>[] levels = new List<level>[3];
    public static int modeNum = 0;
    public static int lastScene = 2;
    public static Dictionary<int, levelID> scenetoID = new Dictionary<int, levelID>();
    public static Dictionary<levelID, int> idtoScene = new Dictionary<levelID, int>();
    /// <summary>
    /// levelsNum needs three counts. Names are taken in order across the difficulties, so
    /// levelNames needs at least as many entries as the counts add up to.
    /// </summary>
    public Mode(int[] levelsNum, string[] levelNames)
    {
        levels[0] = new List<level>();
        levels[1] = new List<level>();
        levels[2] = new List<level>();
        int c = 0;
        for (int d = 0; d < 3; d++)
        {
            for (int l = 0; l < levelsNum[d]; l++)
            {
                levelID id = new levelID(modeNum, d, l);
                levels[d].Add(new level(levelNames[c], lastScene, id));
                scenetoID.Add(lastScene, id);
                idtoScene.Add(id, lastScene);
                lastScene++;
                c++;
            }
        }
        modeNum++;
    }

    public int Count()
    {
        return levels[0].Count + levels[1].Count + levels[2].Count;
    }
}
[System.Serializable]
public class level
{
    public string name { get; set; }
    public int scene { get;  set; }
    public levelID id { get;  set; }
    public LvlButton.LockState locks { get; set; }
    public level(string name, int scene, levelID id)
    {
        this.name = name;
        this.scene = scene;
        this.id = id;
        locks = LvlButton.LockState.locked;
    }
    public void loadscene()
    {
        GameManager.id = scene;
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }
    public void SaveLvl(LvlButton.LockState LS)
    {
        // Only raises the state: a value at or below the current one is ignored and nothing is
        // written.
        if (LS <= locks) { return; }
        locks = LS;
        UnityEngine.PlayerPrefs.SetInt(id.mode + " " + id.diffculty + " " + id.number, (int)locks);

    }
    public void loadLvl()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved level loads as the
        // LockState whose value is 0.
        locks = (LvlButton.LockState)UnityEngine.PlayerPrefs.GetInt(id.mode + " " + id.diffculty + " " + id.number);
    }
}
/// <summary>
/// Used as a Dictionary key in Mode; the default struct equality compares all three fields.
/// </summary>
public struct levelID
{
    public int mode;
    public int diffculty;
    public int number;
    public levelID(int mode, int diffculty, int number)
    {
        this.mode = mode;
        this.diffculty = diffculty;
        this.number = number;
    }
}
