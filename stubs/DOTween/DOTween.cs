// Stand-in for the DOTween tweening library (namespace DG.Tweening): DOTween.To for float and
// Vector2, Transform.DOLocalRotate, SetEase, OnUpdate and OnComplete. Tweens advance only when the
// Unity host calls DOTween.Tick once per frame, and really interpolate along the ease curve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        /// <summary>Reads the start value (on the tween's first tick).</summary>
        internal abstract void Begin();
        /// <summary>Applies the eased fraction e (0 = start, 1 = end) through the setter.</summary>
        internal abstract void Apply(float e);
        /// <summary>Sets the exact end value.</summary>
        internal abstract void ApplyEnd();

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action begin;
        private readonly Action<float> apply;
        private readonly Action applyEnd;

        internal Tweener(Action begin, Action<float> apply, Action applyEnd, float duration)
        {
            this.begin = begin;
            this.apply = apply;
            this.applyEnd = applyEnd;
            this.duration = duration;
        }

        internal override void Begin() { begin(); }
        internal override void Apply(float e) { apply(e); }
        internal override void ApplyEnd() { applyEnd(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Add(new Tweener(
                () => start = getter(),
                e => setter(start + (endValue - start) * e),
                () => setter(endValue),
                duration));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            Vector2 start = default(Vector2);
            return Add(new Tweener(
                () => start = getter(),
                e => setter(new Vector2(start.x + (endValue.x - start.x) * e, start.y + (endValue.y - start.y) * e)),
                () => setter(endValue),
                duration));
        }

        internal static Tweener Add(Tweener t)
        {
            active.Add(t);
            return t;
        }

        /// <summary>
        /// Advances every tween that existed when the tick began by dt seconds. On its first tick a
        /// tween reads its start value and then advances. Each tick calls the setter, then OnUpdate;
        /// the final tick sets the end value, calls OnUpdate, then OnComplete, and drops the tween.
        /// </summary>
        internal static void Tick(float dt)
        {
            Tween[] snapshot = active.ToArray();
            foreach (Tween t in snapshot)
            {
                if (t.killed) continue;
                if (!t.started)
                {
                    t.started = true;
                    t.Begin();
                }
                t.elapsed += dt;
                if (t.elapsed >= t.duration)
                {
                    t.killed = true;
                    active.Remove(t);
                    t.ApplyEnd();
                    if (t.onUpdate != null) t.onUpdate();
                    if (t.onComplete != null) t.onComplete();
                }
                else
                {
                    t.Apply(Tween.Evaluate(t.ease, t.elapsed / t.duration));
                    if (t.onUpdate != null) t.onUpdate();
                }
            }
        }

        /// <summary>Drops every tween, running or not yet started.</summary>
        internal static void HostReset()
        {
            foreach (Tween t in active) t.killed = true;
            active.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens transform.localRotation from its current Euler angles to endValue, each axis by its
        /// shortest way round, applying Quaternion.Euler of the interpolated angles.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default(Vector3);
            Vector3 delta = default(Vector3);
            return DOTween.Add(new Tweener(
                () =>
                {
                    start = target.localRotation.eulerAngles;
                    delta = new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
                },
                e => target.localRotation = Quaternion.Euler(new Vector3(start.x + delta.x * e, start.y + delta.y * e, start.z + delta.z * e)),
                () => target.localRotation = Quaternion.Euler(endValue),
                duration));
        }

        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
