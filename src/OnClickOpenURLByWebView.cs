/*
 * Opens the configured URL in WebViewManager when clicked, passing this GameObject along.
 */
using UnityEngine;

public class OnClickOpenURLByWebView : MonoBehaviour {
    public string url;

    public void OnClick()
    {
        WebViewManager.Instance.Show(url, this.gameObject, null);
    }
}
