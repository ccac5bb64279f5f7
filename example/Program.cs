/*
 * Builds the basketball scene through Host.Load, then reads console lines until input ends and
 * turns each line into an input event followed by a status line. BasketBallNew creates every
 * object the game scripts look up: pool, sounds, camera, hoop colliders, ball, player, UI windows,
 * HUD texts and touch input. Host reruns it on every reload. Press, Back and Swipe each inject
 * input and then advance frames, so the Show call that follows reports the scene after the game
 * has reacted. The tests call the same helpers and builder directly.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host's part: builds the scene BasketBallNew and turns typed lines into touches, buttons and the back key.
public static class Program {

    /// <summary>
    /// Window object names that Show reports. Each must match a name created in BasketBallNew.
    /// GameObject.Find returns only live objects, so a window counts as open only while it and its
    /// parents are active.
    /// </summary>
    static readonly string[] Windows = { "Home", "Mode", "GameComplete", "Pause", "Play", "Tutorial" };

    public static void Main() {
        Host.Load(BasketBallNew);
        // One frame runs Start and a first Update on every behaviour before the first status line,
        // so Show prints the state the game settles into rather than the freshly built scene.
        Host.Frame();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Splitting on spaces and dropping empty entries turns blank or space-only lines into
            // zero words, and those lines are skipped. For example, "swipe 0 320" gives three
            // words.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Swipe and wait read their numbers by position. A missing argument throws
            // IndexOutOfRangeException and a non-number throws FormatException, and either ends
            // Main. Any other first word is broadcast as a message name, so "OnTutorial" reaches
            // every live behaviour that has a parameterless OnTutorial.
            if (words[0] == "swipe")
                Swipe(Number(words[1]), Number(words[2]));
            else if (words[0] == "back")
                Back();
            else if (words[0] == "wait")
                Host.Wait(Number(words[1]));
            else
                Press(words[0]);
            Show();
        }
    }

    /// <summary>
    /// The message carries no argument, so MonoBehaviour.Call matches only methods with no
    /// parameters. The frame that follows lets Update and coroutines react before the caller
    /// inspects the scene.
    /// </summary>
    public static void Press(string button) {
        Host.Send(button);
        Host.Frame();
    }

    public static void Back() {
        // Escape stays in the key set for exactly one frame: it is added before Frame and removed
        // after. A script polling Input.GetKey therefore sees one press; if the key were left in,
        // every later frame would see it held.
        Host.keys.Add(KeyCode.Escape);
        Host.Frame();
        Host.keys.Remove(KeyCode.Escape);
    }

    /// <summary>
    /// The touch starts at the bottom centre (x = 240 on the 480-wide screen), moves in five equal
    /// steps with a frame after each, then releases. For example, Swipe(0, 320) puts the touch at y
    /// = 64, 128, 192, 256 and 320, sends OnDrag(0, 64) each time, then sends OnPress(false) and
    /// runs one more frame.
    /// </summary>
    public static void Swipe(float dx, float dy) {
        Host.touch = new Vector2(Screen.width / 2, 0);
        Host.Send("OnPress", true);
        for (int i = 1; i <= 5; i++) {
            Host.touch = new Vector2(Screen.width / 2 + dx * i / 5, dy * i / 5);
            Host.Send("OnDrag", new Vector2(dx / 5, dy / 5));
            Host.Frame();
        }
        Host.Send("OnPress", false);
        Host.Frame();
    }

    static float Number(string word) {
        // Invariant culture parses "0.5" the same way whatever the machine's locale is.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Show() {
        // Where(g => g) uses Object's implicit bool to drop names that Find did not return.
        // BallLeft and Time are children of the Play window, so they show only while Play is
        // active.
        var hud = new[] { "BallLeft", "Time" }.Select(GameObject.Find).Where(g => g).Select(g => g.name + " " + g.GetComponent<TextMesh>().text);
        // Player must stay live: otherwise Find returns null and reading its transform throws.
        Console.WriteLine("t={0:0.0}s | windows: {1} | HUD: {2} | score {3}, balls left {4}, player at {5}", Time.time,
            string.Join(" ", Windows.Where(w => GameObject.Find(w))), string.Join(", ", hud), BallScript.scoreCount, BallScript.BallLeft,
            GameObject.Find("Player").transform.position);
    }

    /// <summary>
    /// Fields set here are in place before any Awake runs, because Host.Reload wakes live objects
    /// only after this method returns. That is why the pool's Awake already sees poolName "Ball".
    /// </summary>
    public static void BasketBallNew() {
        new GameObject("PoolManager").AddComponent<SpawnPool>().poolName = "Ball";

        // The tests find the AudioController by this object name. Each AudioSource gets a named
        // clip, so playing one prints a line such as "Sound: hit".
        GameObject sounds = new GameObject("tk2dCamera0");
        AudioController audio = sounds.AddComponent<AudioController>();
        audio.mainSound = Sound(sounds, "main music");
        audio.hitSound = Sound(sounds, "hit");
        audio.missSound = Sound(sounds, "miss");
        Place(new GameObject("Main Camera"), 0, 7, -14).gameObject.AddComponent<MyCamera>();

        // The hoop is at (0, 10, 15). The Net trigger spans x -1..1, y 9.5..10.5 and z 14..16
        // around it, and the Otherthannet trigger sits above and behind it. The solid Floor is 2
        // high and centred at y = -1, so its top is at y = 0.
        Transform hoop = Place(new GameObject("Hoop"), 0, 10, 15);
        hoop.gameObject.AddComponent<Target>();
        Box("Net", 0, 10, 15, new Vector3(2, 1, 2), true);
        Box("Otherthannet", 0, 12, 16.5f, new Vector3(4, 3, 0.5f), true);
        Box("Floor", 0, -1, 0, new Vector3(500, 2, 500), false);

        // The ball is a template. It is kinematic, so Host never drops it, and it is made inactive
        // after its components are added, so it is neither woken at load nor found by name.
        GameObject ball = new GameObject("Ball");
        ball.AddComponent<BallScript>().ParticleEffect = Hidden(new GameObject("ParticleEffect"));
        ball.AddComponent<Rigidbody>().isKinematic = true;
        Hidden(ball);

        GameObject player = new GameObject("Player");
        player.tag = "BasketBallPlayer2";
        player.AddComponent<Animator>();
        player.AddComponent<Test>();
        BasketBallPlayer2 shooter = player.AddComponent<BasketBallPlayer2>();
        shooter.Target = hoop;
        shooter.ballRef = ball.transform;
        shooter.powerSlider = new GameObject("PowerSlider").AddComponent<UISlider>();
        // The hand is parented to the player, so moving the player shifts the hand by the same
        // offset through Transform.position's setter.
        shooter.initialBallTransform = Place(new GameObject("Hand"), 0, 6, 0);
        shooter.initialBallTransform.parent = player.transform;
        // Five shooting spots. The tests expect the player at the second one, (-4, 0, 2), after
        // the first basket.
        shooter.BBPlayerPositions = new[] {
            Place(new GameObject("Spot"), 0, 0, 0), Place(new GameObject("Spot"), -4, 0, 2), Place(new GameObject("Spot"), 4, 0, 2),
            Place(new GameObject("Spot"), -6, 0, 5), Place(new GameObject("Spot"), 6, 0, 5)
        };

        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        // Home starts active and every other window starts hidden. The Tutorial window is stored
        // as a GameObject; the others are stored as Transforms.
        ui.UI_Home = new GameObject("Home").transform;
        ui.UI_Mode = Hidden(new GameObject("Mode")).transform;
        ui.UI_GameComplete = Hidden(new GameObject("GameComplete")).transform;
        ui.UI_Pause = Hidden(new GameObject("Pause")).transform;
        ui.UI_Play = Hidden(new GameObject("Play")).transform;
        ui.Tute_Window = Hidden(new GameObject("Tutorial"));
        ui.RealPlayer = player.transform;

        LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.ballRef = ball.transform;
        level.BallLeft = new GameObject("BallLeft").AddComponent<TextMesh>();
        level.TimerControl = new GameObject("Time").AddComponent<TextMesh>();
        // The chained assignment parents both HUD texts to the Play window, so they stop being
        // live, and so stop being found, whenever Play is hidden.
        level.BallLeft.transform.parent = level.TimerControl.transform.parent = ui.UI_Play;

        new GameObject("TouchInput").AddComponent<TouchInput>().bestSwipe = 40;
    }

    static AudioSource Sound(GameObject owner, string clip) {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static Transform Place(GameObject g, float x, float y, float z) {
        g.transform.position = new Vector3(x, y, z);
        return g.transform;
    }

    static GameObject Hidden(GameObject g) {
        g.SetActive(false);
        return g;
    }

    static void Box(string tag, float x, float y, float z, Vector3 size, bool trigger) {
        // The object's name doubles as its tag. Size holds the full extents, and Collider.Contains
        // tests half of each extent per axis.
        GameObject box = new GameObject(tag);
        box.tag = tag;
        Collider collider = box.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = trigger;
        Place(box, x, y, z);
    }
}
