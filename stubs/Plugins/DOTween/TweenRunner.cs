// Replacement for DOTween: the hidden runner on the "[DOTween]" object, made on first use, that advances every
// running tween by Time.deltaTime once a frame, in the order they were made.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Unlike DOTween, whose "[DOTween]" object is kept across scene loads, this runner is a plain
    /// scene object, so loading a scene ends it; the next Add then drops the old tweens and makes a
    /// new runner.
    /// </summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(object target, float duration, System.Action onStart, System.Action<float> setter)
        {
            Tweener tween = new Tweener();
            tween.target = target;
            tween.duration = duration;
            tween.onStart = onStart;
            tween.setter = setter;
            if (duration <= 0f)
            {
                // A zero-length tween sets its end value at once.
                tween.Advance(0f);
                return tween;
            }
            if (instance == null)
            {
                tweens.Clear();
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.target == target && !tween.killed)
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                    count++;
                    if (complete)
                    {
                        tween.Complete();
                    }
                }
            }
            return count;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.TargetGone() || tween.Advance(dt))
                {
                    tween.killed = true;
                    tweens.Remove(tween);
                }
            }
        }
    }
}
