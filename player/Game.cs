// The start: the engine's part of the game. It builds the scenes that the scripts expect from game
// objects, with their fields set as the inspector would, feeds them the commands read on standard
// input, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// A button's onClick as the scene wires it.
public class Button : Component
{
    public Action onClick;
}

public static class Game
{
    /// <summary>
    /// Reads commands until standard input ends or something sets Engine.quit, as Application.Quit
    /// does. The frame and print after each command happen inside Command, not here.
    /// </summary>
    public static void Main()
    {
        Start("player.prefs");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    // Loads scene 0 with the prefs kept in that file (none when it is null) and runs the two frames
    // that its opening takes.
    public static void Start(string prefsFile)
    {
        PlayerPrefs.Load(prefsFile);
        // Scene 0 builds the menu, and every index from 1 to 11 builds the same race scene, so any
        // level number a script loads in that range gets a race.
        var scenes = new Dictionary<int, Action> { [0] = Menu };
        for (int i = 1; i <= 11; i++)
        {
            scenes[i] = Race;
        }
        // Engine.Start only builds the scene and sends Awake and OnEnable. Start, Update,
        // coroutines and physics come only from Engine.Frame.
        Engine.Start(scenes);
        Engine.Frame();
        Engine.Frame();
        Print();
    }

    /// <summary>
    /// Only objects active in hierarchy match. When names repeat, as with the two labels called
    /// Text in the menu, the one created first that is active wins.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public static void Command(string line)
    {
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0)
        {
            return;
        }
        // A command with no second word gives an empty name, so click or move without a name
        // prints "nothing active is called " and runs no frame.
        string name = word.Length > 1 ? word[1] : "";
        var target = Find(name);
        // Only click and move need an object. For the other commands the second word is a number
        // or a key name, so no lookup check applies to them.
        if ((word[0] == "click" || word[0] == "move") && target == null)
        {
            Console.WriteLine("nothing active is called " + name);
            return;
        }
        // Guard turns bad arguments into one printed line, and the loop goes on. For example, "tap
        // 5" has no word[2], so it prints IndexOutOfRangeException.
        Engine.Guard(() =>
        {
            switch (word[0])
            {
                case "click":
                    // The selection is set before the handler runs because several buttons share
                    // one handler, such as SaveSelectedLevel on all ten level buttons. The
                    // selected object is then the only thing that differs between their clicks.
                    EventSystem.current.currentSelectedGameObject = target;
                    // An object with no Button, such as a label, does nothing here, but the
                    // command still runs its frame and prints.
                    target.GetComponent<Button>()?.onClick();
                    break;
                case "tap":
                    // Both inputs last for one frame: Engine.Frame clears them at its end, so only
                    // the frame that Command runs afterwards sees them.
                    Input.mouseUp = true;
                    Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0);
                    break;
                case "key":
                    // Escape is the only name KeyCode defines. An unknown name makes Enum.Parse
                    // throw ArgumentException, and Guard prints it.
                    Input.keyDown = Enum.Parse<KeyCode>(name);
                    break;
                case "move":
                    // The next frame's PhysicsStep sees the new position. For example, "move
                    // Walker 1.4 0 0" puts Walker's box at x 0.9 to 1.9, which overlaps Trigger's
                    // box at -1 to 1, so both get OnTriggerEnter.
                    target.transform.position = new Vector3(float.Parse(word[2]), float.Parse(word[3]), float.Parse(word[4]));
                    break;
                case "offline":
                case "online":
                    Application.internetReachability = word[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    break;
                case "wait":
                    // The command runs the given seconds times 60 frames: "wait 1.5" runs 90
                    // frames. That is 1.5 s of Time.time only at timeScale 1; at timeScale 0 the
                    // frames run but time stands still. The loop stops early once the game quits.
                    for (int i = 0; i < float.Parse(name) * 60 && !Engine.quit; i++)
                    {
                        Engine.Frame();
                    }
                    break;
                case "prefs":
                    Console.WriteLine(string.Join(Environment.NewLine, PlayerPrefs.All));
                    break;
                default:
                    Console.WriteLine("commands: click NAME, tap X Y, key Escape, move NAME X Y Z, offline, online, wait SECONDS, prefs");
                    break;
            }
        });
        // After a quit nothing more runs or prints, and Main's loop ends on its next check.
        if (!Engine.quit)
        {
            Engine.Frame();
            Print();
        }
    }

    static void Print()
    {
        var settings = RCC_Settings.Instance;
        Console.WriteLine($"scene {Engine.sceneIndex} | timeScale {Time.timeScale} | audio paused {AudioListener.pause} | accelerometer {settings.useAccelerometerForSteering} | steering wheel {settings.useSteeringWheelForSteering}");
        // Every parentless object is visited, including inactive ones; the other Print overload
        // drops those.
        foreach (var root in Engine.objects.Where(o => o.transform.parent == null))
        {
            Print(root.transform, "");
        }
    }

