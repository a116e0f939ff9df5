// Stand-in for the Google Analytics v4 plug-in: the tracker component logs screens, events, social hits and
// transactions ("[Analytics] GA ..."); nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("[Analytics] GA session start");
    }

    public void LogScreen(string title)
    {
        Debug.Log("[Analytics] GA screen " + title);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Debug.Log("[Analytics] GA screen " + builder.ScreenName + builder.Dimensions);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("[Analytics] GA event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        Debug.Log("[Analytics] GA social " + socialNetwork + "/" + socialAction + "/" + socialTarget);
    }

    /// <summary>
    /// Tax and shipping are ignored here; the GA plug-in sends them with the transaction hit.
    /// </summary>
    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
    {
        Debug.Log("[Analytics] GA transaction " + transID + " " + affiliation + " " + revenue);
    }
}
