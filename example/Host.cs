/*
 * Drives the game through a simulated engine: Start resets everything, registers the build list
 * and loads Menu, then each Do call turns one text command into input, a tap or a wait, steps
 * frames and returns what changed on screen. A snapshot of objects, buttons and labels is kept in
 * seen. Changes compares a fresh snapshot against it and then replaces it, so each report covers
 * only what happened since the previous one. Scene loads feed that snapshot through the
 * sceneLoaded callback, and trigger contacts opened by taps are tracked so they end when a
 * collider goes off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Plays the engine's part: registers the build list, loads Menu, passes on the player's commands,
/// runs a frame after each and tells what a player would see change.
/// </summary>
public static class Host
{
    /// <summary>
    /// Snapshot that Changes compares: activeSelf per object, interactable per button, and text
    /// only for labels active in the hierarchy.
    /// </summary>
    class View
    {
        public string scene;
        public readonly Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();
        public readonly Dictionary<Button, bool> enabled = new Dictionary<Button, bool>();
        public readonly Dictionary<Text, string> labels = new Dictionary<Text, string>();
    }

    /// <summary>
    /// Keyed by "Object Method", the same string Tap builds from its first two words; several
    /// buttons may share one handler.
    /// </summary>
    static readonly Dictionary<string, List<(Button button, Action also)>> wires = new Dictionary<string, List<(Button, Action)>>();
    /// <summary>
    /// The marker is the first object an additive load built; once it compares equal to null,
    /// Changes prints the scene as closed.
    /// </summary>
    static readonly List<(string name, GameObject marker)> addedScenes = new List<(string, GameObject)>();
    /// <summary>
    /// Contacts opened by an OnTriggerEnter2D tap, kept until an exit tap or until Frames finds
    /// either collider off.
    /// </summary>
    static readonly List<(GameObject target, Collider2D own, Collider2D other)> triggers = new List<(GameObject, Collider2D, Collider2D)>();
    static readonly StringBuilder log = new StringBuilder();
    static View seen = new View();
    /// <summary>
    /// Set by Loaded during a step so that Frames runs one more step after the load.
    /// </summary>
    static bool loadedNow;

    public static string Start()
    {
        Engine.Reset();
        wires.Clear();
        addedScenes.Clear();
        triggers.Clear();
        log.Clear();
        seen = new View();
        // Four named scenes followed by Level_1 through Level_30, 34 in all.
        Engine.SetBuildList(new[] { "Menu", "LevelSelect", "shop", "Intro" }.Concat(Enumerable.Range(1, 30).Select(n => "Level_" + n)).ToArray());
        SceneManager.sceneLoaded += Loaded;
        SceneManager.LoadScene("Menu");
        // Two frames, plus any extra a load in the last one triggers, so Menu's Start has run
        // before the first report.
        Frames(2);
        return Changes();
    }

    /// <summary>
    /// At the end of input: Application.Quit, so progress is saved.
    /// </summary>
    public static void Quit() { Application.Quit(); }

    public static void ClearWires() { wires.Clear(); }

    /// <summary>
    /// A tap on the button runs that handler ("Object Method"), and also what the button does
    /// beside it; a handler with buttons runs only from one that is shown and enabled.
    /// </summary>
    public static void Wire(Button button, string handler, Action also = null)
    {
        if (!wires.ContainsKey(handler)) wires[handler] = new List<(Button, Action)>();
        wires[handler].Add((button, also));
    }

    /// <summary>
    /// Runs frames, ending the trigger contacts whose collider went off; a scene loaded in the last
    /// one gets a frame more, so that what its Start changes is printed with it.
    /// </summary>
    static void Frames(int count)
    {
        // Example: Frames(1) with a load during the step runs n=0, finds loadedNow true, and runs
        // n=1 as well; a load in that second step extends it again.
        for (int n = 0; n < count || loadedNow; n++)
        {
            loadedNow = false;
            Engine.Step();
            // ToList copies the matches, so removing from triggers inside the loop is allowed.
            foreach ((GameObject target, Collider2D own, Collider2D other) t in triggers.Where(t => Off(t.own) || Off(t.other)).ToList())
            {
                triggers.Remove(t);
                if (t.target != null && t.target.activeInHierarchy) t.target.SendMessage("OnTriggerExit2D", t.other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Under Unity's overloaded equality a destroyed collider also compares equal to null, so it
    /// counts as off.
    /// </summary>
    static bool Off(Collider2D collider) { return collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy; }

    static void Loaded(Scene scene, LoadSceneMode mode)
    {
        int before = Engine.Objects.Count;
        Scenes.Build(scene, mode);
        loadedNow = true;
        // Objects the load built go straight into seen, so the next report judges them against how
        // the scene was made rather than treating each as new.
        foreach (GameObject go in Engine.Objects.Skip(before)) Record(seen, go);
        if (mode != LoadSceneMode.Additive) return;
        addedScenes.Add((scene.name, Engine.Objects[before]));
        log.AppendLine(scene.name + " opened");
    }

    /// <summary>
    /// An object by name (a clone's too, or else by tag); "Name/2" is its third child.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // OrderBy is stable and false sorts first, so active objects are searched before inactive
        // ones, each group in creation order.
        List<GameObject> all = Engine.Objects.OrderBy(o => !o.activeInHierarchy).ToList();
        GameObject go = all.FirstOrDefault(o => o.name == parts[0]) ?? all.FirstOrDefault(o => o.name == parts[0] + "(Clone)")
            ?? all.FirstOrDefault(o => o.tag == parts[0]);
        foreach (string part in parts.Skip(1))
        {
            if (go == null) break;
            // Example: "Panel/2" takes Panel's third child by index; "Panel/Close" takes the child
            // of Panel named Close.
            go = int.TryParse(part, out int i) ? go.transform.GetChild(i).gameObject
                : all.FirstOrDefault(o => o.transform.parent == go.transform && o.name == part);
        }
        return go;
    }

    public static string Do(string command)
    {
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string refused = null;
        switch (words[0])
        {
            case "wait":
                // The word is seconds; Engine.FramesIn turns it into a frame count.
                Frames(Engine.FramesIn(float.Parse(words[1], CultureInfo.InvariantCulture)));
                break;
            case "axis":
                CrossPlatformInputManager.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                Frames(1);
                break;
            // Example: "press Jump" holds Jump's axis at 1 with the button down for one frame,
            // then releases it and zeroes the axis.
            case "press":
                CrossPlatformInputManager.SetAxis(words[1], 1);
                CrossPlatformInputManager.SetButtonDown(words[1]);
                Frames(1);
                CrossPlatformInputManager.SetButtonUp(words[1]);
                CrossPlatformInputManager.SetAxisZero(words[1]);
                break;
            case "swipe":
                // Example: "swipe -200" begins a touch at (400,300) and ends it at (200,300) one
                // frame later.
                Engine.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(400, 300) });
                Frames(1);
                Engine.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(400 + float.Parse(words[1], CultureInfo.InvariantCulture), 300) });
                Frames(1);
                break;
            default:
                refused = Tap(words);
                Frames(1);
                break;
        }
        return refused + Changes();
    }

    static string Tap(string[] words)
    {
        GameObject target = Find(words[0]);
        if (target == null) throw new ArgumentException("no object " + words[0]);
        if (words.Length < 2) throw new ArgumentException("say what to call on " + target.name);
        // Refusals return a bracketed note instead of throwing, so a frame still runs and the
        // changes still print.
        if (!target.activeInHierarchy) return "(" + target.name + " is not on screen)\n";
        Button own = target.GetComponent<Button>();
        if (own != null && !own.interactable) return "(" + target.name + " is disabled)\n";
        (Button button, Action also) usable = (null, null);
        // Only handlers registered with Wire are gated by buttons; an unwired handler runs on any
        // shown object whose own button, if any, is enabled.
        if (wires.TryGetValue(target.name + " " + words[1], out List<(Button button, Action also)> buttons))
        {
            usable = buttons.FirstOrDefault(w => w.button != null && w.button.gameObject.activeInHierarchy && w.button.interactable);
            if (usable.button == null) return "(no button for " + words[1] + " is shown and enabled)\n";
        }
        // The method is found on the first component that has one by that name, and only its first
        // parameter decides whether a value word is needed.
        ParameterInfo p = target.GetComponents<MonoBehaviour>()
            .Select(c => c.GetType().GetMethod(words[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .FirstOrDefault(m => m != null)?.GetParameters().FirstOrDefault();
        if (p != null && words.Length < 3) return "(" + words[1] + " takes a value)\n";
        object value = p == null ? null : Argument(p, words[2]);
        // other is the argument's collider, whether it was passed as a Collider2D or wrapped in a
        // Collision2D.
        Collider2D collider = target.GetComponent<Collider2D>(), other = value as Collider2D ?? (value as Collision2D)?.collider;
        if ((value is Collider2D || value is Collision2D) && (Off(collider) || Off(other)))
            return "(" + (Off(collider) ? target.name : words[2]) + "'s collider is switched off)\n";
        // Entering records the contact so Frames can send the matching exit when a collider goes
        // off.
        if (words[1] == "OnTriggerEnter2D") triggers.Add((target, collider, other));
        if (words[1] == "OnTriggerExit2D") triggers.RemoveAll(t => t.target == target && t.other == other);
        target.SendMessage(words[1], value);
        // The wired button's own action runs after the handler.
        usable.also?.Invoke();
        return null;
    }

    /// <summary>
    /// A number or a word, or for a contact the named object's collider (or a Collision2D with it).
    /// </summary>
    static object Argument(ParameterInfo p, string word)
    {
        if (p.ParameterType == typeof(string)) return word;
        if (p.ParameterType == typeof(float)) return float.Parse(word, CultureInfo.InvariantCulture);
        if (p.ParameterType == typeof(int)) return int.Parse(word);
        // Any other parameter type is taken as a contact: the word names an object whose
        // Collider2D is passed, wrapped in a Collision2D when the handler takes one.
        GameObject other = Find(word);
        if (other == null) throw new ArgumentException("no object " + word);
        Collider2D collider = other.GetComponent<Collider2D>();
        return p.ParameterType == typeof(Collision2D) ? new Collision2D(collider) : collider;
    }

    static View Look()
    {
        var view = new View { scene = SceneManager.GetActiveScene().name };
        foreach (GameObject go in Engine.Objects)
        {
            Record(view, go);
            Text label = go.GetComponent<Text>();
            if (label != null && go.activeInHierarchy) view.labels[label] = label.text;
        }
        return view;
    }

    /// <summary>
    /// Whether the object is shown, and its button enabled.
    /// </summary>
    static void Record(View view, GameObject go)
    {
        // activeSelf, not activeInHierarchy, so an object hidden only through its parent is not
        // reported as hidden.
        view.shown[go] = go.activeSelf;
        Button button = go.GetComponent<Button>();
        if (button != null) view.enabled[button] = button.interactable;
    }

    /// <summary>
    /// The scene, scenes opened or closed over it, panels shown or hidden, buttons enabled or
    /// disabled (a new scene's against how it was made, a new shown one when disabled), and each
    /// shown label's new text.
    /// </summary>
    static string Changes()
    {
        View now = Look();
        var text = new StringBuilder();
        if (now.scene != seen.scene) text.AppendLine("scene: " + now.scene);
        text.Append(log);
        log.Clear();
        // Example: an additive shop scene whose marker was destroyed prints "shop closed" once and
        // is dropped from the list.
        foreach ((string name, GameObject marker) in addedScenes.Where(s => s.marker == null).ToList())
        {
            text.AppendLine(name + " closed");
            addedScenes.Remove((name, marker));
        }
        foreach (KeyValuePair<GameObject, bool> go in now.shown)
        {
            // Only objects already in seen can be reported shown or hidden; one created since,
            // outside a scene load, is not.
            if (seen.shown.TryGetValue(go.Key, out bool was) && was != go.Value) text.AppendLine(go.Key.name + (go.Value ? " shown" : " hidden"));
            Button button = go.Key.GetComponent<Button>();
            // A button not seen before is reported only if it starts disabled while active in the
            // hierarchy.
            if (button != null && (seen.enabled.TryGetValue(button, out was) ? was != button.interactable : !button.interactable && go.Key.activeInHierarchy))
                text.AppendLine(go.Key.name + (button.interactable ? " enabled" : " disabled"));
            Text label = go.Key.GetComponent<Text>();
            // A label counts only while active; a new one prints when its text is non-empty.
            if (label != null && now.labels.TryGetValue(label, out string shown) && (seen.labels.TryGetValue(label, out string old) ? old != shown : !string.IsNullOrEmpty(shown)))
                text.AppendLine(go.Key.name + ": " + shown);
        }
        seen = now;
        return text.ToString();
    }
}
