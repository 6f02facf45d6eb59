// Stand-in for UnityEngine.Events and UnityEngine.UI: events with runtime and scene (persistent) listeners,
// Text with estimated sizes, Image, Button, InputField and Dropdown. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Persistent listeners are the ones a scene file holds: Instantiate copies them, pointing at the copy
    /// when their target is inside the copied tree. Runtime listeners (AddListener) are not copied.
    /// </summary>
    public abstract class UnityEventBase {
        readonly List<Delegate> persistent = new List<Delegate>();
        readonly List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate call, bool isPersistent) => (isPersistent ? persistent : runtime).Add(call);
        protected IEnumerable<Delegate> Calls() => persistent.Concat(runtime).ToArray();
        public void RemoveAllListeners() => runtime.Clear();

        internal UnityEventBase CopyFor(Dictionary<Object, Object> map) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in persistent)
                copy.persistent.Add(d.Target is Object o && map.TryGetValue(o, out Object target)
                    ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) => Add(call, false);
        public void AddPersistentListener(UnityAction call) => Add(call, true);
        public void Invoke() {
            foreach (UnityAction call in Calls()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        public void AddPersistentListener(UnityAction<T0> call) => Add(call, true);
        /// <summary>A scene may wire a method that takes no argument.</summary>
        public void AddPersistentListener(UnityAction call) => Add(call, true);
        public void Invoke(T0 arg0) {
            foreach (Delegate call in Calls()) {
                if (call is UnityAction plain) plain();
                else ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase {
        public void AddPersistentListener(UnityAction<T0, T1> call) => Add(call, true);
        public void Invoke(T0 arg0, T1 arg1) {
            foreach (UnityAction<T0, T1> call in Calls()) call(arg0, arg1);
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public TextAnchor alignment;

        // Estimated: a wide (CJK) character takes fontSize, any other 0.55 of it; a line takes fontSize × lineSpacing.
        public float preferredWidth =>
            value.Split('\n').Select(l => l.Sum(c => c >= 0x1100 ? 1f : 0.55f)).DefaultIfEmpty(0).Max() * fontSize;
        public float preferredHeight => value.Length == 0 ? 0 : value.Split('\n').Length * fontSize * lineSpacing;
    }

    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable {
        public class SubmitEvent : UnityEvent<string> { }
        string value = "";
        public Text textComponent;
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Shown through textComponent, as the field draws it.</summary>
        public string text {
            get => value;
            set {
                this.value = value ?? "";
                if (textComponent != null) textComponent.text = this.value;
            }
        }
    }

    public class Dropdown : Selectable {
        public class OptionData {
            public string text;
            public OptionData() { }
        }
        public class DropdownEvent : UnityEvent<int> { }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>As in Unity: ignored while there are no options; a change runs onValueChanged.</summary>
        public int value {
            get => current;
            set {
                if (value == current || options.Count == 0) return;
                current = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions() {
            options.Clear();
            current = 0;
        }

        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }
}
