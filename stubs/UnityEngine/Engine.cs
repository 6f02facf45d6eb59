// Engine stand-in's player loop: scenes, prefabs, activation, messages, frames, destroys and cloning.
// Not a Unity type: the host (host/) and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine {
    public static class Engine {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly HashSet<GameObject> keptOnLoad = new HashSet<GameObject>();
        static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly List<Component> deferred = new List<Component>();
        static int deferDepth;
        static int pendingScene = -1;
        static double fixedTime;
        internal static bool buildingAsset;
        internal static string sceneName = "";

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        public static void RegisterScene(int index, string name, Action build) {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Builds a prefab template: it never runs; Resources.Load returns it and Instantiate copies it.</summary>
        public static void RegisterPrefab(string name, Func<GameObject> build) {
            buildingAsset = true;
            try {
                GameObject template = build();
                template.name = name;
                prefabs[name] = template;
            } finally {
                buildingAsset = false;
            }
        }

        internal static GameObject Prefab(string name) => prefabs.TryGetValue(name, out GameObject go) ? go : null;

        /// <summary>Destroys the scene's roots (not DontDestroyOnLoad ones), builds the registered scene and wakes it.</summary>
        public static void LoadScene(int index) {
            if (!scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
                throw new ArgumentException("Scene " + index + " is not registered");
            foreach (GameObject root in roots.ToArray())
                if (!keptOnLoad.Contains(root)) DestroyNow(root);
            sceneName = scene.Key;
            deferDepth++;
            try {
                scene.Value();
            } finally {
                Resume();
            }
        }

        internal static void RequestScene(int index) => pendingScene = index;

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Step(float dt = 1f / 60f) {
            Time.frameCount++;
            // This adds the step's dt instead of reading the wall clock, so realtimeSinceStartup
            // counts only simulated frames, unlike Unity.
            Time.realtimeSinceStartup += dt;
            float delta = dt * Time.timeScale;
            Time.timeAsDouble += delta;

            Pass("Start");
            Time.deltaTime = Time.fixedDeltaTime;
            // Fixed steps catch up to game time with no cap, so one long Step runs as many
            // FixedUpdate passes as fit; Unity limits a frame with Time.maximumDeltaTime.
            while (fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-6) {
                fixedTime += Time.fixedDeltaTime;
                Pass("FixedUpdate");
            }
            Time.deltaTime = delta;
            Pass("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.ManualUpdate(delta, dt);
            Pass("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames of 1/60 s for the given seconds of game time.</summary>
        public static void Run(float seconds) {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        public static void MouseDown(float x, float y) => Input.Press(new Vector3(x, y, 0));
        public static void MouseUp() => Input.Release();
        public static void KeyDown(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>Every live root GameObject, scene and DontDestroyOnLoad ones, in creation order.</summary>
        public static IEnumerable<GameObject> SceneRoots() => roots.ToArray();

        /// <summary>Forgets every object, scene, prefab and timer, as a fresh start of the player.</summary>
        public static void Reset() {
            foreach (GameObject g in Walk(roots).ToArray()) {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            roots.Clear();
            keptOnLoad.Clear();
            components.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            endOfFrame.Clear();
            scenes.Clear();
            prefabs.Clear();
            deferred.Clear();
            deferDepth = 0;
            pendingScene = -1;
            fixedTime = 0;
            buildingAsset = false;
            sceneName = "";
            quitRequested = false;
            Time.Reset();
            Input.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            DG.Tweening.DOTween.KillAll();
        }

        internal static IEnumerable<GameObject> Walk(IEnumerable<GameObject> from) {
            foreach (GameObject g in from.ToArray()) {
                yield return g;
                foreach (GameObject c in Walk(g.transform.children.Select(t => t.gameObject))) yield return c;
            }
        }

        internal static IEnumerable<Component> LiveComponents() => components.Where(c => !c.destroyed);

        internal static void AddRoot(GameObject go) {
            if (!go.isAsset) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) {
            roots.Remove(go);
            keptOnLoad.Remove(go);
        }

        internal static void KeepOnLoad(GameObject root) {
            if (roots.Contains(root)) keptOnLoad.Add(root);
        }

        internal static void Attach(GameObject go, Component c) {
            c.go = go;
            go.components.Add(c);
            if (go.isAsset) return;
            components.Add(c);
            if (deferDepth > 0) deferred.Add(c);
            else if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
        }

        static void Resume() {
            if (--deferDepth > 0) return;
            Component[] batch = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in batch)
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb) {
            if (mb.enableSent) {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
            mb.StopAllCoroutines();
        }

        internal static void ActivationChanged(GameObject go, bool active) {
            if (go.isAsset || deferDepth > 0) return;
            foreach (Component c in go.components.ToArray()) {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active && go.activeInHierarchy) Activate(mb);
                else if (!active) Deactivate(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(MonoBehaviour mb) {
            if (mb.gameObject.isAsset || deferDepth > 0 || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else if (mb.enableSent) {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool coroutine) {
            var key = (type, name, coroutine);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= (coroutine ? 1 : 0));
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        static void Send(MonoBehaviour mb, string message) {
            MethodInfo m = FindMethod(mb.GetType(), message, false);
            if (m == null) return;
            try {
                if (m.Invoke(mb, null) is IEnumerator routine) mb.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }

        static void Pass(string message) {
            foreach (Component c in components.ToArray()) {
                if (!(c is MonoBehaviour mb) || !mb.awoken || !mb.isActiveAndEnabled) continue;
                if (message == "Start") {
                    if (mb.started) continue;
                    mb.started = true;
                } else if (!mb.started) continue;
                Send(mb, message);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) {
            if (t > 0) delayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void EndOfFrame() {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.atEndOfFrame && !c.done) c.Step();
            foreach (Action a in endOfFrame.ToArray()) a();
            endOfFrame.Clear();
            foreach (KeyValuePair<Object, double> d in delayedDestroy.ToArray()) {
                if (d.Value > Time.timeAsDouble + 1e-6) continue;
                delayedDestroy.Remove(d);
                pendingDestroy.Add(d.Key);
            }
            while (pendingDestroy.Count > 0) {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene >= 0) {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        static void DestroyNow(Object o) {
            if (o.destroyed) return;
            if (o is GameObject g) {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                else RemoveRoot(g);
                g.destroyed = true;
            } else if (o is Component c && !(c is Transform)) {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            } else {
                o.destroyed = true;
            }
        }

        static void DestroyComponent(Component c) {
            if (c is MonoBehaviour mb) {
                Deactivate(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new NotSupportedException("Instantiate supports GameObjects and Components");
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject copy;
            try {
                copy = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                if (parent == null || worldPositionStays) {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                }
            } finally {
                Resume();
            }
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeFlag = src.activeFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.SetParent(parent, false);
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)dst.transform;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            dt.size = st.size;
            foreach (Component c in src.components.Skip(1)) {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(dst, d);
                map[c] = d;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        // Copies what Unity serialises: public and [SerializeField] fields of scripts, every field of
        // engine types; references inside the copied tree point at the copies.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType) {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        internal static object Remap(object value, Dictionary<Object, Object> map) {
            switch (value) {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e:
                    return e.CopyFor(map);
                case Array a: {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType: {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Remap(item, map));
                    return copy;
                }
                // Any other value, including an instance of a plain serializable class, is copied
                // by reference, so the clone shares it with the original; Unity's Instantiate
                // gives the copy its own instance.
                default:
                    return value;
            }
        }
    }
}
