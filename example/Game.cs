// The start: does the Unity editor's part (the three scenes, built in code as they would have been
// saved) and the player's (one frame for each line of standard input, then what the screen shows).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The same names in the same order back the selection's preview sprites and the battle's stage
    /// objects, so a stage index means the same stage in both; index 0, Dojo, is the preview shown
    /// first.
    /// </summary>
    static readonly string[] stages = { "Dojo", "Harbor", "Temple" };
    /// <summary>
    /// The last screen line printed; Step prints only when a frame changes it, so idle frames add
    /// no output.
    /// </summary>
    static string screen;

    public static void Main()
    {
        Boot();
        string line;
        // Reading stops at the end of input or once a Quit click has set Application.quit; the
        // frame holding that click still finishes.
        while (!Application.quit && (line = Console.ReadLine()) != null)
            Step(line);
    }

    public static void Boot()
    {
        // Resets what a previous run left behind, so tests can boot again; pressed keys need no
        // reset because every frame clears them. The builder order fixes the build indices: menu
        // 0, selection 1, battle 2.
        Application.quit = false;
        Input.axes.Clear();
        SceneManager.sceneBuilders = new Action[] { MainMenu, Selection, Battle };
        SceneManager.LoadScene(0);
    }

    // One frame: each word a key pressed, an axis held (Axis=value), or a click (Object.Method[=N]).
    public static void Step(string line)
    {
        // An empty line gives no words but still plays one frame, which the tests use to let time
        // pass.
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // Splitting at the first '=' and then at the first '.' sorts the words:
            // "Selection.Select_Fighter_Player1=2" gives object Selection, method
            // Select_Fighter_Player1 and argument 2; "Menu.Quit" has no '=', so "0" parses and
            // null is sent, which reaches a method without parameters; "HorizontalP1=1" has no
            // '.', so it falls to the axis case.
            var parts = word.Split('=', 2);
            var click = parts[0].Split('.', 2);
            // A click falls through if its argument is not an integer, its object is inactive or
            // absent, or no script has the method; having two parts, it is then neither an axis
            // nor a key and is reported as skipped.
            if (click.Length == 2 && int.TryParse(parts.Length == 2 ? parts[1] : "0", out int n)
                && GameObject.Find(click[0]) is GameObject target && target.SendMessage(click[1], parts.Length == 2 ? n : null))
                continue;
            // The invariant culture reads "0.5" the same on every machine, and the dot in an axis
            // value never makes a click because only the text before '=' is split at '.'.
            // Enum.IsDefined turns away numbers such as "99" that Enum.TryParse accepts.
            if (click.Length == 1 && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float held))
                Input.axes[parts[0]] = held;
            else if (parts.Length == 1 && Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
                Input.pressed.Add(key);
            else
                Console.WriteLine("(" + word + " names nothing: skipped)");
        }
        // All of a line's input is applied before the frame runs, so a key and a click on one line
        // act in the same frame.
        SceneManager.RunFrame();
        // Only active root objects appear, in the order they were made, so hidden panels and the
        // inactive fighter prefabs stay off the screen line.
        var now = "scene " + SceneManager.GetActiveScene().buildIndex + ": " + string.Join(" | ",
            SceneManager.GetActiveScene().GetRootGameObjects().Where(o => o.activeSelf).Select(Describe));
        if (now != screen)
            Console.WriteLine(screen = now);
    }

    static string Describe(GameObject o)
    {
        string shown = o.name;
        var text = o.GetComponent<Text>();
        var image = o.GetComponent<Image>();
        var slider = o.GetComponent<Slider>();
        var fighter = o.GetComponent<Fighter>();
        if (text != null)
            shown += " \"" + text.text + "\"";
        // Format "0.##" drops trailing zeros: a fill of 0.9 shows as 0.9 and a full bar as 1.
        if (image != null)
            shown += (image.sprite == null ? "" : " " + image.sprite.name) + " fill " + image.fillAmount.ToString("0.##");
        if (slider != null)
            shown += " value " + slider.value.ToString("0.##");
        if (fighter != null)
        {
            // Every fighter MakeFighter builds has an AudioSource, which this reads; facing
            // follows the sign of localScale.z.
            var audio = o.GetComponent<AudioSource>();
            var position = o.transform.position;
            shown += " " + fighter.currentState + ", sound " + (audio.isPlaying ? audio.clip.name : "none")
                + ", at " + position.x.ToString("0.##") + "," + position.y.ToString("0.##")
                + ", facing " + (o.transform.localScale.z > 0 ? "right" : "left");
        }
        return shown;
    }

    static GameObject Object(string name, bool active = true)
    {
        // The GameObject constructor adds the object to the active scene, so the builders must run
        // after LoadScene has made the new scene, which they do.
        var o = new GameObject(name);
        o.SetActive(active);
        return o;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    // A panel with two buttons: one that loads a scene, one that quits.
    static GameObject Buttons(string name)
    {
        // Both scripts sit on one object, so "Menu.LoadByIndex=1" and "Menu.Quit" both reach it by
        // method name through SendMessage.
        var panel = Object(name);
        panel.AddComponent<LoadSceneOnClick>();
        panel.AddComponent<QuitOnClick>();
        return panel;
    }

    static void MainMenu() => Buttons("Menu");

    static void Selection()
    {
        var selection = Object("Selection").AddComponent<CharacterSelection>();
        // The loader shares the selection's object. Its loading screen starts inactive, so
        // GameObject.Find("Loading") gives null until a load begins, and the slider and text that
        // show progress sit on that screen.
        selection.loader = selection.gameObject.AddComponent<LevelLoader>();
        selection.loader.loadingScreen = Object("Loading", false);
        selection.loader.slider = selection.loader.loadingScreen.AddComponent<Slider>();
        selection.loader.progressText = selection.loader.loadingScreen.AddComponent<Text>();
        selection.scenes = Object("Stages").AddComponent<CycleScenes>();
        selection.scenes.images = stages.Select(Sprite).ToArray();
        selection.scenes.Preview = selection.scenes.gameObject.AddComponent<Image>();
        selection.scenes.Preview.sprite = selection.scenes.images[0];
    }

    static void Battle()
    {
        var battle = Object("Battle").AddComponent<BattleController>();
        battle.debug = false;
        // The prefab order, Kai 0, Mira 1 and Brutus 2, is the index the selection clicks pick, so
        // Select_Fighter_Player1=2 gives Brutus. Damage and charge are what one hit takes from the
        // defender and adds to the attacker's meter; Brutus takes 25 and gains 34 in the tests.
        battle.characters = new[] { MakeFighter("Kai", 10, 20), MakeFighter("Mira", 15, 25), MakeFighter("Brutus", 25, 34) }
            .Select(f => f.gameObject).ToArray();
        // The stage objects start inactive; the battle shows a clone of the chosen one, such as
        // "Temple(Clone)".
        battle.scenes = stages.Select(name => Object(name, false)).ToArray();
        battle.player1Tag = Object("P1Name").AddComponent<Text>();
        battle.player2Tag = Object("P2Name").AddComponent<Text>();
        battle.player1Health = Object("P1Health").AddComponent<Image>();
        battle.player2Health = Object("P2Health").AddComponent<Image>();
        battle.p1Ultra = Object("P1Ultra").AddComponent<Slider>();
        battle.p2Ultra = Object("P2Ultra").AddComponent<Slider>();
        battle.WinBannerImage = Object("WinBanner").AddComponent<Image>();
        // The banner is the image's own object, so showing it and setting its sprite act on one
        // object.
        battle.WinBanner = battle.WinBannerImage.gameObject;
        // Index 0 is player 1's win.
        battle.images = new[] { Sprite("Player 1 wins"), Sprite("Player 2 wins") };
        battle.pauseMenu = Buttons("PauseMenu");
    }

    // A fighter prefab, inactive, as the battle scene holds it.
    public static Fighter MakeFighter(string name, float damage, float charge)
    {
        // The prefab stays inactive in the battle scene, so frames skip it and only its clones
        // fight.
        var prefab = Object(name, false);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<Collider>();
        var fighter = prefab.AddComponent<Fighter>();
        fighter.fighterName = name;
        fighter.horizontal_speed = 1250;
        fighter.jump_velocity = 5;
        var hit = prefab.AddComponent<HitCollider>();
        hit.owner = fighter;
        hit.damage = damage;
        hit.charge = charge;
        var animator = prefab.AddComponent<Animator>();
        // The two arrays are parallel: names[i] becomes a controller state whose behaviour carries
        // states[i], and the three attacks AttackA, AttackB and Ultra all map to ATTACK.
        var states = new[] { FighterStates.IDLE, FighterStates.JUMP, FighterStates.ATTACK, FighterStates.ATTACK,
            FighterStates.ATTACK, FighterStates.BLOCK, FighterStates.TAKE_HIT, FighterStates.VICTORY, FighterStates.DEFEAT };
        var names = new[] { "Idle", "Jump", "AttackA", "AttackB", "Ultra", "Block", "Hit", "Victory", "Defeat" };
        for (int i = 0; i < names.Length; i++)
        {
            var behaviour = ScriptableObject.CreateInstance<FighterStateBehavior>();
            behaviour.behaviorState = states[i];
            // Each state's clip is named after the state, which the screen line and the tests read
            // as its sound.
            behaviour.soundEffect = new AudioClip { name = names[i] };
            animator.controller[names[i]] = new StateMachineBehaviour[] { behaviour };
        }
        return fighter;
    }
}
