// Replacement for DOTween: the SpriteRenderer shortcuts the game calls (colour and alpha).
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = endValue;
            return TweenRunner.Add(target, duration, () => start = target.color, t =>
                target.color = new Color(
                    start.r + (endValue.r - start.r) * t,
                    start.g + (endValue.g - start.g) * t,
                    start.b + (endValue.b - start.b) * t,
                    start.a + (endValue.a - start.a) * t));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float start = 0f;
            return TweenRunner.Add(target, duration, () => start = target.color.a, t =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, start + (endValue - start) * t);
            });
        }
    }
}
