// Stand-in for the UniWebView demo scene script: the alert it would show in the web view is logged.
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
    public void ShowAlertInWebview(float time, bool first)
    {
        Debug.Log("[WebView] alert " + time + (first ? " (first)" : string.Empty));
    }
}
