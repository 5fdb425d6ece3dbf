// Stand-in for DOTween (not the real library): fades and local moves run over frame time by one hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Reaches its end value at its duration, then calls OnComplete once.
    public class Tweener
    {
        internal UnityEngine.Object target;
        internal float duration, start, end;
        internal Action<float> apply;
        internal double elapsed;
        internal float lastTime;
        private TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // One frame; true when finished or the target is gone.
        internal bool Step()
        {
            if (target == null)
            {
                return true;
            }
            if (Time.time != lastTime)
            {
                lastTime = Time.time;
                elapsed += Time.deltaTime;
            }
            // Float frame steps that add up to the duration finish on that frame.
            bool done = elapsed >= duration - 0.0001;
            apply(done ? end : start + (end - start) * (float)(elapsed / duration));
            if (done && onComplete != null)
            {
                onComplete();
            }
            return done;
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private static DOTweenRunner runner;
        private readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(UnityEngine.Object target, float duration, float start, float end, Action<float> apply)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            }
            // The frame that makes a tween does not count towards it.
            Tweener tween = new Tweener { target = target, duration = duration, start = start, end = end, apply = apply, lastTime = Time.time };
            runner.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            // Callbacks may start new tweens; those wait for the next frame.
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.Step())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        // Image and Text: the alpha of Graphic.color.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTweenRunner.Add(target, duration, target.color.a, endValue, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTweenRunner.Add(target, duration, target.localPosition.y, endValue, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? Mathf.Round(y) : y;
                target.localPosition = p;
            });
        }
    }
}
