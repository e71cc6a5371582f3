// Stand-in for the DOTween tweening library (DG.Tweening) (plain replacement written for this project; not DOTween's code).
// Tweens advance once a frame (Engine.Step) by the scaled frame time, end exactly on their target value and then
// call OnComplete. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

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
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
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

        /// <summary>Stops the target's tweens (completing them first when complete is true); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenRunner.Kill(target, complete);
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

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                n++;
                if (complete) Finish(t);
                t.killed = true;
            }
            tweens.RemoveAll(t => t.killed);
            return n;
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
            if (!t.started) { t.started = true; t.begin(); }
            t.apply(1f);
            t.killed = true;
            if (t.onComplete == null) return;
            try { t.onComplete(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        static float Eased(Ease e, float x)
        {
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1 - (float)Math.Cos(x * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(x * Math.PI)) / 2;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - 2 * (1 - x) * (1 - x);
                default: return 1 - (1 - x) * (1 - x);
            }
        }

        internal static void Reset() => tweens.Clear();
    }
}
