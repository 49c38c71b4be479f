// The host's commands: the input, contacts and placement that a player and the engine's physics
// would bring, and what the host prints of the game's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Each simulated frame advances the engine by this fixed step, and wait turns seconds into
    /// frames with it: wait 0.5 runs 0.5 × 60 = 30 frames.
    /// </summary>
    public const float FrameSeconds = 1f / 60f;

    /// <summary>
    /// Holds the last text printed for each TMP_Text, so ReportTexts prints a text only when it
    /// differs from that; a text first seen empty counts as unchanged.
    /// </summary>
    private static readonly Dictionary<TMP_Text, string> shownTexts = new Dictionary<TMP_Text, string>();

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineHost.RunFrame(FrameSeconds);
    }

    /// <summary>Runs one command, then prints each text on an active object that changed.</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so runs of spaces make no empty words and a blank line does
        // nothing, not even a text report.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // A failing command, such as an unknown key, a missing object, a bad number or too few
        // words, is printed with its line and the loop goes on; texts are still reported, since
        // frames may have run first.
        try
        {
            Execute(words);
        }
        catch (Exception e)
        {
            Console.WriteLine($"{line}: {e.Message}");
        }
        ReportTexts();
    }

    private static void Execute(string[] words)
    {
        switch (words[0])
        {
            case "press":
                // Key names ignore case: press space 3 holds Space through three frames, then
                // releases it; with no count it is held for one.
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                EngineHost.Press(key);
                Frames(words.Length > 2 ? int.Parse(words[2]) : 1);
                EngineHost.Release(key);
                break;
            case "axis":
                // Every word between the command and the last is the axis name, so axis Mouse
                // ScrollWheel 0.1 sets Mouse ScrollWheel to 0.1.
                EngineHost.SetAxis(string.Join(" ", words[1..^1]), Number(words[^1]));
                Frames(1);
                break;
            case "click":
                // Only active objects can be clicked; Invoke calls the click listeners directly,
                // without the pointer events an EventSystem would route.
                Active(words[1]).GetComponent<Button>().onClick.Invoke();
                Frames(1);
                break;
            case "slide":
                Active(words[1]).GetComponent<Slider>().value = Number(words[2]);
                Frames(1);
                break;
            case "touch":
            case "leave":
                // The second object defaults to the one named Player; touch sends Enter and leave
                // sends Exit, so touch Key gives Key and Player OnTriggerEnter2D when Key's
                // collider is a trigger.
                Contact(Active(words[1]), Active(words.Length > 2 ? words[2] : "Player"), words[0] == "touch" ? "Enter" : "Exit");
                Frames(1);
                break;
            case "move":
                // The name is every word but the last two, which are x and y; z is always 0, and
                // Find lets inactive objects be moved too.
                Find(string.Join(" ", words[1..^2])).transform.position = new Vector3(Number(words[^2]), Number(words[^1]), 0);
                Frames(1);
                break;
            case "screen":
                Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false);
                Frames(1);
                break;
            case "wait":
                // Seconds round to whole frames: wait 1 runs 60, and anything under half a frame
                // runs none.
                Frames((int)MathF.Round(Number(words[1]) / FrameSeconds));
                break;
            case "show":
                Show(Find(string.Join(" ", words[1..])));
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    /// <summary>Both objects get the message the engine's physics would send: a trigger's when
    /// either collider is a trigger, else a collision's.</summary>
    public static void Contact(GameObject a, GameObject b, string phase)
    {
        Collider2D colliderA = a.GetComponent<Collider2D>(), colliderB = b.GetComponent<Collider2D>();
        // A missing or disabled collider gives no contact, as while PlayerControl has a platform's
        // collider off during a drop-through.
        if (colliderA == null || colliderB == null || !colliderA.enabled || !colliderB.enabled)
            throw new ArgumentException("no contact: a collider is missing or off");
        if (colliderA.isTrigger || colliderB.isTrigger)
        {
            a.SendMessage($"OnTrigger{phase}2D", colliderB);
            b.SendMessage($"OnTrigger{phase}2D", colliderA);
        }
        else
        {
            a.SendMessage($"OnCollision{phase}2D", new Collision2D(colliderB));
            b.SendMessage($"OnCollision{phase}2D", new Collision2D(colliderA));
        }
    }

    /// <summary>The object of that name, active ones first, inactive ones too.</summary>
    public static GameObject Find(string name) =>
        Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None)
            .Select(t => t.gameObject).Where(go => go.name == name)
            .OrderBy(go => !go.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException($"no object named {name}");

    /// <summary>
    /// Unlike Find, only active objects are found here, which is what click, slide, touch and leave
    /// work on.
    /// </summary>
    private static GameObject Active(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException($"no active object named {name}");

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    public static void ReportTexts()
    {
        // Inactive objects are skipped but keep their last shown text, so switching one back on
        // with unchanged text prints nothing.
        foreach (TMP_Text text in Object.FindObjectsByType<TMP_Text>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            if ((shownTexts.GetValueOrDefault(text) ?? "") == text.text) continue;
            shownTexts[text] = text.text;
            Console.WriteLine($"[text] {text.name}: {text.text}");
        }
    }

    /// <summary>Prints the object's place and whether it is active, then what is set on its components.</summary>
    private static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine($"{go.name}: position {t.position} scale {t.localScale} {(go.activeInHierarchy ? "active" : "inactive")}");
        // Only components on the object itself are listed, and Transform, RectTransform included,
        // is left out.
        foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && c is not Transform))
        {
            // Animators list their parameters with GetBool values; other components list each
            // readable, non-indexed public property from their own type chain.
            IEnumerable<string> values = c is Animator animator
                ? animator.parameters.Select(p => $"{p}={animator.GetBool(p)}")
                : Properties(c.GetType()).Select(p => $"{p.Name}={Describe(p.GetValue(c))}");
            Console.WriteLine($"  {c.GetType().Name}: {string.Join(", ", values)}");
        }
    }

    private static IEnumerable<PropertyInfo> Properties(Type type)
    {
        // Stopping at Component leaves out what Component and its bases declare; DeclaredOnly
        // lists each property once, on the type that declares it.
        for (; type != typeof(Component); type = type.BaseType)
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (p.GetIndexParameters().Length == 0 && p.GetMethod != null) yield return p;
    }

    /// <summary>
    /// A destroyed Unity object compares equal to null and prints none; floats keep at most two
    /// decimals, so 5 prints 5.
    /// </summary>
    private static string Describe(object value) => value switch
    {
        null => "none",
        Object o => o == null ? "none" : o.name,
        float f => f.ToString("0.##", CultureInfo.InvariantCulture),
        _ => value.ToString(),
    };
}
