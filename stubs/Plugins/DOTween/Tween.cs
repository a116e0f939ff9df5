// Replacement for DOTween: a tween that moves one value of its target from the value found at its start to an end
// value, eased, over frames; Yoyo loops play back and forth, loops -1 repeat forever.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal Action onStart;
        internal Action<float> setter;
        internal float elapsed;
        internal bool started;
        internal bool killed;

        internal bool TargetGone()
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return target == null || (unityObject is object && unityObject == null);
        }

        // Advances by dt seconds and applies the value; true when the tween has ended.
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                onStart();
            }
            elapsed += dt;
            int loopCount = loops == 0 ? 1 : loops;
            if (duration <= 0f || (loopCount > 0 && elapsed >= duration * loopCount))
            {
                ApplyEnd();
                return true;
            }
            float position = elapsed / duration;
            int loop = (int)Math.Floor(position);
            ApplyLoop(loop, position - loop);
            return false;
        }

        // Jumps to the value at the end of the last loop (endless loops just stop).
        internal void Complete()
        {
            if (loops < 0)
            {
                return;
            }
            if (!started)
            {
                started = true;
                onStart();
            }
            ApplyEnd();
        }

        private void ApplyEnd()
        {
            int loopCount = loops == 0 ? 1 : loops;
            ApplyLoop(loopCount - 1, 1f);
        }

        private void ApplyLoop(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loops != 1 && loop % 2 == 1)
            {
                t = 1f - t;
            }
            setter(Easing.Evaluate(ease, t));
        }
    }

    public sealed class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
