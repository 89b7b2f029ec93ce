// The start: plays Unity's part for the menu on the Unity stand-in. It builds the menu's scene as the Unity scene
// would, sets the logged-in id as the login screen would, runs frames and, between them, the commands it reads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every Build starts a new scene, so GameObject.Find and the player loop see only the objects made
/// here.
/// </summary>
public static class Scene
{
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        ["scanEmote"] = 6, ["scanTextIm"] = 6, ["scanTextAc"] = 6, ["winScans"] = 6, ["ticketNumbers"] = 6, ["previews"] = 6,
        ["points"] = 12, ["horseNames"] = 10, ["aTwoNames"] = 10, ["imageRef"] = 6, ["highlightIm"] = 6, ["normalIm"] = 6,
        ["soratRef"] = 12, ["horseRef"] = 10, ["ATwoRef"] = 10, ["WheelRef"] = 10, ["TwelveRef"] = 12, ["diceRef"] = 3,
    };

    // Each field of the menu gets a stand-in object named after it; the art is placeholder sprites.
    public static menuCombine Build()
    {
        // Comes first: it clears earlier objects and resets SceneManager.loadedScene to null,
        // which Main and the tests read as no load yet.
        PlayerLoop.NewScene();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("allVal").AddComponent<allval>();
        var menu = new GameObject("menu").AddComponent<menuCombine>();
        foreach (var field in typeof(menuCombine).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (sizes.TryGetValue(field.Name, out var size))
            {
                var array = Array.CreateInstance(field.FieldType.GetElementType(), size);
                for (int i = 0; i < size; i++)
                    if (Make(field.FieldType.GetElementType(), field.Name + " " + i, field.Name.EndsWith("Names")) is object element) array.SetValue(element, i);
                field.SetValue(menu, array);
            }
            else if (Make(field.FieldType, field.Name, false) is object value) field.SetValue(menu, value);
        }
        menu.touchDisable.SetActive(false);
        menu.anim.SetActive(false);
        menu.ticketInfoText.SetActive(false);
        menu.okButton.interactable = false;
        menu.qty.onValueChanged += _ => menu.textValChange();
        menu.lptog.onValueChanged += _ => menu.lpToggle();
        return menu;
    }

    /// <summary>
    /// Gives null for any type not listed here, so such a field keeps its default; strings are ""
    /// unless named is true.
    /// </summary>
    static object Make(Type type, string name, bool named) =>
        type == typeof(Sprite) ? new Sprite(name)
        : type == typeof(GameObject) ? new GameObject(name)
        : typeof(Component).IsAssignableFrom(type) ? new GameObject(name).AddComponent(type)
        : type == typeof(string) ? (named ? name : "")
        : null;
}

public static class Program
{
    public static void Main(string[] args)
    {
        loginID.logedId = args.Length > 0 ? args[0] : "";
        var menu = Scene.Build();
        // ReadLine blocks, so a background thread queues the input; only the main thread touches
        // the menu, and only between frames.
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (true)
        {
            PlayerLoop.Frame();
            // The condition is checked before each take, so the first command that asks for a
            // scene is the last one run.
            while (SceneManager.loadedScene == null && commands.TryTake(out var line))
                if (!Run(menu, line.Trim())) return;
            if (SceneManager.loadedScene != null)
            {
                Console.WriteLine("scene " + SceneManager.loadedScene);
                return;
            }
            // True only after end of input and once every queued line was taken, so commands
            // already queued still run.
            if (commands.IsCompleted) return;
            Thread.Sleep(33);
        }
    }

    static bool Run(menuCombine menu, string line)
    {
        // Splits once: the first word is the command and the rest is the argument with its spaces,
        // so "qty 3 4" sets the text to "3 4".
        var words = line.Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "qty":
                menu.qty.text = argument;
                break;
            case "scan":
                menu.scanNum.text = argument;
                break;
            case "lp":
                // Counts as a click only while the toggle is interactable; flipping isOn calls
                // lpToggle through the callback wired in Build.
                if (menu.lptog.interactable) menu.lptog.isOn = !menu.lptog.isOn;
                break;
            case "show":
                Show(menu);
                Show(GameObject.Find("allVal").GetComponent<allval>());
                break;
            default:
                // Any public parameterless void method of menuCombine runs by its exact name, such
                // as playButton.
                var handler = typeof(menuCombine).GetMethod(words[0], Type.EmptyTypes);
                if (handler != null && handler.ReturnType == typeof(void)) handler.Invoke(menu, null);
                else Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    static void Show(object behaviour)
    {
        // DeclaredOnly drops inherited fields such as gameObject; an array prints one line per
        // element, and sprites are not printed at all.
        foreach (var field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            var value = field.GetValue(behaviour);
            if (value is Sprite || value is Sprite[]) continue;
            if (value is Array array)
                for (int i = 0; i < array.Length; i++) Console.WriteLine("> " + field.Name + "[" + i + "]: " + Describe(array.GetValue(i)));
            else Console.WriteLine("> " + field.Name + ": " + Describe(value));
        }
    }

    /// <summary>
    /// A missing sprite or a null value gives null, which prints as empty.
    /// </summary>
    static string Describe(object value) => value switch
    {
        TextMeshProUGUI text => text.text,
        TMP_InputField field => field.text,
        Image image => image.sprite?.name,
        GameObject gameObject => gameObject.activeSelf ? "active" : "inactive",
        Button button => button.interactable ? "interactable" : "locked",
        Toggle toggle => (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : ", locked"),
        _ => value?.ToString(),
    };
}
