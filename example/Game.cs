// The host's part, as Unity would play it: builds in code the scenes the scripts expect (Unity's scene files are not
// written; one map stands in for all 50 levels), runs the frames on the engine stand-in and takes a player's commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    static void Main()
    {
        // Setup must run first: it fills Engine.scenes, and LoadScene only records the index. The
        // scene is built at the end of the next Engine.Frame, so the first Frame below builds
        // scene 0 and wakes its objects.
        Setup();
        // Loads the saved values from this file if it exists. Each later PlayerPrefs.SetInt
        // rewrites the whole file, so progress carries over between runs.
        PlayerPrefs.Use("playerprefs.txt");
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        // One command per input line, read until end of input. Pieces are split on spaces with
        // empty ones dropped, so "tap  a  b" reads as three words. An empty line becomes an empty
        // array and gets the "unknown command" reply.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Errors from parsing or from a tapped method are printed and the loop goes on.
                // InnerException unwraps the TargetInvocationException that MethodInfo.Invoke
                // raises, so the script's own message is shown.
                Console.WriteLine((e.InnerException ?? e).Message);
            }
        }
    }

    static void Command(string[] w)
    {
        // "wait 1" runs Math.Round(1 / 0.02) = 50 frames at the default fixedDeltaTime, and "wait
        // 0.005" runs none. "tilt x y" sets acceleration with z 0. "ad" only accepts the three
        // lower-case words, which Enum.Parse maps ignoring case, and the result applies to videos
        // shown from then on.
        if (w.Length == 2 && w[0] == "wait")
            Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
        else if (w.Length == 3 && w[0] == "tilt")
            Input.acceleration = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
        else if ((w.Length == 3 || w.Length == 4) && w[0] == "tap")
            Tap(w[1], w[2], w.Length == 4 ? w[3] : null);
        else if (w.Length == 2 && w[0] == "ad" && new[] { "finished", "skipped", "failed" }.Contains(w[1]))
            Advertisement.outcome = Enum.Parse<ShowResult>(w[1], true);
        else if (w.Length == 1 && w[0] == "show")
            Show();
        else
            Console.WriteLine("unknown command: " + string.Join(" ", w));
    }

    // Names from a root object, '/' between them; a number picks the child at that index.
    public static GameObject Find(string path)
    {
        // The first name is matched only among root objects, and the first one made wins. Prefabs
        // are not in Engine.objects, so they are never found. For example,
        // "Menu/Levels/Modes_List/1" gives the Easy section, because index 0 is its Title label.
        string[] names = path.Split('/');
        GameObject go = Engine.objects.Find(g => g.transform.parent == null && g.name == names[0]);
        foreach (string name in names.Skip(1))
        {
            Transform t = go?.transform;
            // A missing object at any step ends the search with null; so does a root name that
            // matches nothing.
            if (t == null) return null;
            Transform[] children = Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
            // A segment made only of digits is always read as an index, never as a name. An index
            // past the end gives null.
            go = (int.TryParse(name, out int i) ? children.ElementAtOrDefault(i) : children.FirstOrDefault(c => c.gameObject.name == name))?.gameObject;
        }
        return go;
    }

    // What a Button or Scrollbar wired in the scene does: calls method on the script of the active object at path that has it.
    public static void Tap(string path, string method, string arg = null)
    {
        GameObject go = Find(path);
        // Only an active object counts. The script chosen is the first MonoBehaviour on it whose
        // type has a method of that name, public or not.
        MonoBehaviour script = go != null && go.activeInHierarchy ? go.GetComponents<MonoBehaviour>().FirstOrDefault(m => Method(m, method) != null) : null;
        if (script == null)
        {
            Console.WriteLine("no active object at " + path + " with " + method);
            return;
        }
        MethodInfo m = Method(script, method);
        // Only the first parameter is filled. A method that takes more than one cannot be tapped,
        // since Invoke then throws on the argument count and Main prints the error.
        Type type = m.GetParameters().FirstOrDefault()?.ParameterType;
        // A GameObject parameter takes the object at path arg, and a Component parameter takes
        // that type's component on it, or null if either is missing. Anything else is converted
        // with the invariant culture, so "0.5" gives 0.5f. A value-type parameter with no arg
        // makes Convert.ChangeType throw.
        object value = type == null ? null : type == typeof(GameObject) ? Find(arg) : typeof(Component).IsAssignableFrom(type) ? Find(arg)?.GetComponent(type) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        m.Invoke(script, type == null ? null : new[] { value });
    }

    static MethodInfo Method(MonoBehaviour script, string name)
    {
        // Looks up instance methods on the script's runtime type, public or not. Private methods
        // of base classes are not searched.
        return script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    static void Show()
    {
        // Lists every active object in creation order. Each gets one line, from the first of these
        // it has: an enabled Text with its string, an enabled Image with a sprite, or a
        // SpriteRenderer with a sprite, shown with its world position to two decimals. Objects
        // with none of these are left out.
        Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (text != null && text.enabled)
                Console.WriteLine(Path(go) + ": " + text.text);
            else if (image?.sprite != null && image.enabled)
                Console.WriteLine(Path(go) + " [" + image.sprite.name + "]");
            else if (sprite?.sprite != null)
                Console.WriteLine(Path(go) + " (" + go.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + go.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture) + ") [" + sprite.sprite.name + "]");
        }
    }

    static string Path(GameObject go)
    {
        Transform t = go.transform, parent = t.parent;
        if (parent == null) return go.name;
        // When siblings share a name, the sibling index stands in for it; the three "Digit"
        // children under the menu's Level object print as Menu/Home/Level/0, /1 and /2. These
        // paths can be fed back to tap. Root names are never indexed, so two roots with the same
        // name print the same path, and Find resolves both to the first.
        bool shared = Enumerable.Range(0, parent.childCount).Count(i => parent.GetChild(i).gameObject.name == go.name) > 1;
        return Path(parent.gameObject) + "/" + (shared ? t.GetSiblingIndex().ToString() : go.name);
    }

    public static void Setup()
    {
        Screen.width = 720;
        Application.version = "1.0.3";
        // Scene 0 is a single object whose LoadSceneAfterTime script has time set to 2.
        Engine.scenes[0] = () => Make("Splash", null, typeof(LoadSceneAfterTime)).GetComponent<LoadSceneAfterTime>().time = 2;
        Engine.scenes[1] = Menu;
        // Build indices 2 to 51 all use the same builder, so every level gets the same map.
        for (int i = 2; i < 52; i++)
            Engine.scenes[i] = Level;
        GameObject black = Make("AllBlack", null);
        Make("Black", black.transform, typeof(Image));
        // These objects are made outside any scene. Engine.Prefab takes them out of
        // Engine.objects, so the first Load does not destroy them and they receive no messages;
        // they only serve as Resources assets.
        Resources.assets["Prefabs/AllBlack"] = Engine.Prefab(black);
        Resources.assets["Prefabs/Ad_UI"] = Engine.Prefab(Make("Ad_UI", null));
        for (int i = 0; i < 3; i++)
            Resources.assets["Skins/ball " + i] = new Sprite { name = "Skins/ball " + i };
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // The constructor adds the object and its components to Engine.objects before the parent
        // is set. While a scene is being built, Wake does nothing, so Awake only runs once the
        // whole scene is complete.
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Label(string name, Transform parent, string text = "")
    {
        GameObject go = Make(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    static GameObject Picture(string name, Transform parent, string sprite, params Type[] components)
    {
        GameObject go = Make(name, parent, components.Append(typeof(Image)).ToArray());
        // A null sprite name leaves the Image without a sprite, so Show skips the object.
        go.GetComponent<Image>().sprite = sprite == null ? null : new Sprite { name = sprite };
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // During a scene build this only clears activeSelf. A hidden object's scripts are not
        // woken until it is activated.
        go.SetActive(false);
        return go;
    }

    // Scene 1: the managers, and MainMenu whose children are the panels home, level list, store and settings.
    static void Menu()
    {
        GameObject manager = Make("GameManager", null, typeof(GameManager));
        // FindGameObjectWithTag returns the first active object carrying the tag, so each of these
        // tags is given to a single object.
        manager.tag = "GameController";
        manager.GetComponent<GameManager>().modes = new Mode[1];
        // Three items priced 0, 5 and 100, one for each Skins/ball sprite registered in Setup.
        manager.GetComponent<GameManager>().items = new[] { new item { price = 0 }, new item { price = 5 }, new item { price = 100 } };
        GameObject sound = Make("SoundManager", null, typeof(AudioSource), typeof(AudioManager));
        sound.tag = "SoundManager";
        // Six clips, named "sound 0" to "sound 5", each one second long.
        sound.GetComponent<AudioManager>().sounds = Enumerable.Range(0, 6).Select(i => new AudioClip { name = "sound " + i, length = 1 }).ToArray();
        sound.GetComponent<AudioManager>().Ago = Engine.Prefab(Make("Player", null, typeof(AudioSource)));
        Make("Ad_Manager", null, typeof(Ad_Manager));

        GameObject menu = Make("Menu", null, typeof(MainMenu));
        menu.tag = "MainMenu";
        MainMenu mm = menu.GetComponent<MainMenu>();
        Transform home = Make("Home", menu.transform).transform;
        // Only Home starts active; the Levels, Store and Settings panels are hidden until a script
        // activates them.
        Transform levels = Hidden(Make("Levels", menu.transform)).transform;
        Transform store = Hidden(Make("Store", menu.transform)).transform;
        Transform settings = Hidden(Make("Settings", menu.transform)).transform;

        mm.DancingNum = Make("Level", home, typeof(DancingNum));
        mm.DancingNum.GetComponent<DancingNum>().time = 1;
        mm.DancingNum.GetComponent<DancingNum>().NumberJumpDelay = 0.2f;
        // Three children sharing the name "Digit", which Show and tap address as /0, /1 and /2.
        for (int i = 0; i < 3; i++)
            Make("Digit", mm.DancingNum.transform, typeof(Text), typeof(Animator));
        mm.RingsFather = Make("Rings", home);
        for (int i = 0; i < 2; i++)
            Picture("Ring", mm.RingsFather.transform, "ring", typeof(DancingText)).GetComponent<DancingText>().time = 1.5f;
        mm.LivesText = Label("Lives", home).GetComponent<Text>();
        Make("Version", home, typeof(Text), typeof(setVersion));

        // Listing RectTransform in the types makes the object's transform a RectTransform rather
        // than a plain Transform.
        mm.Modes_List = Make("Modes_List", levels, typeof(RectTransform));
        Label("Title", mm.Modes_List.transform, "Levels");
        foreach (string difficulty in new[] { "Easy", "Medium", "Hard" })
        {
            Transform section = Make(difficulty, mm.Modes_List.transform, typeof(RectTransform)).transform;
            Label("Title", section, difficulty);
            Make("List", section, typeof(GridLayoutGroup), typeof(ScreenFit));
        }
        mm.lvls_Finished = Make("Finished", levels);
        Label("Done", mm.lvls_Finished.transform);
        Label("Of", mm.lvls_Finished.transform, "/");
        Label("Total", mm.lvls_Finished.transform);
        // Built as a root object, then turned into a prefab together with its Number, Lock and
        // hidden Done children. Sp holds two sprites and ColList four colours.
        GameObject button = Make("LevelButton", null, typeof(Image), typeof(LvlButton));
        button.GetComponent<LvlButton>().Sp = new[] { new Sprite { name = "lock" }, new Sprite { name = "ad lock" } };
        button.GetComponent<LvlButton>().ColList = new[] { new Color(0.5f, 0.5f, 0.5f, 1), new Color(1, 0.8f, 0, 1), new Color(1, 1, 1, 1), new Color(0, 1, 0, 1) };
        Label("Number", button.transform);
        Picture("Lock", button.transform, null);
        Hidden(Picture("Done", button.transform, "done"));
        mm.Levels_Buttons = Engine.Prefab(button);

        mm.Store_List = Make("Store_List", store, typeof(GridLayoutGroup), typeof(ScreenFit));
        mm.Store_List.GetComponent<ScreenFit>().store = true;
        mm.MoneyText = Label("Stars", store).GetComponent<Text>();
        // Skin button prefab: a hidden Ball picture, a hidden Locked part holding Price and its
        // own Ball, and a hidden Selected picture.
        GameObject skin = Make("SkinButton", null, typeof(Item_button));
        Hidden(Picture("Ball", skin.transform, null));
        GameObject locked = Hidden(Make("Locked", skin.transform));
        Label("Price", locked.transform);
        Picture("Ball", locked.transform, null);
        Hidden(Picture("Selected", skin.transform, "selected"));
        mm.Store_Buttons = Engine.Prefab(skin);

        mm.MusicButton = Make("Music", settings);
        // Each setting gets a Scrollbar child, whose value the scripts read and write.
        Make("Scrollbar", mm.MusicButton.transform, typeof(Scrollbar));
        mm.SoundButton = Make("Sound", settings);
        Make("Scrollbar", mm.SoundButton.transform, typeof(Scrollbar));
    }

    // Scenes 2 to 51: LevelManager, the canvas, and one map: tilt 1 0 rolls each ball into its ring, 0 1 rolls the sea
    // ball onto a purple spike, -1 0 rolls the yellow ball into the red laser beam.
    static void Level()
    {
        LevelManager lm = Make("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
        lm.gameObject.tag = "LevelManager";
        // Two, matching the two Ball calls below.
        lm.Balls_Number = 2;
        GameObject canvas = Make("Canvas", null, typeof(Ad_Manager), typeof(InGameUI_Manager));
        InGameUI_Manager ui = canvas.GetComponent<InGameUI_Manager>();
        ui.score = Make("Score", canvas.transform, typeof(Image));
        Label("Lives", ui.score.transform);
        ui.RealUI = Make("RealUI", canvas.transform);
        Label("Name", ui.RealUI.transform);
        GameObject number = Make("Number", ui.RealUI.transform);
        for (int i = 0; i < 3; i++)
            Label("Digit", number.transform);
        ui.pauseGo = Hidden(Label("Pause", canvas.transform, "Paused"));
        // The same End object is shared by InGameUI_Manager and LevelManager.
        Transform end = (ui.EndUI = lm.EndUI = Hidden(Make("End", canvas.transform))).transform;
        Label("Number", Label("Title", end).transform);
        Label("Stars", end);
        Hidden(Label("Retry", end, "Retry"));
        Hidden(Label("Next", end, "Next"));
        Transform noLives = Hidden(Make("OutOfLives", end)).transform;
        GameObject counter = Label("Countdown", noLives);
        counter.AddComponent<liveCounter>().son = true;
        Label("Seconds", counter.transform, "s");
        Label("Lives", noLives).AddComponent<LivesNum>();
        GameObject retry = Hidden(Label("Retry", noLives, "Retry"));
        Label("WatchVideo", noLives, "Watch a video for lives").AddComponent<changeButton>().Go = retry;
        Label("Menu", end, "Menu");
        Picture("Star", end, "star");
        Label("VideoAd", end, "Watch a video: +30 stars");
        Label("Continue", end, "Continue");

        MapBuilder map = Make("Map", null, typeof(MapBuilder)).GetComponent<MapBuilder>();
        map.mapsize = new Vector2(8, 6);
        map.Reload = true;
        map.walls = Engine.Prefab(Make("Wall", null, typeof(SpriteRenderer), typeof(BoxCollider2D)));
        map.walls.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "wall" };
        GameObject burst = Engine.Prefab(Make("Burst", null, typeof(ParticleSystem)));
        // The sea ball and its ring sit at y 1.5, and the yellow pair at y -1.5.
        Ball(colors.sea, 1.5f, burst);
        Ball(colors.yellow, -1.5f, burst);

        ColorChildren spikes = Make("Spikes", null, typeof(Animator), typeof(ColorChildren)).GetComponent<ColorChildren>();
        spikes.c1 = colors.purple;
        spikes.c2 = colors.cyan;
        // The Group1 spike sits at (-3, 2.3), above the sea ball's start at (-3, 1.5). In the
        // stub's box overlap test, the 0.2 ball and the 0.3 spike meet once their y values are
        // less than (0.2 + 0.3) / 2 = 0.25 apart, that is once the ball passes y 2.05.
        Spike(Make("Group1", spikes.transform).transform, new Vector3(-3, 2.3f, 0), false);
        Spike(Make("Group2", spikes.transform).transform, new Vector3(1, -2.4f, 0), true);

        Laser_Projector laser = Make("Laser", null, typeof(Animator), typeof(Laser_Projector)).GetComponent<Laser_Projector>();
        // At (-3.5, 0.5), left of the yellow ball's start at (-3, -1.5).
        laser.transform.position = new Vector3(-3.5f, 0.5f, 0);
        laser.color = colors.red;
        laser.multi = 1.2f;
        laser.lasers = new float[] { 0 };
        Make("Beams", laser.transform);
        Make("Light", Make("Head", laser.transform).transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "laser head" };
        GameObject beam = Make("LaserBeam", null);
        Make("Spark", beam.transform, typeof(ParticleSystem));
        GameObject ray = Make("Ray", beam.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LaserBeam));
        // A box 0.2 wide and 1 high. It is a trigger, so Physics2D.Raycast in the stub passes
        // through it.
        ray.transform.localScale = new Vector3(0.2f, 1, 1);
        ray.GetComponent<BoxCollider2D>().isTrigger = true;
        ray.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "laser" };
        // The prefab takes the Spark and Ray children with it.
        laser.laser_prefab = Engine.Prefab(beam);

        Rmap rmap = Make("Rmap", null, typeof(Rmap)).GetComponent<Rmap>();
        rmap.transform.position = new Vector3(1, 0, 0);
        rmap.color = colors.lemon;
        rmap.spriteI = 2;
        Make("Outer", rmap.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "circle" };
        Make("Inner", rmap.transform, typeof(SpriteRenderer), typeof(SpriteMask)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "circle" };
    }

    // A ball at x -3 and its ring at x 2.5, both at height y.
    static void Ball(colors color, float y, GameObject burst)
    {
        // The stub's collider is a box of the object's lossyScale, so this ball is 0.2 by 0.2. Its
        // Rigidbody2D is what lets its overlaps with rings, spikes and the ray send trigger
        // messages at all.
        GameObject ball = Make(color + "Ball", null, typeof(Rigidbody2D), typeof(Collider2D), typeof(TrailRenderer), typeof(RollingBall));
        ball.transform.position = new Vector3(-3, y, 0);
        ball.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        // A width curve of two default keyframes.
        ball.GetComponent<TrailRenderer>().widthCurve = new AnimationCurve(new Keyframe(), new Keyframe());
        ball.GetComponent<RollingBall>().color = color;
        ball.GetComponent<RollingBall>().DeathEffect = burst;
        Make("Skin", ball.transform, typeof(SpriteRenderer), typeof(Animator));
        GameObject ring = Make(color + "Ring", null, typeof(SpriteRenderer), typeof(Collider2D), typeof(ExitRing));
        // The ring is 0.5 wide. A ball at the same height overlaps it once |x - 2.5| < (0.2 + 0.5)
        // / 2 = 0.35, so from x 2.15 onward.
        ring.transform.position = new Vector3(2.5f, y, 0);
        ring.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        ring.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "ring" };
        ring.GetComponent<Collider2D>().isTrigger = true;
        ring.GetComponent<ExitRing>().c = color;
    }

    static void Spike(Transform group, Vector3 position, bool triggerActive)
    {
        // TriggerActive is true only for the spike in Group2.
        GameObject spike = Make("Spike", group, typeof(PolygonCollider2D), typeof(Spike));
        // Set after the parent, so this world position is converted into the group's local
        // coordinates. The group is a root at the origin with scale 1, so both are the same.
        spike.transform.position = position;
        spike.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        spike.GetComponent<PolygonCollider2D>().isTrigger = true;
        spike.GetComponent<Spike>().TriggerActive = triggerActive;
        Make("Sprite", spike.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite { name = "spike" };
    }
}
