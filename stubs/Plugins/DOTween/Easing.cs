// Replacement for DOTween: the easing curves, time 0..1 to progress; the same curves as iTween's by name.
namespace DG.Tweening
{
    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            return iTweenEasing.Evaluate("ease" + ease, t);
        }
    }
}
