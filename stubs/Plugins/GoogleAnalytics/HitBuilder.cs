// Stand-in for the Google Analytics v4 plug-in: hit builders (custom dimensions, screen name) for LogScreen.
public abstract class HitBuilder<T> where T : HitBuilder<T>
{
    internal string Dimensions = string.Empty;

    public T SetCustomDimension(int dimensionNumber, string value)
    {
        Dimensions += " cd" + dimensionNumber + "=" + value;
        return (T)this;
    }
}

public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    internal string ScreenName;

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        ScreenName = screenName;
        return this;
    }
}
