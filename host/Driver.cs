using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the player's and the renderer's part: the commands of the host, one per call.
/// </summary>
public static class Driver {
    static float Center(bool x) => x ? UnityEngine.Screen.width / 2f : UnityEngine.Screen.height / 2f;

    /// <summary>Runs one command line; returns what it prints (screen) or an empty string.</summary>
    public static string Run(string line) {
        string[] args = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0 || args[0].StartsWith("#")) return "";
        float F(int i, float def) => args.Length > i ? float.Parse(args[i], CultureInfo.InvariantCulture) : def;
        switch (args[0]) {
            case "wait": Engine.Run(F(1, 1)); break;
            case "tap": Tap(F(1, Center(true)), F(2, Center(false))); break;
            case "down": Down(F(1, Center(true)), F(2, Center(false))); break;
            case "up": Up(); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), args[1])); break;
            case "click": Click(args[1]); break;
            case "type": Type(args[1], args.Length > 2 ? args[2] : ""); break;
            case "choose": Choose(args[1], int.Parse(args[2])); break;
            case "screen": return Screen();
            case "quit": Engine.quitRequested = true; break;
            default: Console.WriteLine("unknown command: " + args[0]); break;
        }
        return "";
    }

    public static void Tap(float x, float y) {
        Down(x, y);
        Up();
    }

    public static void Down(float x, float y) {
        Engine.MouseDown(x, y);
        Engine.Step();
    }

    public static void Up() {
        Engine.MouseUp();
        Engine.Step();
    }

    public static void Key(KeyCode key) {
        Engine.KeyDown(key);
        Engine.Step();
    }

    /// <summary>A tap that lands on the topmost active button named name and runs its onClick; "name#n" picks the n-th of that name.</summary>
    public static bool Click(string name) {
        Button button = Named<Button>(name, true);
        bool hit = button != null && Clickable(button);
        if (!hit) Console.WriteLine("click " + name + ": " + (button == null ? "no such button" : "blocked"));
        Engine.MouseDown(Center(true), Center(false));
        if (hit) Guard(button.onClick.Invoke);
        Engine.Step();
        Up();
        return hit;
    }

    /// <summary>Sets the active InputField to text and runs its end of edit; "name#n" picks the n-th of that name.</summary>
    public static void Type(string name, string text) {
        InputField field = Pick<InputField>(name);
        field.text = text;
        Guard(() => field.onEndEdit.Invoke(text));
        Engine.Step();
    }

    public static void Choose(string name, int option) {
        Dropdown dropdown = Pick<Dropdown>(name);
        Guard(() => dropdown.value = option);
        Engine.Step();
    }

    /// <summary>Each visible panel and Text, with its object path, as the screen shows them.</summary>
    public static string Screen() {
        var sb = new StringBuilder();
        foreach (GameObject go in All()) {
            if (Alpha(go) < 0.01f) continue;
            if (go.GetComponent<CanvasGroup>() != null) sb.AppendLine("[" + Path(go) + Position(go) + "]");
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) sb.AppendLine(Path(go) + ": <" + image.sprite.name + ">");
            var text = go.GetComponent<Text>();
            if (text != null && text.text.Length > 0 && text.color.a > 0.01f)
                sb.AppendLine(Path(go) + ": " + text.text.Replace("\n", "\\n"));
        }
        return sb.ToString();
    }

    static void Guard(Action action) {
        try {
            action();
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }

    /// <summary>"name#n" is the n-th active one of that name; a plain name the first, or the topmost.</summary>
    static T Named<T>(string name, bool topmost) where T : Component {
        string[] parts = name.Split('#');
        T[] found = Find<T>(parts[0]).ToArray();
        if (parts.Length > 1) return found.ElementAtOrDefault(int.Parse(parts[1]) - 1);
        return topmost ? found.LastOrDefault() : found.FirstOrDefault();
    }

    static T Pick<T>(string name) where T : Component =>
        Named<T>(name, false) ?? throw new ArgumentException("no active " + typeof(T).Name + " named " + name);

    /// <summary>Active objects in drawing order: a later one is drawn above an earlier one.</summary>
    static IEnumerable<GameObject> All() {
        IEnumerable<GameObject> Walk(GameObject go) =>
            new[] { go }.Concat(go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).SelectMany(t => Walk(t.gameObject)));
        return Engine.SceneRoots().Where(r => r.activeSelf).SelectMany(Walk).ToList();
    }

    static IEnumerable<T> Find<T>(string name) where T : Component =>
        All().Where(g => g.name == name).Select(g => g.GetComponent<T>()).Where(c => c != null);

    /// <summary>Not clickable when disabled, under a CanvasGroup that takes no input, or below a full-screen button or image (the TapCanceler, a ScreenButton).</summary>
    static bool Clickable(Button button) {
        if (!button.enabled || !button.interactable) return false;
        for (Transform t = button.transform; t != null; t = t.parent) {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.blocksRaycasts || !group.interactable)) return false;
        }
        List<GameObject> order = All().ToList();
        int index = order.IndexOf(button.gameObject);
        return !order.Skip(index + 1).Any(Covers);
    }

    static bool Covers(GameObject go) {
        Vector2 size = go.GetComponent<RectTransform>().sizeDelta;
        return size.x >= UnityEngine.Screen.width && size.y >= UnityEngine.Screen.height && (go.GetComponent<Button>() != null || go.GetComponent<Image>() != null);
    }

    static float Alpha(GameObject go) {
        float alpha = 1;
        for (Transform t = go.transform; t != null; t = t.parent) {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null) alpha *= group.alpha;
        }
        return alpha;
    }

    /// <summary>Where a panel was moved to, if it was.</summary>
    static string Position(GameObject go) {
        Vector2 p = go.GetComponent<RectTransform>().anchoredPosition;
        return p == Vector2.zero ? "" : string.Format(CultureInfo.InvariantCulture, " at {0:0.#},{1:0.#}", p.x, p.y);
    }

    static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
}
