/// <summary>
/// Names sent as event actions through AnalyticsFacade.SendEvent.
/// </summary>
public class Analytics
{
    public enum CountEventAction
    {
        Count,
    }
}
