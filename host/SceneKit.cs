using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers that build scene objects in code, as a scene file would hold them.
/// </summary>
public static class SceneKit {
    public static GameObject Obj(string name, GameObject parent = null, bool active = true) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>A UI panel: an object with a CanvasGroup, so that Fade drives it.</summary>
    public static GameObject Panel(string name, GameObject parent, bool active = true) {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<CanvasGroup>();
        return go;
    }

    public static Text Label(string name, GameObject parent, string text = "") {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button whose onClick holds the listener a scene would hold.</summary>
    public static T Button<T>(string name, GameObject parent, UnityAction action = null) where T : Button {
        var button = Add<T>(name, parent);
        if (action != null) button.onClick.AddPersistentListener(action);
        return button;
    }

    public static Button Button(string name, GameObject parent, UnityAction action = null) => Button<Button>(name, parent, action);

    /// <summary>Makes the object cover the screen, so that it takes the taps on what lies below it.</summary>
    public static T FullScreen<T>(T c) where T : Component {
        c.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        return c;
    }

    /// <summary>A button with a child "Text" label.</summary>
    public static T LabelButton<T>(string name, GameObject parent, UnityAction action = null) where T : Button {
        T button = Button<T>(name, parent, action);
        Label("Text", button.gameObject).gameObject.AddComponent<TextSizeFitter>();
        return button;
    }

    public static InputField Input(string name, GameObject parent) {
        var field = Add<InputField>(name, parent);
        field.textComponent = Label("Text", field.gameObject);
        Label("Placeholder", field.gameObject);
        return field;
    }

    /// <summary>A Localizer on the object, with one child label per text ID, named after the ID.</summary>
    public static Localizer Localized(GameObject go, params string[] ids) {
        var localizer = go.AddComponent<Localizer>();
        localizer.idList = ids.ToList();
        localizer.labelList = ids.Select(id => Label(id, go)).ToList();
        return localizer;
    }

    /// <summary>
    /// Gives each public GameObject or Component field still unassigned an object named after the
    /// field, under parent (a GameObject as a panel with a CanvasGroup); lists left null become empty lists.
    /// </summary>
    public static void Fill(Component c, GameObject parent) {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            if (f.DeclaringType.Namespace != null || f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && o == null)) continue;
            Type t = f.FieldType;
            if (t == typeof(GameObject)) {
                f.SetValue(c, Panel(f.Name, parent));
            } else if (typeof(Component).IsAssignableFrom(t)) {
                f.SetValue(c, Obj(f.Name, parent).AddComponent(t));
            } else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                f.SetValue(c, Activator.CreateInstance(t));
            }
        }
    }
}
