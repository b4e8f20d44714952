// The Unity player's part: loads the scene, runs the frames and does what a finger on the phone does for each
// typed command. Tests drive the game through the same commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public class Host
{
    public const float FrameTime = 1f / 60f;
    readonly bool fast;
    SceneBuilder scene;
    static bool ranBefore;
    float touchPressure = 1f;
    int pedalFinger = -1;

    public Host(bool fast)
    {
        this.fast = fast;
    }

    public bool Quit => Engine.QuitRequested;

    /// Loads the scene as the phone does at start: GameManager.Awake starts the game.
    public string Start()
    {
        if (ranBefore)
            ResetStatics();
        ranBefore = true;
        string[] size = (Environment.GetEnvironmentVariable("SCREEN_SIZE") ?? "").Split('x');  // the phone's screen, "1024x768"
        if (size.Length == 2)
            (UnityEngine.Screen.width, UnityEngine.Screen.height) = (int.Parse(size[0]), int.Parse(size[1]));
        string pressure = Environment.GetEnvironmentVariable("TOUCH_PRESSURE");  // how hard the player presses, "0.2"
        Input.touchPressureSupported = pressure != null;
        if (pressure != null)
            touchPressure = float.Parse(pressure, CultureInfo.InvariantCulture);
        scene = new SceneBuilder(Path.Combine(AppContext.BaseDirectory, "scene.json"));
        scene.BuildAssets();
        Engine.BuildIndex = new Dictionary<string, int> { { "menu", 0 }, { "game", 3 } };
        Engine.SceneBuilder = scene.BuildScene;
        Engine.BeginScene();
        scene.BuildScene("main");
        scene.WireButtons();
        Object.DontDestroyOnLoad(new GameObject("EventSystem", typeof(Finger)));
        Engine.EndScene();
        RegisterPlayGames();
        return Capture(() => Run(1));
    }

    /// What the Play Console holds for the game: its achievements (the Database's) and the ET board, lowest best.
    static void RegisterPlayGames()
    {
        foreach (AchievementData a in Object.FindObjectOfType<Database>().achievements)
            Prime31.PlayGameServices.RegisterAchievement(a.Id, a.name, a.increments, a.hidden);
        Prime31.PlayGameServices.RegisterLeaderboard("YOUR_LEADERBOARD_ID_ET_RECORD", true);
    }

    /// A second game in the same process starts as a new process would: every static of the game and the
    /// stand-ins back to its first value.
    static void ResetStatics()
    {
        foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly })
            foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        f.SetValue(null, null);
                if (t.TypeInitializer != null)
                    RunAgain(t.TypeInitializer);
            }
    }

    /// Reflection will not run a type's initializer twice; a call to it in IL does.
    static void RunAgain(ConstructorInfo initializer)
    {
        var method = new DynamicMethod("again", null, Type.EmptyTypes, initializer.Module, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, initializer);
        il.Emit(OpCodes.Ret);
        ((Action)method.CreateDelegate(typeof(Action)))();
    }

    public void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.Frame(FrameTime);
            if (!fast)
                Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    /// One typed command; returns what it printed (the screen for "show", a native screen's list, ...).
    public string Do(string line)
    {
        return Capture(() => Console.Write(Command(line)));
    }

    /// What the game prints meanwhile, in the order it prints it.
    static string Capture(Action action)
    {
        var said = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(said);
        try
        {
            action();
            return said.ToString();
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0].ToLowerInvariant())
        {
            case "press":
                return Touch(() =>
                {
                    GameObject button = FindActive(arg);
                    var ui = button == null ? null : button.GetComponent<UnityEngine.UI.Button>();
                    if (button == null)
                        return "no " + arg + " on the screen\n";
                    if (ui != null && ui.interactable && ui.enabled)
                        ui.onClick.Invoke();
                    else if (ui == null && TakesTouches(button))
                        button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    return "";
                });
            case "escape":
                Input.PressKey(KeyCode.Escape);
                Run(1);
                return "";
            case "gas":
            case "steer":
                return Touch(() => Hold(words[0].ToLowerInvariant() == "gas" ? "gasPedal" : arg == "off" ? null : "steer" + arg, arg));
            case "wait":
                Run((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime));
                return "";
            case "until":
                string[] untilArgs = arg.Split(' ');
                int limit = (int)((untilArgs.Length > 1 ? float.Parse(untilArgs[1], CultureInfo.InvariantCulture) : 60f) / FrameTime);
                for (int i = 0; i < limit && FindActive(untilArgs[0]) == null && !Quit; i++)
                    Run(1);
                return FindActive(untilArgs[0]) == null ? "timed out waiting for " + untilArgs[0] + "\n" : "";
            case "show":
                return Screen();
            case "select":
                string[] selectArgs = arg.Split(' ', 2);
                if (selectArgs.Length < 2)
                    return "select LIST ITEM\n";
                return Touch(() =>
                {
                    UIPopupList list = FindActive(selectArgs[0])?.GetComponent<UIPopupList>();
                    if (list == null)
                        return "no list " + selectArgs[0] + " on the screen\n";
                    if (!list.items.Contains(selectArgs[1]))
                        return "no item " + selectArgs[1] + " in " + selectArgs[0] + "\n";
                    list.selection = selectArgs[1];
                    return "";
                });
            case "pick":
                if (!Prime31.PlayGameServices.ChooseSnapshot(arg))
                    return "no saved game " + arg + " in a saved-games list\n";
                Run(1);
                return "";
            case "newsave":
                if (!Prime31.PlayGameServices.RequestNewSnapshot())
                    return "no saved-games list with a new-saved-game button\n";
                Run(1);
                return "";
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command: " + line + "\n";
        }
    }

    /// A thumb on the gas pedal or a steer button: held down or lifted, as the touch screen reports it.
    string Hold(string control, string how)
    {
        VehicleInputMenu input = Object.FindObjectOfType<VehicleInputMenu>();
        if (input == null || control != null && FindActive(control) == null)
            return "no " + (control ?? "steering") + " on the screen\n";
        if (control == "gasPedal")
        {
            Input.TouchUp(pedalFinger);
            if (how == "on")
            {
                pedalFinger = Input.TouchDown(touchPressure);
                input.OnPedalDown();
            }
            else
                input.OnPedalUp();
        }
        else if (how == "left")
            input.OnSteerLeftDown();
        else if (how == "right")
            input.OnSteerRightDown();
        else
            input.OnSteerUp();
        return "";
    }

    /// The touch reaches the game during the next frame's Update, as Unity's event system delivers it: after the
    /// Start of the objects made in the frame before.
    string Touch(Func<string> touch)
    {
        Finger.touches.Enqueue(() => Console.Write(touch()));
        Run(1);
        return "";
    }

    /// What the screen shows: the active texts and labels, each with its object's name.
    public string Screen()
    {
        var sb = new StringBuilder();
        var buttons = new StringBuilder();
        var cameras = new StringBuilder();
        foreach (GameObject root in Engine.AllSceneObjects())
            foreach (Component c in root.GetComponentsInChildren<Component>())
            {
                string text = c is TMPro.TMP_Text tmp && tmp.alpha > 0 ? tmp.text : c is UILabel label && label.alpha > 0 ? label.text : c is UnityEngine.UI.Text t ? t.text
                    : c is UISprite sprite && sprite.alpha > 0 && !string.IsNullOrEmpty(sprite.spriteName) ? "[" + sprite.spriteName + "]" : null;
                if (c is UnityEngine.UI.Button b && b.interactable || c is Clickable && TakesTouches(c.gameObject))
                    buttons.Append(' ').Append(c.gameObject.name);
                if (c is Camera cam && cam.enabled)
                    cameras.Append(' ').Append(c.gameObject.name);
                if (text != null && text.Trim().Length > 0)
                    sb.Append(c.gameObject.name).Append(": ").Append(text.Replace("\n", " | ")).Append('\n');
            }
        return sb.Append("camera:").Append(cameras).Append("\nbuttons:").Append(buttons).Append('\n').ToString();
    }

    /// An NGUI widget takes touches unless its collider is switched off.
    static bool TakesTouches(GameObject widget)
    {
        return widget.GetComponent<Collider>() is not Collider touch || touch.enabled;
    }

    /// An active object by its name, or by the end of its path where names repeat ("items4/button").
    public static GameObject FindActive(string name)
    {
        foreach (GameObject root in Engine.AllSceneObjects())
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
                if (t.gameObject.name == name || name.Contains('/') && (t.parent != null ? t.parent.gameObject.name + "/" + t.gameObject.name : "") == name)
                    return t.gameObject;
        return null;
    }

    /// Quitting: the engine tells the scripts and writes PlayerPrefs, as Unity does.
    public void Stop()
    {
        Engine.Shutdown();
    }
}
