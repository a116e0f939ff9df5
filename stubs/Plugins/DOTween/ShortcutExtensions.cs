// Replacement for DOTween: the transform shortcuts the game calls (local move, local rotate, scale) and DOKill.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return TweenRunner.Add(target, duration, () => start = target.localPosition.x, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(Snap(start + (endValue - start) * t, snapping), p.y, p.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float start = 0f;
            return TweenRunner.Add(target, duration, () => start = target.localPosition.y, t =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, Snap(start + (endValue - start) * t, snapping), p.z);
            });
        }

        // Fast: each angle turns the shortest way (at most 180 degrees) to the end angle.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 turn = Vector3.zero;
            return TweenRunner.Add(target, duration, () =>
            {
                start = target.localEulerAngles;
                turn = new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
            }, t => target.localEulerAngles = start + turn * t);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenRunner.Add(target, duration, () => start = target.localScale,
                t => target.localScale = start + (endValue - start) * t);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return TweenRunner.Add(target, duration, () => start = target.localScale.y, t =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, start + (endValue - start) * t, s.z);
            });
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }

        private static float Shortest(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
