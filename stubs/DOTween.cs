// Replacement for DOTween (DG.Tweening): real tweens, advanced by the engine's DOTween.ManualUpdate once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    /// <summary>
    /// Only three eases exist here, while DOTween has many more, such as InQuad and InOutSine.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutCubic }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween also has WorldAxisAdd and LocalAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween {
        internal object target;
        internal float delay, duration;
        internal double time; // double, so that 60 steps of 1/60f reach 1 s
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate, killed;
        // Called once the delay has passed: reads the start value and returns the applier of a
        // position p (0..1 within a loop, plus the loop number for Incremental loops).
        internal Func<Action<float>> begin;
        internal Action<float> apply;

        internal Tween() { }

        float Eval(float t) {
            switch (ease) {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        float Position(int loop, float f) {
            float e = Eval(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f);
            return loopType == LoopType.Incremental ? loop + e : e;
        }

        // Advances by dt; returns true when the tween has completed.
        internal bool Step(float dt) {
            time += dt;
            if (time < delay) return false;
            if (apply == null) apply = begin();
            double t = time - delay;
            if (duration <= 0 || (loops > 0 && t >= duration * loops)) {
                int last = Math.Max(loops, 1) - 1;
                apply(Position(last, 1));
                return true;
            }
            int loop = (int)(t / duration);
            apply(Position(loop, (float)(t / duration - loop)));
            return false;
        }

        internal void Complete() {
            if (loops < 0) return;
            if (apply == null) apply = begin();
            apply(Position(Math.Max(loops, 1) - 1, 1));
        }

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;
    }

    public class Tweener : Tween {
        internal Tweener(object target, float duration, Func<Action<float>> begin) {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.tweens.Add(this);
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) => a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) {
            return new Tweener(target, duration, () => {
                T start = getter();
                return p => setter(lerp(start, endValue, p));
            });
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(null, getter, setter, endValue, duration, Lerp);
        internal static Tweener To(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Make(target, getter, setter, endValue, duration, Lerp);
        internal static Tweener To(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Make(target, getter, setter, endValue, duration, Lerp);
        internal static Tweener To(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Make(target, getter, setter, endValue, duration, Lerp);

        public static int KillAll(bool complete = false) {
            int n = 0;
            foreach (var t in tweens.ToArray()) {
                if (t.killed) continue;
                if (complete && !t.TargetDestroyed) t.Complete();
                t.killed = true;
                n++;
            }
            tweens.RemoveAll(t => t.killed);
            return n;
        }

        internal static int Kill(object target) {
            int n = 0;
            foreach (var t in tweens) {
                if (t.target != target || t.killed) continue;
                t.killed = true;
                n++;
            }
            return n;
        }

        // Tweens created during this call are not in the snapshot: they start at the next call.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) {
            // Every live tween is stepped here, whatever its update type. DOTween itself advances
            // only tweens set to UpdateType.Manual in ManualUpdate, and updates the others on its
            // own.
            foreach (var t in tweens.ToArray()) {
                if (t.killed) continue;
                if (t.TargetDestroyed) { t.killed = true; continue; }
                try {
                    if (t.Step(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime)) t.killed = true;
                } catch (Exception e) {
                    Debug.LogWarning("DOTween: a tween's target threw and the tween was killed: " + e.Message);
                    t.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class ShortcutExtensions {
        static float Snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;
        static Vector2 Snap(Vector2 v, bool s) => new Vector2(Snap(v.x, s), Snap(v.y, s));
        static Vector3 Snap(Vector3 v, bool s) => new Vector3(Snap(v.x, s), Snap(v.y, s), Snap(v.z, s));

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            DOTween.To(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position, x => target.position = Snap(x, snapping), endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position.y, y => {
                var p = target.position;
                p.y = Snap(y, snapping);
                target.position = p;
            }, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale.x, x => {
                var s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(target, () => target.localScale.y, y => {
                var s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);

        // Tweens eulerAngles. Fast takes the shortest way on each axis; FastBeyond360 goes the full way to endValue.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
            return new Tweener(target, duration, () => {
                Vector3 start = target.eulerAngles, end = endValue;
                if (mode == RotateMode.Fast)
                    end = start + new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
                return p => target.eulerAngles = start + (end - start) * p;
            });
        }

        static float Shortest(float from, float to) {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// DOTween's DOKill also takes a complete flag that first sends the tweens to their end
        /// values. Here the target's tweens are only marked as killed.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.anchoredPosition, x => target.anchoredPosition = Snap(x, snapping), endValue, duration);

        static readonly System.Random random = new System.Random();

        // Moves through random offsets around the start position (vibrato per second, smaller towards
        // the end when fadeOut) and ends back at the start.
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
                float randomness = 90, bool snapping = false, bool fadeOut = true) {
            var tween = new Tweener(target, duration, () => {
                Vector2 start = target.anchoredPosition;
                int n = Math.Max(2, (int)Math.Round(duration * vibrato));
                var points = new Vector2[n + 1];
                float angle = (float)(random.NextDouble() * 360);
                for (int i = 1; i < n; i++) {
                    angle += 180f + (float)(random.NextDouble() * 2 - 1) * randomness;
                    float r = strength * (fadeOut ? 1f - (float)(i - 1) / n : 1f);
                    float rad = angle * MathF.PI / 180f;
                    points[i] = new Vector2(MathF.Cos(rad) * r, MathF.Sin(rad) * r);
                }
                return p => {
                    float x = Math.Clamp(p, 0f, 1f) * n;
                    int i = Math.Min((int)x, n - 1);
                    Vector2 a = points[i], b = points[i + 1];
                    target.anchoredPosition = Snap(start + a + (b - a) * (x - i), snapping);
                };
            });
            return tween.SetEase(Ease.Linear);
        }
    }
}
