// Stand-in for Unity's MonoBehaviour and coroutines: messages by name, StartCoroutine/StopCoroutine, Invoke and the yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, started, enableSent;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, true);
            if (m == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return Begin((IEnumerator)m.Invoke(this, args), methodName);
        }
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        Coroutine Begin(IEnumerator routine, string methodName) {
            if (!go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines() {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }

        // Invoke runs as a coroutine here: it ends with the object's activity as a coroutine does.
        public void Invoke(string methodName, float time) => StartCoroutine(Invoking(methodName, time));
        IEnumerator Invoking(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Engine.FindMethod(GetType(), methodName, false).Invoke(this, null);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done, atEndOfFrame;
        internal int steppedFrame;
        double resumeTime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool Ready => !done && !atEndOfFrame && steppedFrame != Time.frameCount
            && Time.timeAsDouble + 1e-6 >= resumeTime && (waitFor == null || waitFor.done);

        internal void Step() {
            steppedFrame = Time.frameCount;
            atEndOfFrame = false;
            waitFor = null;
            resumeTime = 0;
            bool more;
            try {
                more = routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (!more) {
                Stop();
                return;
            }
            switch (routine.Current) {
                case WaitForSeconds w: resumeTime = Time.timeAsDouble + w.seconds; break;
                case WaitForEndOfFrame _: atEndOfFrame = true; break;
                case Coroutine c: waitFor = c; break;
            }
        }

        internal void Stop() {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
