// A small working replacement for the tween library, written from what its callers here use
// (View_InBook, Object_Book, Basics, Sequences); not the library itself. Tweens really move their
// targets frame by frame, advanced by a hidden script on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum Ease { Linear, OutQuad }
    public enum RotateMode { Fast, WorldAxisAdd }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed, at;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool begun;

        internal bool complete => loops > 0 && elapsed >= duration * loops;

        // Puts the tween where it is `time` seconds after it began, loops included.
        internal void Goto(float time)
        {
            int loop = duration > 0 ? (int)(time / duration) : 0;
            if (loops > 0 && loop >= loops)
                loop = loops - 1;
            float t = duration > 0 ? Math.Min((time - loop * duration) / duration, 1) : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            if (ease == Ease.OutQuad)
                t = t * (2 - t);
            Apply(loopType == LoopType.Incremental ? loop + t : t);
        }

        // 0 is the start value, 1 the end value (and 2 the end of a second incremental loop).
        internal abstract void Apply(float position);
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        Vector3 from, to;
        internal bool relative, shortestAngles;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            to = endValue;
            DOTween.Add(this);
        }

        internal override void Apply(float position)
        {
            if (!begun)
            {
                begun = true;
                from = getter();
                if (relative)
                    to += from;
                if (shortestAngles)
                    to = from + new Vector3(Shortest(to.x - from.x), Shortest(to.y - from.y), Shortest(to.z - from.z));
            }
            setter(from + (to - from) * position);
        }

        static float Shortest(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();
        float lastAppended;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween) => Insert(lastAppended = Duration(), tween);

        public Sequence Join(Tween tween) => Insert(lastAppended, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.tweens.Remove(tween);
            tween.at = atPosition;
            parts.Add(tween);
            duration = Duration();
            return this;
        }

        public float Duration() => parts.Count == 0 ? 0 : parts.Max(part => part.at + part.duration * part.loops);

        internal override void Apply(float position)
        {
            float time = position * duration;
            foreach (var part in parts)
                if (part.begun || time >= part.at)
                    part.Goto(Math.Max(time - part.at, 0));
        }
    }

    // The hidden script that advances the tweens on the frame loop.
    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var tween in DOTween.tweens.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                tween.Goto(tween.elapsed);
                if (tween.complete)
                    DOTween.tweens.Remove(tween);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static MonoBehaviour runner;

        internal static void Add(Tween tween)
        {
            runner ??= new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            tweens.Add(tween);
        }

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        public static bool IsTweening(object target) => tweens.Exists(tween => tween.target == target);

        public static T SetRelative<T>(this T tween) where T : Tweener
        {
            tween.relative = true;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        // With complete, a tween that ends is first put at its end.
        public static int DOKill(this Component target, bool complete = false)
        {
            foreach (var tween in tweens.Where(tween => complete && tween.target == target && tween.loops > 0))
                tween.Goto(tween.duration * tween.loops);
            return tweens.RemoveAll(tween => tween.target == target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = v, endValue, duration);

        // A tween of one axis runs on the whole vector and sets only that axis.
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue, 0), duration);

        // Fast turns the shortest way to the angles; WorldAxisAdd adds that much about the world axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
                return new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration) { shortestAngles = true };
            var added = Vector3.zero;
            return new Tweener(target, () => added, v =>
            {
                target.rotation = Quaternion.Euler(v - added) * target.rotation;
                added = v;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, () => target.anchoredPosition3D, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector3(endValue, 0, 0), duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            new Tweener(target, () => new Vector3(target.sizeDelta.x, target.sizeDelta.y, 0), v => target.sizeDelta = new Vector2(v.x, v.y), new Vector3(endValue.x, endValue.y, 0), duration);
    }
}
