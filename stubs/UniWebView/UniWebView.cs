// Stand-in for the UniWebView plug-in: the web view component records the URLs it loads (LoadedUrls) and
// whether it is shown. It is compiled with the game (src/Game.csproj), beside the plug-in's enums and helpers
// that src/ ships (UniWebViewEdgeInsets, UniWebViewTransitionEdge).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    // Every URL loaded by any web view, in order.
    public static readonly List<string> LoadedUrls = new List<string>();

    public bool backButtonEnable = true;

    public UniWebViewEdgeInsets insets;

    // True between Show and Hide.
    public bool shown { get; private set; }

    public string url { get; private set; }

    public void Load(string url)
    {
        this.url = url;
        LoadedUrls.Add(url);
        Debug.Log("[WebView] load " + url);
    }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        shown = true;
        Debug.Log("[WebView] shown " + url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        shown = false;
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void Stop()
    {
    }

    public void CleanCache()
    {
    }

    public void HideToolBar(bool animate)
    {
    }

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    public void SetUseWideViewPort(bool use)
    {
    }
}
