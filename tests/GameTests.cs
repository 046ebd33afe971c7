/*
 * Drives the game scripts end to end under xUnit: it loads scenes, advances simulated time with
 * Engine.Run and Engine.Frame, sets Input.acceleration as the tilt, and calls UI handlers by name
 * through Game.Tap. It then asserts on objects found by hierarchy path, on the scripts' statics
 * and on PlayerPrefs. Every test begins from Start(null), which puts each captured static back to
 * its value at start and empties captured collections, so tests share no state. Because that state
 * is process-wide, the assembly attribute below turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the game does, through the scenes example/ builds, then the rules these rest on.
public class GameTests
{
    // The statics of the scripts and of the engine stand-in as the program starts.
    static readonly List<(FieldInfo field, object value)> initial = new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToList();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test and gives it a
    /// fresh game sitting in scene 0 with prefs held in memory.
    /// </summary>
    public GameTests()
    {
        Start(null);
    }

    // A new start of the program: statics as at start, the prefs kept in file (in memory for null), scene 0.
    static void Start(string file)
    {
        // Walks the list captured once at class load, so any static a test changed gets its
        // starting value back.
        foreach ((FieldInfo field, object value) in initial)
        {
            // Readonly fields are not reassigned; they keep their object and rely on the Clear
            // call below to drop what earlier tests stored in it.
            if (!field.IsInitOnly) field.SetValue(null, value);
            // Any other captured object with a public parameterless Clear, such as a List or
            // Dictionary, is emptied in place, while arrays are left as they are.
            if (!(value is Array)) value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
        }
        Game.Setup();
        // Passing the same path to a later Start is how a test relaunches the game with the
        // progress it saved, since every static has just been reset.
        PlayerPrefs.Use(file);
        SceneManager.LoadScene(0);
        // One frame runs so the splash scene's scripts have started before a test begins counting
        // time.
        Engine.Frame();
    }

    /// <summary>
    /// Build index 0 is the splash, 1 the menu, and 2 to 51 the levels, as the tests below show.
    /// </summary>
    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }
    /// <summary>
    /// Game.Find resolves a slash-separated child path; Get assumes the object exists, while Active
    /// treats a missing object as inactive through the null-conditional.
    /// </summary>
    static T Get<T>(string path) { return Game.Find(path).GetComponent<T>(); }
    static string Text(string path) { return Get<Text>(path).text; }
    /// <summary>
    /// Joins the texts of three children named path+0, path+1 and path+2, so the first level reads
    /// "0 0 1".
    /// </summary>
    static string Digits(string path) { return string.Join(" ", new[] { 0, 1, 2 }.Select(i => Text(path + i))); }
    static bool Active(string path) { return Game.Find(path)?.activeInHierarchy == true; }
    /// <summary>
    /// Indexes mode 0 by zero-based difficulty and then zero-based level number.
    /// </summary>
    static level Level(int difficulty, int number) { return GameManager.GM.modes[0].levels[difficulty][number]; }

    // From the menu, plays the level of that scene, past its fade-in.
    static void Play(int scene)
    {
        // The splash switches to the menu at about 2 seconds, so 3 seconds leaves the test in the
        // menu; the second 3 seconds covers the level's fade-in.
        Engine.Run(3);
        GameManager.play(scene);
        Engine.Run(3);
    }

    /// <summary>
    /// The tilt stays set after the call returns; only the next Start puts acceleration back.
    /// </summary>
    static void Roll(float x, float y, float seconds)
    {
        Input.acceleration = new Vector3(x, y, 0);
        Engine.Run(seconds);
    }

    [Fact]
    public void SplashLoadsTheMenuOnceItsTimeHasPassed()
    {
        // At 1.9 s the splash is still showing and at 2.1 s the menu is loaded, so the switch
        // falls between the two.
        Engine.Run(1.9f);
        Assert.Equal(0, Scene);
        Engine.Run(0.2f);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void BootOpensFirstLevelsThenProgressComesBack()
    {
        // The temp file is deleted again so Start finds no saved prefs, as on a first launch.
        string file = Path.GetTempFileName();
        File.Delete(file);
        Start(file);
        Play(2);
        // A fresh save opens level 0, puts level 1 behind a video, and locks level 2, in each of
        // the three difficulties.
        for (int d = 0; d < 3; d++)
            Assert.Equal(new[] { LvlButton.LockState.open, LvlButton.LockState.ad_open, LvlButton.LockState.locked }, GameManager.GM.modes[0].levels[d].Take(3).Select(l => l.locks));
        Assert.Equal(12, Ad_Manager.Lives);
        // Tilting right for 2 seconds finishes the first level and earns 5 stars, as in
        // BallsInTheirRingsWinTheLevel.
        Roll(1, 0, 2);
        Game.Tap("Canvas", "Back_to_MainMenu");
        Engine.Run(1);
        // After returning to the menu there is still a single GameController, so the manager does
        // not duplicate itself across scene loads.
        Assert.Single(Engine.objects, go => go.tag == "GameController");
        // The total becomes 5 + 7 = 12; the first "use" buys skin 1 for 5, leaving 7, and the
        // second selects it.
        GameManager.AddStars(7);
        Game.Tap("Menu", "ShowList", "2");
        Game.Tap("Menu", "Store_list");
        Engine.Frame();
        Game.Tap("Menu/Store/Store_List/1", "use");
        Game.Tap("Menu/Store/Store_List/1", "use");

        // Relaunching from the same file must bring back what was saved: 7 stars, skin 1 chosen,
        // and the first level done.
        Start(file);
        Engine.Run(3);
        // The file is removed before the asserts so it is gone even when one of them fails.
        File.Delete(file);
        Assert.Equal(7, GameManager.Stars);
        Assert.Equal(1, GameManager.Selected);
        Assert.True(GameManager.GM.items[1].unlocked);
        Assert.False(GameManager.GM.items[2].unlocked);
        Assert.Equal(new[] { LvlButton.LockState.Done, LvlButton.LockState.open, LvlButton.LockState.ad_open }, GameManager.GM.modes[0].levels[0].Take(3).Select(l => l.locks));
        // With level 0 done, the home screen shows level 2 as the current one.
        Assert.Equal("0 0 2", Digits("Menu/Home/Level/"));
    }

    [Fact]
    public void MainMenuShowsLevelLivesVersionAndSwitchesPanels()
    {
        Engine.Run(3);
        Assert.Equal("0 0 1", Digits("Menu/Home/Level/"));
        Assert.Equal("12", Text("Menu/Home/Lives"));
        Assert.Equal("v1.0.3", Text("Menu/Home/Version"));
        Assert.Equal(1, Get<Scrollbar>("Menu/Settings/Music/Scrollbar").value);
        // The colour of the level digits changes over time, so a second later it differs.
        Color before = Get<Text>("Menu/Home/Level/0").color;
        Engine.Run(1);
        Assert.NotEqual(before, Get<Text>("Menu/Home/Level/0").color);

        Game.Tap("Menu", "ShowList", "2");
        // ShowList takes a panel index in the order Home, Levels, Store, Settings and turns on
        // only that panel.
        Assert.Equal(new[] { false, false, true, false }, new[] { "Home", "Levels", "Store", "Settings" }.Select(p => Active("Menu/" + p)));
        Game.Tap("Menu", "ShowList", "0");
        Assert.True(Active("Menu/Home"));
        // Back on Home, the digit animators switch on one after another: digit 1 is still off at
        // once and digit 2 is on after half a second.
        Assert.False(Get<Animator>("Menu/Home/Level/1").enabled);
        Engine.Run(0.5f);
        Assert.True(Get<Animator>("Menu/Home/Level/2").enabled);
        // Ring 1 steps through ColorsList, from entry 1 to entry 2 within 1.5 seconds.
        Assert.Equal(GameManager.ColorsList[1], Get<Image>("Menu/Home/Rings/1").color);
        Engine.Run(1.5f);
        Assert.Equal(GameManager.ColorsList[2], Get<Image>("Menu/Home/Rings/1").color);
    }

    [Fact]
    public void VolumesAndOneSoundManagerPlayingClips()
    {
        Engine.Run(3);
        // Music volume goes to the SoundManager's own AudioSource, and sound volume goes to each
        // spawned Player clone (asserted below).
        Game.Tap("Menu", "Switch_Music", "0.3");
        Game.Tap("Menu", "Switch_Sound", "0.4");
        Assert.Equal(0.3f, Get<AudioSource>("SoundManager").volume);
        Play(2);
        Game.Tap("Canvas", "Back_to_MainMenu");
        Engine.Run(1);
        // A round trip through a level must leave exactly one SoundManager.
        Assert.Single(Engine.objects, go => go.tag == "SoundManager");
        AudioManager.instance.Play_sound(3);
        AudioSource player = Get<AudioSource>("Player(Clone)");
        Assert.Equal(AudioManager.instance.sounds[3], player.clip);
        Assert.Equal(0.4f, player.volume);
        // Each Player clone removes itself after playing, about 1.1 seconds later here.
        Engine.Run(1.1f);
        Assert.Null(Game.Find("Player(Clone)"));
    }

    [Fact]
    public void PlayLoadsTheCurrentLevelOrOffersTheLifeVideo()
    {
        Engine.Run(3);
        // With no lives, play stays in the menu and the life video runs with the ad outcome as at
        // start; it refills to 12 lives, so the next play loads scene 2.
        Ad_Manager.Lives = 0;
        Game.Tap("Menu", "play");
        Engine.Frame();
        Assert.Equal(1, Scene);
        Assert.Equal(12, Ad_Manager.Lives);
        Game.Tap("Menu", "play");
        Engine.Frame();
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void LevelListShowsEachLevelsState()
    {
        Engine.Run(3);
        // Marks easy level 3 done so the Finished counter and that button's Done mark have
        // something to show.
        Level(0, 3).SaveLvl(LvlButton.LockState.Done);
        Game.Tap("Menu", "ShowList", "1");
        Game.Tap("Menu", "build_List", "0");
        Game.Tap("Menu", "show_Diffculty", "2");
        Engine.Frame();
        // The lists hold 20, 20 and 10 buttons, which gives the total of 50.
        Assert.Equal(new[] { 20, 20, 10 }, new[] { "Easy", "Medium", "Hard" }.Select(d => Game.Find("Menu/Levels/Modes_List/" + d + "/List").transform.childCount));
        Assert.Equal("1", Text("Menu/Levels/Finished/Done"));
        Assert.Equal("50", Text("Menu/Levels/Finished/Total"));
        RectTransform list = Get<RectTransform>("Menu/Levels/Modes_List");
        // The expected height is 840 + 135 * 12 = 2460, and the position below is 781 + 633 - 515
        // = 899.
        Assert.Equal(840 + 135 * 12, list.sizeDelta.y);
        Assert.Equal(781 + 633 - 515, list.localPosition.y);
        string easy = "Menu/Levels/Modes_List/Easy/List/";
        Assert.Equal("1", Text(easy + "0/Number"));
        Assert.Equal("ad lock", Get<Image>(easy + "1/Lock").sprite.name);
        Assert.Equal("lock", Get<Image>(easy + "2/Lock").sprite.name);
        Assert.True(Active(easy + "3/Done"));
        // Numbers run on across difficulties, so the first medium button reads 21.
        Assert.Equal("21", Text("Menu/Levels/Modes_List/Medium/List/0/Number"));
    }

    [Fact]
    public void LevelButtonsLoadOpenLevelsAndUnlockByVideo()
    {
        Engine.Run(3);
        Game.Tap("Menu", "ShowList", "1");
        Game.Tap("Menu", "build_List", "0");
        Engine.Frame();
        string easy = "Menu/Levels/Modes_List/Easy/List/";
        // A skipped video leaves the level behind its video lock; only a finished one opens it.
        Advertisement.outcome = ShowResult.Skipped;
        Game.Tap(easy + "1", "play");
        Engine.Frame();
        Assert.Equal(LvlButton.LockState.ad_open, Level(0, 1).locks);
        Advertisement.outcome = ShowResult.Finished;
        Game.Tap(easy + "1", "play");
        Engine.Frame();
        Assert.Equal(LvlButton.LockState.open, Level(0, 1).locks);
        // Opening level 1 also moves level 2 from locked to ad_open, and that is saved under the
        // "0 0 2" key.
        Assert.Equal((int)LvlButton.LockState.ad_open, PlayerPrefs.GetInt("0 0 2"));
        Assert.Equal("2", Text(easy + "1/Number"));
        Assert.Equal("ad lock", Get<Image>(easy + "2/Lock").sprite.name);

        // A level button checks lives first: with none, the tap stays in the menu and refills the
        // lives, and the next tap loads easy level 1 as scene 3.
        Ad_Manager.Lives = 0;
        Game.Tap(easy + "1", "play");
        Engine.Frame();
        Assert.Equal(1, Scene);
        Assert.Equal(12, Ad_Manager.Lives);
        Game.Tap(easy + "1", "play");
        Engine.Frame();
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void StoreBuysWhatTheStarsCoverAndSelectsOwnedSkins()
    {
        Engine.Run(3);
        GameManager.AddStars(10);
        Game.Tap("Menu", "ShowList", "2");
        Game.Tap("Menu", "Store_list");
        Engine.Frame();
        string store = "Menu/Store/Store_List/";
        Assert.True(Active(store + "0/Selected"));
        Assert.Equal("5", Text(store + "1/Locked/Price"));
        // Skin 2 costs more than the 10 stars, so the tap changes nothing and it stays locked.
        Game.Tap(store + "2", "use");
        Assert.Equal(10, GameManager.Stars);
        Assert.True(Active(store + "2/Locked"));
        // Skin 1 costs 5: 10 - 5 = 5 stars, and both the new total and the "item 1" unlock are
        // written to prefs.
        Game.Tap(store + "1", "use");
        Assert.Equal("5", Text("Menu/Store/Stars"));
        Assert.Equal(5, PlayerPrefs.GetInt("stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("item 1"));
        Assert.True(Active(store + "1/Ball"));
        // Using an owned skin selects it, saves its index, and moves the Selected mark off skin 0.
        Game.Tap(store + "1", "use");
        Assert.Equal(1, PlayerPrefs.GetInt("selected"));
        Assert.True(Active(store + "1/Selected"));
        Assert.False(Active(store + "0/Selected"));
    }

    [Fact]
    public void LevelFadesInAndShowsItsNameNumberAndLives()
    {
        Engine.Run(3);
        // Scene 23 is level 22, so it has name 21, digits "0 2 2" and title 22.
        GameManager.play(23);
        Engine.Run(0.1f);
        // During the fade-in the time scale stays below 1 under a black overlay; once the fade is
        // over the scale is 1 and the overlay is gone.
        Assert.True(Time.timeScale < 1);
        Assert.NotNull(Game.Find("AllBlack(Clone)/Black"));
        Assert.Equal(GameManager.lvlNames[21], Text("Canvas/RealUI/Name"));
        Assert.Equal("0 2 2", Digits("Canvas/RealUI/Number/"));
        Assert.Equal("22", Text("Canvas/End/Title/Number"));
        Assert.Equal("12", Text("Canvas/Score/Lives"));
        // Only one of the video offer and the Continue button is active on the end panel.
        Assert.NotEqual(Game.Find("Canvas/End/VideoAd").activeSelf, Game.Find("Canvas/End/Continue").activeSelf);
        Engine.Run(3);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Find("AllBlack(Clone)"));
    }

    [Fact]
    public void BallTakesTheSkinAndRollsWithTheTilt()
    {
        Engine.Run(3);
        GameManager.Selected = 2;
        Play(2);
        // The ball takes the sprite of the selected skin and is tinted with its own colour.
        Assert.Equal("Skins/ball 2", Get<SpriteRenderer>("seaBall/Skin").sprite.name);
        Assert.Equal(GameManager.toColor(colors.sea), Get<SpriteRenderer>("seaBall/Skin").color);
        Assert.Equal(GameManager.toColor(colors.sea), Get<TrailRenderer>("seaBall").startColor);
        Assert.Equal(0.8f, Get<TrailRenderer>("seaBall").widthCurve.keys[1].value, 4);
        // A diagonal tilt of (0.5, -0.5) for 0.2 s leaves a velocity of 3.24 on each axis.
        Roll(0.5f, -0.5f, 0.2f);
        Assert.Equal(3.24f, Get<Rigidbody2D>("seaBall").velocity.x, 3);
        Assert.Equal(-3.24f, Get<Rigidbody2D>("seaBall").velocity.y, 3);
        Assert.True(Game.Find("seaBall").transform.position.x > -3);
    }

    [Fact]
    public void BallsInTheirRingsWinTheLevel()
    {
        Play(2);
        // A 2 second roll right brings both balls into their rings; balls and rings go, the next
        // level opens, and "id" holds its scene, 3.
        Roll(1, 0, 2);
        Assert.Null(Game.Find("seaBall"));
        Assert.Null(Game.Find("yellowRing"));
        Assert.Equal("Completed", Text("Canvas/End/Title"));
        Assert.Equal("5", Text("Canvas/End/Stars"));
        Assert.True(Active("Canvas/End/Next"));
        Assert.Equal(5, PlayerPrefs.GetInt("stars"));
        Assert.Equal(new[] { LvlButton.LockState.Done, LvlButton.LockState.open, LvlButton.LockState.ad_open }, GameManager.GM.modes[0].levels[0].Take(3).Select(l => l.locks));
        Assert.Equal(3, PlayerPrefs.GetInt("id"));
        Assert.Contains(Engine.objects, go => go.GetComponent<AudioSource>()?.clip == AudioManager.instance.sounds[5]);
    }

    /// <summary>
    /// Tilting up drives the sea ball onto a spike, and tilting left drives the yellow ball into
    /// the laser.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "seaBall")]
    [InlineData(-1, 0, "yellowBall")]
    public void SpikeOrLaserKillsABallAndALife(float x, float y, string killed)
    {
        Play(2);
        Roll(x, y, 1.5f);
        Assert.Null(Game.Find(killed));
        Assert.NotNull(Game.Find("Burst(Clone)"));
        Assert.Equal("Failed", Text("Canvas/End/Title"));
        Assert.True(Active("Canvas/End/Retry"));
        // One life is lost out of 12 and saved; Next with "false" reloads the level, so the killed
        // ball is back.
        Assert.Equal(11, PlayerPrefs.GetInt("lives"));
        Game.Tap("Canvas", "Next", "false");
        Engine.Frame();
        Assert.NotNull(Game.Find(killed));
    }

    [Fact]
    public void OutOfLivesCountsDownToTwelve()
    {
        Play(2);
        // At zero lives a failure stays at zero, hides Retry, and starts a countdown that is
        // between 55 and 60 after 1.5 s of play.
        Ad_Manager.Lives = 0;
        Roll(0, 1, 1.5f);
        Assert.Equal(0, Ad_Manager.Lives);
        Assert.False(Active("Canvas/End/Retry"));
        Assert.Equal("0", Text("Canvas/End/OutOfLives/Lives"));
        Assert.InRange(GameManager.countDown, 55, 60);
        Assert.Equal(GameManager.countDown + "", Text("Canvas/End/OutOfLives/Countdown"));
        Assert.True(Active("Canvas/End/OutOfLives/WatchVideo"));
        // Once the countdown has run out, lives are back at 12, the countdown text is off, and
        // Retry replaces the video button.
        Engine.Run(60);
        Assert.Equal("12", Text("Canvas/End/OutOfLives/Lives"));
        Assert.False(Get<Text>("Canvas/End/OutOfLives/Countdown").enabled);
        Assert.False(Active("Canvas/End/OutOfLives/WatchVideo"));
        Assert.True(Active("Canvas/End/OutOfLives/Retry"));
    }

    [Fact]
    public void TriggerActiveSpikeRisesAfterABallOfAnotherColourLeaves()
    {
        Play(2);
        GameObject spike = Game.Find("Spikes/Group2/Spike");
        // The spike starts flat with its collider off.
        Assert.Equal(0, spike.transform.localScale.y);
        Assert.False(spike.GetComponent<PolygonCollider2D>().enabled);
        spike.GetComponent<Spike>().color = colors.sea;
        // A ball leaving that matches the spike's colour does nothing; a ball of another colour
        // makes it rise, with the collider turning on between 0.48 and 0.78 s.
        Game.Tap("Spikes/Group2/Spike", "OnTriggerExit2D", "seaBall");
        Engine.Run(1);
        Assert.False(spike.GetComponent<Spike>().active);
        spike.GetComponent<Spike>().color = colors.cyan;
        Game.Tap("Spikes/Group2/Spike", "OnTriggerExit2D", "seaBall");
        Engine.Run(0.48f);
        Assert.False(spike.GetComponent<PolygonCollider2D>().enabled);
        Engine.Run(0.3f);
        Assert.True(spike.GetComponent<PolygonCollider2D>().enabled);
        Engine.Run(3);
        Assert.Equal(0.3f, spike.transform.localScale.y, 2);
    }

    [Fact]
    public void LaserColoursTogglesAndStretchesItsBeam()
    {
        Play(2);
        Color red = GameManager.toColor(colors.red);
        Assert.Equal(1, Game.Find("Laser/Beams").transform.childCount);
        Assert.Equal(red, Get<SpriteRenderer>("Laser/Head/Light").color);
        Assert.Equal(red, Get<ParticleSystem>("Laser/Beams/0/Spark").startColor);
        Assert.Equal(colors.red, Get<LaserBeam>("Laser/Beams/0/Ray").color);
        // The beam is 3.25 long: the sprite is 1.2 times that, the collider matches it, the ray
        // sits at half of it (-1.625), and the spark sits at its end.
        Assert.Equal(3.25f * 1.2f, Get<SpriteRenderer>("Laser/Beams/0/Ray").size.y, 3);
        Assert.Equal(3.25f, Get<BoxCollider2D>("Laser/Beams/0/Ray").size.y, 3);
        Assert.Equal(-1.625f, Game.Find("Laser/Beams/0/Ray").transform.localPosition.y, 3);
        Assert.Equal(-3.25f, Game.Find("Laser/Beams/0/Spark").transform.localPosition.y, 3);
        Animator animator = Get<Animator>("Laser");
        Assert.Equal(1, animator.GetInteger("Activation"));
        // Frames run until Activation leaves 1, with a cap of 300 so the loop cannot run forever;
        // it then holds -1 for about a second, moves to 0, and returns to 1 within a tenth of a
        // second.
        for (int i = 0; i < 300 && animator.GetInteger("Activation") == 1; i++)
            Engine.Frame();
        Assert.Equal(-1, animator.GetInteger("Activation"));
        Engine.Run(0.96f);
        Assert.Equal(-1, animator.GetInteger("Activation"));
        Engine.Run(0.06f);
        Assert.Equal(0, animator.GetInteger("Activation"));
        Engine.Run(0.1f);
        Assert.Equal(1, animator.GetInteger("Activation"));
    }

    [Fact]
    public void MapPiecesColourTheirParts()
    {
        Play(2);
        Assert.False(Get<Animator>("Spikes").GetBool("Reverse"));
        Assert.Equal(1, Get<Animator>("Spikes").GetFloat("speed"));
        Assert.Equal(GameManager.toColor(colors.purple), Get<SpriteRenderer>("Spikes/Group1/Spike/Sprite").color);
        Assert.Equal(colors.cyan, Get<Spike>("Spikes/Group2/Spike").color);
        Assert.Equal(GameManager.toColor(colors.lemon), Get<SpriteRenderer>("Rmap/Inner").color);
        Assert.Equal(2, Get<SpriteRenderer>("Rmap/Outer").sortingOrder);
        Assert.Equal(3, Get<SpriteMask>("Rmap/Inner").frontSortingOrder);
        Assert.Equal(1, Get<SpriteMask>("Rmap/Inner").backSortingOrder);
        // A size of 2 scales the outer sprite to 2 and the inner one to 1.82 on the next frame.
        Get<Rmap>("Rmap").size = 2;
        Engine.Frame();
        Assert.Equal(2, Game.Find("Rmap/Outer").transform.localScale.x);
        Assert.Equal(1.82f, Game.Find("Rmap/Inner").transform.localScale.y, 4);
    }

    [Fact]
    public void MapBuilderRebuildsTheGridAndDrawsItsGizmos()
    {
        Play(2);
        MapBuilder map = Get<MapBuilder>("Map");
        Assert.Equal(4, map.transform.childCount);
        // Cuts of (1, 2) plus the Reload flag rebuild the grid on the next frame and clear the
        // flag, leaving 4 * 2 + 3 * 3 = 17 children.
        map.mapCuts = new Vector2(1, 2);
        map.Reload = true;
        Engine.Frame();
        Assert.False(map.Reload);
        Assert.Equal(4 * 2 + 3 * 3, map.transform.childCount);
        Assert.Equal(new Vector3(-2, 3, 0), Game.Find("Map/Block i 0 0").transform.position);
        Assert.Equal(new Vector3(4.5f, 0.5f, 1), Game.Find("Map/Block i 0 0").transform.localScale);
        Assert.Equal(new Vector3(4, 2, 0), Game.Find("Map/Block j 2 2").transform.position);
        // OnDrawGizmos records four line segments; the first spans (0,0) to (8,6).
        Engine.Send(map.gameObject, "OnDrawGizmos");
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(8, 6, 0) }, Gizmos.drawn[0]);
        Assert.Equal(new[] { new Vector3(-4, 1, 0), new Vector3(4, 1, 0) }, Gizmos.drawn[1]);
        Assert.Equal(new[] { new Vector3(0, -3, 0), new Vector3(0, 3, 0) }, Gizmos.drawn[3]);
        Assert.Equal(4, Gizmos.drawn.Count);
    }

    [Fact]
    public void InLevelMenuPausesRestartsAndLeaves()
    {
        Play(2);
        // While paused, the tilt does not move the ball and the Pause panel shows.
        Game.Tap("Canvas", "pause", "true");
        Vector3 at = Game.Find("seaBall").transform.position;
        Roll(1, 0, 1);
        Assert.Equal(at, Game.Find("seaBall").transform.position);
        Assert.True(Active("Canvas/Pause"));
        Game.Tap("Canvas", "pause", "false");
        Engine.Run(2.2f);
        Assert.Null(Game.Find("seaBall"));
        // Once the level has ended (the ball is in its ring), pausing does nothing: the time scale
        // stays 1 and no panel appears.
        Game.Tap("Canvas", "pause", "true");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("Canvas/Pause"));
        Game.Tap("Canvas", "Next", "true");
        Engine.Frame();
        Assert.Equal(3, Scene);
        Game.Tap("Canvas", "Back_to_MainMenu");
        Engine.Frame();
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void LifeVideoSwapsTheButtonOnceLivesAreBack()
    {
        Play(2);
        Ad_Manager.Lives = 1;
        Roll(0, 1, 1.5f);
        // The video takes the path of the button to swap; after it, 12 lives are saved and Retry
        // replaces it.
        Game.Tap("Canvas", "GainLifeAd", "Canvas/End/OutOfLives/WatchVideo");
        Engine.Frame();
        Assert.Equal(12, PlayerPrefs.GetInt("lives"));
        Assert.True(Active("Canvas/End/OutOfLives/Retry"));
        Assert.False(Active("Canvas/End/OutOfLives/WatchVideo"));
    }

    [Theory]
    [InlineData(ShowResult.Finished, 60)]
    [InlineData(ShowResult.Skipped, 30)]
    [InlineData(ShowResult.Failed, 30)]
    public void RewardedVideoGivesStarsOnlyWhenFinished(ShowResult result, int stars)
    {
        Play(2);
        Roll(1, 0, 2);
        Advertisement.outcome = result;
        // The end panel shows 65 and swaps to Continue at once, but the stars are only added on
        // the next frame: 60 if the video finished and 30 otherwise, on top of the 5 already
        // earned.
        Game.Tap("Canvas", "Show_reward_Video");
        Assert.False(Game.Find("Canvas/End/VideoAd").activeSelf);
        Assert.True(Active("Canvas/End/Continue"));
        Assert.Equal("65", Text("Canvas/End/Stars"));
        Engine.Frame();
        Assert.Equal(stars + 5, GameManager.Stars);
        Assert.Equal(stars + 5, PlayerPrefs.GetInt("stars"));
    }

    [Fact]
    public void ScreenFitSizesTheGridsToTheScreen()
    {
        Engine.Run(3);
        Game.Tap("Menu", "ShowList", "2");
        GridLayoutGroup grid = Get<GridLayoutGroup>("Menu/Store/Store_List");
        // On the store grid, cells are 138 wide and spacing and side padding are 24.
        Assert.Equal(138, grid.cellSize.x, 3);
        Assert.Equal(24, grid.spacing.y, 3);
        Assert.Equal(24, grid.padding.left);
        Assert.Equal(24, grid.padding.right);
    }

    [Fact]
    public void LevelsMapToScenesAndBack()
    {
        Engine.Run(3);
        // Scenes 2 to 51 and level ids map to each other both ways; name index is scene - 2, and
        // the last scene is mode 0, difficulty 2, level 9.
        for (int scene = 2; scene < 52; scene++)
        {
            levelID id = Mode.scenetoID[scene];
            Assert.Equal(scene, Mode.idtoScene[id]);
            Assert.Equal(scene, Level(id.diffculty, id.number).scene);
            Assert.Equal(GameManager.lvlNames[scene - 2], Level(id.diffculty, id.number).name);
        }
        Assert.Equal(new levelID(0, 2, 9), Mode.scenetoID[51]);
    }

    [Fact]
    public void LevelStateNeverGoesDown()
    {
        Engine.Run(3);
        // A saved state never goes down: open after Done stays Done, and saves for scene 4 and
        // out-of-range scene 52 do not change level 2.
        Level(0, 2).SaveLvl(LvlButton.LockState.Done);
        Level(0, 2).SaveLvl(LvlButton.LockState.open);
        GameManager.SaveLvl(4, LvlButton.LockState.ad_open);
        GameManager.SaveLvl(52, LvlButton.LockState.Done);
        Assert.Equal((int)LvlButton.LockState.Done, PlayerPrefs.GetInt("0 0 2"));
        Game.Tap("Menu", "ShowList", "1");
        Game.Tap("Menu", "build_List", "0");
        Engine.Frame();
        // setState does not lower an open button to ad_open, so its lock stays hidden.
        Get<LvlButton>("Menu/Levels/Modes_List/Easy/List/0").setState(LvlButton.LockState.ad_open);
        Assert.Equal(LvlButton.LockState.open, Level(0, 0).locks);
        Assert.False(Active("Menu/Levels/Modes_List/Easy/List/0/Lock"));
    }

    [Fact]
    public void StarsOnlyForAFirstFinishByDifficultyAndTheLastLevelWraps()
    {
        // The last hard level gives 15 stars on a first finish, sets the next id back to scene 2,
        // and shows Retry in place of Next.
        Play(51);
        Roll(1, 0, 2);
        Assert.Equal(15, GameManager.Stars);
        Assert.Equal(2, GameManager.id);
        Assert.False(Active("Canvas/End/Next"));
        Assert.True(Active("Canvas/End/Retry"));
        // Finishing it again shows Completed but adds no stars.
        Game.Tap("Canvas", "Next", "false");
        Roll(1, 0, 5);
        Assert.Equal("Completed", Text("Canvas/End/Title"));
        Assert.Equal(15, GameManager.Stars);
    }

    [Fact]
    public void BallsPassRingsAndSpikesOfTheirOwnColour()
    {
        Play(2);
        // With the sea ring set to yellow, the sea ball rolls past it, while the yellow ball still
        // fills and removes the yellow ring.
        Get<ExitRing>("seaRing").c = colors.yellow;
        Get<Spike>("Spikes/Group1/Spike").color = colors.sea;
        Roll(1, 0, 1);
        GameObject ball = Game.Find("seaBall");
        Assert.True(ball.transform.position.x > 3);
        Assert.Null(Game.Find("yellowRing"));
        // With the spike recoloured to sea, the sea ball crosses it upward unharmed and the level
        // goes on.
        ball.transform.position = new Vector3(-3, 1.5f, 0);
        Roll(0, 1, 0.3f);
        Assert.True(ball.transform.position.y > 2.6f);
        Assert.False(LevelManager.instance.ended);
    }
}
