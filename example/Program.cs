// The start: plays the Unity player's part. The scene files are not here, so it builds the one scene that the
// scripts expect, starts its behaviours, then reads commands from stdin, one a line, and prints the screen
// (every active Text under Canvas) after each. Tests load the same scene through Load and Run.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds per simulated frame. The wait command turns its seconds into frames of this length.
    /// </summary>
    const float FrameTime = 0.1f;

    public static void Main()
    {
        Load();
        string line;
        // Stops once a behaviour calls Application.Quit, which sets HasQuit, or when stdin ends.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            PrintScreen(GameObject.Find("Canvas").transform, "Canvas");
        }
    }

    public static void Load()
    {
        // Clears the stub engine and PlayerPrefs and registers three build scenes. Index 0,
        // "loading", is the active scene.
        Engine.Reset("loading", "start", "game");
        GameData.NewGame();
        new GameObject("Loading").AddComponent<Loading>();
        AndroidPay pay = new GameObject("Pay").AddComponent<AndroidPay>();
        GameObject game = new GameObject("Game");
        Transform ui = GameObject.Find("Canvas/UI").transform;
        pay.Game = game.transform;
        // Lets the environment point the gift-code requests at another server. Otherwise the
        // component's own CodeUrl is kept.
        pay.CodeUrl = Environment.GetEnvironmentVariable("CODE_URL") ?? pay.CodeUrl;

        // Puts GameLogic and every type whose name begins with UI_ from the same assembly onto the
        // single Game object, so they share one GameObject.
        foreach (Type type in typeof(GameLogic).Assembly.GetTypes().Where(t => t == typeof(GameLogic) || t.Name.StartsWith("UI_")))
        {
            Component behaviour = game.AddComponent(type);
            FieldInfo thisUI = type.GetField("thisUI");
            if (thisUI != null)
            {
                // The window is Canvas/UI/<type name>, which the stub's Find creates if it is
                // absent. It is hidden so that its behaviours start only once it is shown.
                Transform window = ui.Find(type.Name);
                window.gameObject.SetActive(false);
                thisUI.SetValue(behaviour, window);
            }
            type.GetField("Game")?.SetValue(behaviour, game.transform);
        }
        for (int i = 0; i < GameConfig.Pay.Cost.Length; i++)
        {
            // Each goods row under UI_Pay receives its index as ID, one row per entry in
            // GameConfig.Pay.Cost.
            ui.Find("UI_Pay/window/list/grid/goods" + i).GetComponent<OptionData>().ID = i;
        }
        //列表模板
        foreach (string grid in new[] { "UI_RandomShop/window/img_back/scroll/grid", "UI_Record/img_back/scroll/grid", "UI_Reward/window/img_back/grid", "UI_Save/window/scroll/grid" })
        {
            Transform child = ui.Find(grid + "/child");
            // The template row of each list is marked with ID -99 and hidden. Since it is the
            // grid's first child, tests skip it when reading rows.
            child.GetComponent<OptionData>().ID = -99;
            child.gameObject.SetActive(false);
        }
        // A zero-length frame runs Start on every behaviour under an active object without moving
        // the clock.
        Engine.Frame(0f);
    }

    // wait S | key KEY | set PATH VALUE | Object Method [arg] | Object Component.Method [arg]; then one frame.
    public static void Run(string line)
    {
        // The line splits into at most three words, so the last word keeps its spaces. For
        // example, "set PATH AB 12" sets the value "AB 12".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait")
        {
            // The cast truncates, so a wait shorter than one frame runs no frames here. The frame
            // at the end of Run still follows.
            for (int i = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
        }
        else if (words[0] == "key")
        {
            // The key is seen only by the Update calls in the frame below. Engine.Frame clears it
            // afterwards.
            Engine.KeyUp = Enum.Parse<KeyCode>(words[1]);
        }
        else if (words[0] == "set")
        {
            GameObject obj = GameObject.Find(words[1]);
            // A Slider clamps the value, an InputField takes it as text, and anything else gets a
            // Text, which the stub adds if it is missing.
            if (obj.TryGetComponent(out Slider slider)) slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
            else if (obj.TryGetComponent(out InputField field)) field.text = words[2];
            else obj.GetComponent<Text>().text = words[2];
        }
        else
        {
            // "Type.Method" calls only behaviours of that type. A bare method name is called on
            // every behaviour of the object that has it, and behaviours lacking it are skipped.
            string[] call = words[1].Split('.');
            foreach (MonoBehaviour behaviour in GameObject.Find(words[0]).GetComponents<MonoBehaviour>().Where(b => call.Length == 1 || b.GetType().Name == call[0]))
            {
                MethodInfo method = behaviour.GetType().GetMethod(call[^1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // Every parameter is built from the same third word. A method with no parameters
                // ignores it.
                method?.Invoke(behaviour, method.GetParameters().Select(p => Argument(p.ParameterType, words.Length > 2 ? words[2] : null)).ToArray());
            }
        }
        Engine.Frame(FrameTime);
    }

    // A number, a text, a GameObject or a Text by path (path#N: the Nth child of path).
    static object Argument(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type != typeof(GameObject) && type != typeof(Text)) return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        string[] parts = arg.Split('#');
        Transform found = GameObject.Find(parts[0]).transform;
        // "path#2" picks the third child, counting in the order the children were added.
        if (parts.Length > 1) found = found.Cast<Transform>().ElementAt(int.Parse(parts[1]));
        return type == typeof(Text) ? found.GetComponent<Text>() : found.gameObject;
    }

    static void PrintScreen(Transform transform, string path)
    {
        // An inactive object hides its whole subtree, texts included.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        if (transform.gameObject.TryGetComponent(out Text text))
        {
            Console.WriteLine(path + ": " + text.text);
        }
        foreach (Transform child in transform)
        {
            PrintScreen(child, path + "/" + child.name);
        }
    }
}
