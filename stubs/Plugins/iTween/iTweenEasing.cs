// Replacement for iTween (and DOTween): the easing curves by name (standard definitions), time 0..1 to progress.
using System;

internal static class iTweenEasing
{
    internal static float Evaluate(string name, float t)
    {
        switch (name)
        {
            case "easeInQuad":
                return t * t;
            case "easeOutQuad":
                return t * (2f - t);
            case "easeInOutQuad":
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "easeInCubic":
                return t * t * t;
            case "easeOutCubic":
                return 1f - Pow(1f - t, 3);
            case "easeInOutCubic":
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * Pow(1f - t, 3);
            case "easeInQuart":
                return Pow(t, 4);
            case "easeOutQuart":
                return 1f - Pow(1f - t, 4);
            case "easeInOutQuart":
                return t < 0.5f ? 8f * Pow(t, 4) : 1f - 8f * Pow(1f - t, 4);
            case "easeOutQuint":
                return 1f - Pow(1f - t, 5);
            case "easeInOutSine":
                return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
            case "easeOutExpo":
                return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
            case "easeInOutExpo":
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, 10f - 20f * t)) / 2f;
            case "easeOutCirc":
                return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
            case "easeInCirc":
                return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            case "easeInOutCirc":
                return t < 0.5f
                    ? (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4f * t * t))) / 2f
                    : ((float)Math.Sqrt(Math.Max(0f, 1f - (2f * t - 2f) * (2f * t - 2f))) + 1f) / 2f;
            case "easeOutBack":
                const float s = 1.70158f;
                float u = t - 1f;
                return u * u * ((s + 1f) * u + s) + 1f;
            case "easeOutBounce":
                return OutBounce(t);
            // Names with no case here, such as easeInSine, easeInExpo, spring or the elastic
            // curves, run linearly in this stub. iTween gives each of them its own curve.
            default:
                return t;
        }
    }

    private static float Pow(float x, float y)
    {
        return (float)Math.Pow(x, y);
    }

    private static float OutBounce(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
