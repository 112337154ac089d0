// The start: does the Unity player's part and no more. It points PlayerPrefs at a save folder,
// creates the first scene's root object with MainGameProp, steps the frame driver, and takes
// typed commands on standard input (see README), printing what is shown after each one.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Counts how many entries of FrameDriver.Errors have already been printed, so each Show prints
    /// only the errors added since the last one.
    /// </summary>
    static int errorsShown;

    static void Main(string[] args)
    {
        // A value already set in the environment wins over the argument; otherwise the first
        // argument, or "save", is made absolute against the current directory.
        if (Environment.GetEnvironmentVariable("GAME_PREFS_DIR") == null)
            Environment.SetEnvironmentVariable("GAME_PREFS_DIR", Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        new GameObject("Main").AddComponent<MainGameProp>();
        FrameDriver.Steps(2);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator list splits on any whitespace, and RemoveEmptyEntries drops the
            // runs between words, so a blank line yields zero words and is skipped.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // The screen is printed after every command, even one that only returned a usage
            // message.
            string said = Do(words);
            if (said != null) Console.WriteLine(said);
            Show();
        }
    }

    /// <summary>Carries out one command; returns what it has to say, or null.</summary>
    static string Do(string[] w)
    {
        // Parses with the invariant culture, so "1.5" reads the same on any locale; a bad number
        // throws FormatException, which the first catch below turns into a message.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "frames":
                    // With no count one frame is stepped; int.Parse uses the current culture and
                    // its FormatException is caught the same way.
                    FrameDriver.Steps(w.Length > 1 ? int.Parse(w[1]) : 1);
                    return null;
                case "show":
                    return null;
                case "click":
                case "toggle":
                case "down":
                case "drag":
                case "up":
                    // The path is checked before w[1] is read, so "click" alone gives usage
                    // instead of an index error.
                    if (w.Length < 2) return "say which object: " + w[0] + " <path>";
                    var target = FindShown(w[1]);
                    if (target == null) return "nothing shown at " + w[1];
                    // A position is used only when both x and y are given: "down Joystick 120 80"
                    // gives (120, 80), but "down Joystick 120" ignores the 120 and uses (0, 0).
                    var data = new PointerEventData { position = w.Length > 3 ? new Vector2(F(2), F(3)) : Vector2.zero };
                    if (w[0] == "click")
                    {
                        var button = target.GetComponent<Button>();
                        if (button == null) return "no button at " + w[1];
                        // A button that is not interactable is refused here, so OnPointerClick
                        // never runs for it.
                        if (!button.interactable) return w[1] + " is not interactable";
                        button.OnPointerClick(data);
                    }
                    else if (w[0] == "toggle")
                    {
                        var toggle = target.GetComponent<Toggle>();
                        // The state must be exactly "on" or "off"; any other word, a missing word,
                        // or no Toggle on the object gives the usage line.
                        if (toggle == null || w.Length < 3 || (w[2] != "on" && w[2] != "off")) return "usage: toggle <path of a toggle> on|off";
                        toggle.isOn = w[2] == "on";
                    }
                    else
                    {
                        // Only components on the object itself are searched, not its children;
                        // every component that implements the matching interface gets the event,
                        // and n counts them.
                        var handlers = target.GetComponents<IEventSystemHandler>();
                        int n = 0;
                        foreach (var h in handlers)
                        {
                            if (w[0] == "down" && h is IPointerDownHandler d) { d.OnPointerDown(data); n++; }
                            if (w[0] == "drag" && h is IDragHandler g) { g.OnDrag(data); n++; }
                            if (w[0] == "up" && h is IPointerUpHandler u) { u.OnPointerUp(data); n++; }
                        }
                        if (n == 0) return "nothing at " + w[1] + " takes " + w[0];
                    }
                    // A frame is stepped only after the input was delivered; each early return
                    // above skips it.
                    FrameDriver.Step();
                    return null;
                default:
                    return "unknown command: " + w[0] + " (click, toggle, down, drag, up, frames, show, quit)";
            }
        }
        catch (FormatException) { return "cannot read the numbers in: " + string.Join(" ", w); }
        // As the event system does, an exception in the game's handler is logged and play goes on.
        catch (Exception e) { FrameDriver.Errors.Add(e); Console.Error.WriteLine("[game exception] " + e); return null; }
    }

    /// <summary>The shown screens, bottom to top, as the scene holds them.</summary>
    static UIBase[] Screens() =>
        FrameDriver.Roots.SelectMany(r => r.GetComponentsInChildren<UIBase>()).ToArray();

    /// <summary>The object at a path under the topmost shown screen that has it.</summary>
    static GameObject FindShown(string path)
    {
        // Screens are searched top first, so when two screens hold the same path the topmost wins;
        // an inactive match is passed over and lower screens are still tried.
        foreach (var s in Screens().Reverse())
        {
            var t = s.transform.Find(path);
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    static void Show()
    {
        foreach (var s in Screens())
        {
            Console.WriteLine("[" + s.GetType().Name + "]");
            foreach (var text in s.GetComponentsInChildren<Text>())
                if (!string.IsNullOrEmpty(text.text))
                    Console.WriteLine("  " + PathOf(text.transform, s.transform) + ": " + text.text.Replace("\n", " / "));
            // Only partly filled images are printed, truncated to a whole percent: a fill of 0.456
            // prints 45%.
            foreach (var image in s.GetComponentsInChildren<Image>())
                if (image.fillAmount < 1)
                    Console.WriteLine("  " + PathOf(image.transform, s.transform) + ": " + (int)(image.fillAmount * 100) + "%");
            foreach (var button in s.GetComponentsInChildren<Button>())
                Console.WriteLine("  " + PathOf(button.transform, s.transform) + (button.interactable ? " [button]" : " [button, not interactable]"));
            foreach (var toggle in s.GetComponentsInChildren<Toggle>())
                Console.WriteLine("  " + PathOf(toggle.transform, s.transform) + ": " + (toggle.isOn ? "on" : "off"));
        }
        // The world of a run: each living unit, where it stands and its HP.
        foreach (var ai in FrameDriver.Roots.SelectMany(r => r.GetComponentsInChildren<AIBase>()))
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} {1} at ({2:F1}, {3:F1}) HP {4:F0}",
                ai.roleState, ai.name, ai.transform.position.x, ai.transform.position.z, ai.HP));
        // What the hero can walk to: a random event, a treasure box, a pickup.
        foreach (var t in FrameDriver.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()))
            if (t.name == "RandomEvent" || t.name == "AwardBox" || t.name.StartsWith("award_"))
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:F1}, {2:F1})", t.name, t.position.x, t.position.z));
        // Advancing errorsShown in the loop itself marks each error as printed.
        for (; errorsShown < FrameDriver.Errors.Count; errorsShown++)
            Console.WriteLine("[error] " + FrameDriver.Errors[errorsShown].GetType().Name + ": " + FrameDriver.Errors[errorsShown].Message);
        Console.WriteLine("> ");
    }

    static string PathOf(Transform t, Transform root)
    {
        string p = t.name;
        // Names are joined from the object up to, but not including, the screen root, so a Text at
        // Panel/Title prints "Panel/Title", the same form transform.Find takes in FindShown.
        for (var x = t.parent; x != null && x != root; x = x.parent) p = x.name + "/" + p;
        return p;
    }
}