    static void Print(Transform item, string indent)
    {
        // An inactive object hides its whole subtree. Children are reached only through active
        // parents, so every printed line is active in hierarchy.
        if (!item.gameObject.activeSelf)
        {
            return;
        }
        var text = item.GetComponent<Text>();
        // Only Behaviours can be off. Transform and Collider are plain Components and never appear
        // in the list, for example "[off: RCC_Camera]".
        var off = item.gameObject.GetComponents<Behaviour>().Where(b => !b.enabled).Select(b => b.GetType().Name).ToList();
        // Line breaks in the label text are escaped so that each object stays on one output line.
        Console.WriteLine(indent + item.name + (text != null ? " \"" + text.text.Replace("\n", "\\n").Replace("\r", "\\r") + "\"" : "") + (off.Count > 0 ? " [off: " + string.Join(", ", off) + "]" : ""));
        for (int i = 0; i < item.childCount; i++)
        {
            Print(item.GetChild(i), indent + "  ");
        }
    }

    static GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        var item = new GameObject(name);
        item.transform.parent = parent?.transform;
        // SetActive calls Engine.Sync, but Sync returns at once while a scene is being built.
        // Awake and OnEnable therefore wait until the whole scene exists.
        item.SetActive(active);
        return item;
    }

    static Text Label(string name, GameObject parent) => Add(name, parent).AddComponent<Text>();

    static GameObject Click(string name, GameObject parent, Action onClick)
    {
        var item = Add(name, parent);
        item.AddComponent<Button>().onClick = onClick;
        return item;
    }

    /// <summary>
    /// The box has the default scale of 1, so it spans x - 0.5 to x + 0.5 on the x axis and -0.5 to
    /// 0.5 on the other two.
    /// </summary>
    static GameObject Box(string name, float x, bool isTrigger, bool active = true)
    {
        var item = Add(name, null, active);
        item.transform.position = new Vector3(x, 0, 0);
        item.AddComponent<Collider>().isTrigger = isTrigger;
        return item;
    }

    static void Set(object script, string field, object value)
    {
        // The field is found by exact name, private ones included, and no component type is
        // matched as Wire does.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
    }

    // As the inspector does: each object or component field that is still empty gets the scene's object of that name.
    static void Wire(Component script)
    {
        // A field of value type never reads as null, so only reference fields can be filled. The
        // match is the first object of that name whether or not it is active. The field gets the
        // GameObject itself or the object's first component of the field's type, which is null
        // when there is none.
        foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var item = Engine.objects.FirstOrDefault(o => o.name == field.Name);
            if (item != null && field.GetValue(script) == null)
            {
                field.SetValue(script, field.FieldType == typeof(GameObject) ? item : item.GetComponent(field.FieldType));
            }
        }
    }

    static GameObject[] Named(IEnumerable<int> numbers, string prefix, GameObject parent) => numbers.Select(i => Add(prefix + i, parent)).ToArray();

    static void Menu()
    {
        var camera = Add("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var ui = Add("UI_Manager").AddComponent<UI_Manager>();
        ui.gameObject.AddComponent<AudioSource>();
        Add("Will_GameManager").AddComponent<Will_GameManager>();
        Add("StartLoading", null, false);
        Add("Scroller", null, false);
        var mainMenu = Add("MainMenu", null, false);
        var carSelection = Add("CarSelection", null, false);
        var levelMenu = Add("LevelMenu", null, false);
        var store = Add("StoreMenu", null, false);
        var purchase = Add("CarParchasePanel", null, false);
        var levels = Add("LevelSelection", null, false);
        var controls = Add("ControlSelection", null, false);
        var loading = Add("EndLoading", null, false);
        Label("CoinText", mainMenu).gameObject.tag = "Coin";
        var sound = Click("Sound", mainMenu, ui.AudioControl);
        sound.AddComponent<Image>();
        Label("Text", sound);
        Click("Play", mainMenu, () => { mainMenu.SetActive(false); carSelection.SetActive(true); });
        Click("Modes", mainMenu, () => levelMenu.SetActive(true));
        Click("WatchAd", mainMenu, ui.WatchAd_GetCoins);
        Click("Rate", mainMenu, ui.RateUS);
        Click("Exit", mainMenu, ui.Exit);
        Click("Quit", mainMenu, ui.QuitGame);
        Click("Close", store, () => store.SetActive(false));
        Click("Previous", carSelection, ui.Previous);
        Click("Next", carSelection, ui.Next);
        Label("Text", Click("SelectButton", carSelection, ui.SaveSelectedVehicleAndAds));
        Add("LockIcon", carSelection);
        Label("InfoText", carSelection);
        foreach (var name in new[] { "StoreHeading", "Coins", "Price", "DiscriptionText" })
        {
            Label(name, purchase);
        }
        Click("PayCoins", purchase, ui.FinalDiscriptionCoin);
        Click("Confirm", purchase, ui.UnlockViaCoin);
        Click("PayIAP", purchase, ui.FinalDiscriptionIAP);
        Click("Cancel", purchase, () => purchase.SetActive(false));
        Click("1", levels, ui.SaveSelectedLevel);
        // Enumerable.Range(2, 9) gives 2 to 10, so the array holds buttons "2" to "10". Button "1"
        // is made separately and is not part of it.
        Set(ui, "Levels", Enumerable.Range(2, 9).Select(i => Click(i.ToString(), levels, ui.SaveSelectedLevel)).ToArray());
        Set(ui, "LockedLevels", Named(Enumerable.Range(2, 9), "Lock", levels));
        foreach (var name in new[] { "Button", "Tilt", "Steering" })
        {
            Click(name, controls, ui.StoreControl);
        }
        Add("LoadingBar", loading).AddComponent<Image>();
        Label("LoadingBarTex", loading);
        // AdsResult keeps this order: NoInternet at 0, NotEnoughCredit at 1, Success at 2.
        var popups = new[] { "NoInternet", "NotEnoughCredit", "Success" }.Select(name => Add(name, null, false)).ToArray();
        Array.ForEach(popups, popup => popup.AddComponent<Animator>());
        Set(ui, "AdsResult", popups);
        // Car1 to Car10 are active root objects, so they appear in every print unless a script
        // turns them off.
        Set(ui, "Cars", Named(Enumerable.Range(1, 10), "Car", null));
        Set(ui, "On", new Sprite { name = "On" });
        Set(ui, "Off", new Sprite { name = "Off" });
        // Wire runs last because it only sees objects that already exist. The fields Set above are
        // already non-null, so Wire leaves them as they are.
        Wire(ui);

        var helper = levelMenu.AddComponent<ADHelperActive>();
        var selection = Add("Selection_panel", levelMenu);
        for (int i = 1; i <= 10; i++)
        {
            // Each button is bound to the helper's method named level_1 to level_10.
            // CreateDelegate throws if no such method with an Action-compatible signature exists.
            Click("level_" + i, selection, (Action)Delegate.CreateDelegate(typeof(Action), helper, "level_" + i));
        }
        Click("Back", selection, helper.Back);
        Add("loading_panel", levelMenu, false);
        for (int i = 1; i <= 4; i++)
        {
            // The x positions 2i - 5 give -3, -1, 1 and 3. Under the inactive LevelMenu these
            // colliders take no part in physics or raycasts until the menu is shown.
            Box("Button-0" + i, 2 * i - 5, false).transform.parent = levelMenu.transform;
        }
        // This is set before Wire, so Wire leaves this field alone.
        helper.btn_click = new AudioClip();
        Wire(helper);
    }

    static void Race()
    {
        var camera = Add("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<RCC_Camera>();
        var gamePlay = Add("GamePlay").AddComponent<GamePlay>();
        gamePlay.gameObject.AddComponent<AudioSource>();
        var controls = Add("ControlCanvas");
        var pauseMenu = Add("PauseMenu", null, false);
        var levels = Add("LevelPanel", null, false);
        var loading = Add("Loading", null, false);
        Click("Pause", controls, () => { gamePlay.Pause(); pauseMenu.SetActive(true); });
        Click("Resume", pauseMenu, () => { pauseMenu.SetActive(false); gamePlay.Resume(); });
        Click("Restart", pauseMenu, gamePlay.Restart);
        Click("Next", controls, gamePlay.Next);
        Click("Menu", pauseMenu, gamePlay.MainMenu);
        Click("Levels", pauseMenu, () => { levels.SetActive(true); gamePlay.Locker(); });
        // With an empty prefix the buttons are named "2" to "10", so "click 2" reaches one only
        // once LevelPanel is active.
        gamePlay.Levels = Named(Enumerable.Range(2, 9), "", levels);
        gamePlay.LockedLevels = Named(Enumerable.Range(2, 9), "Lock", levels);
        Add("LoadingBar", loading).AddComponent<Image>();
        Label("LoadingBarTex", loading);
        Wire(gamePlay);

        // PlayerCar starts inactive at x 10, so it takes no part in physics and Find cannot reach
        // it until a script activates it.
        var car = Box("PlayerCar", 10, false, false);
        car.AddComponent<Rigidbody>();
        Add("MainCar").AddComponent<MainCar>().mainCar = car;
        var trigger = Box("Trigger", 0, true).AddComponent<EventCollisionTrigger>();
        // A scale of 2 makes the trigger span -1 to 1. Walker's box at 2.5 to 3.5 does not touch
        // it at the start, so no enter message fires until one of them moves.
        trigger.transform.localScale = new Vector3(2, 2, 2);
        trigger.myEvent = new UnityEvent();
        trigger.myEvent.AddListener(() => trigger.ApplyForce(500));
        var walker = Box("Walker", 3, true);
        walker.AddComponent<navMove>();
        walker.AddComponent<UnityEngine.AI.NavMeshAgent>();
        walker.AddComponent<Rigidbody>();
    }
}
