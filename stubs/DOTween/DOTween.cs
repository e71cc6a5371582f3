// Stand-in for the DOTween tweening library (DG.Tweening) (plain replacement written for this project; not DOTween's code).
// Tweens advance once a frame (Engine.Step) by the scaled frame time, end exactly on their target value and then
// call OnComplete. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, with OutQuad as the default as in DOTween, which offers many
    /// more.
    /// </summary>
    public enum Ease { OutSine, OutQuad }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, killed;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default, to = new Vector3(endValue, endValue, endValue);
            return TweenRunner.Add(target, duration, () => from = target.localScale, p => target.localScale = from + (to - from) * p, () => target.localScale = to);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0;
            return TweenRunner.Add(target, duration, () => from = target.anchoredPosition.x,
                p => target.anchoredPosition = new Vector2(from + (endValue - from) * p, target.anchoredPosition.y),
                () => target.anchoredPosition = new Vector2(endValue, target.anchoredPosition.y));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = 0;
            return TweenRunner.Add(target, duration, () => from = target.volume, p => target.volume = from + (endValue - from) * p, () => target.volume = endValue);
        }

        /// <summary>Stops the target's tweens.</summary>
        public static void DOKill(this Component target) => TweenRunner.Kill(target);
    }

    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply, Action end)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin };
            t.apply = p => { if (p >= 1f) end(); else apply(p); };
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// DOKill reaches this with no complete option and returns nothing, unlike DOTween's
        /// DOKill, which takes a complete flag and returns how many tweens it killed.
        /// </summary>
        internal static void Kill(UnityEngine.Object target)
        {
            foreach (Tween t in tweens)
                if (ReferenceEquals(t.target, target)) t.killed = true;
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) { t.killed = true; continue; }
                if (!t.started) { t.started = true; t.begin(); }
                t.elapsed += dt;
                if (t.elapsed >= t.duration) Finish(t);
                else t.apply(Eased(t.ease, t.elapsed / t.duration));
            }
            tweens.RemoveAll(t => t.killed);
        }

        static void Finish(Tween t)
        {
            t.apply(1f);
            t.killed = true;
            if (t.onComplete == null) return;
            try { t.onComplete(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        static float Eased(Ease e, float x) => e == Ease.OutSine ? (float)Math.Sin(x * Math.PI / 2) : 1 - (1 - x) * (1 - x);

        internal static void Reset() => tweens.Clear();
    }
}
