/*
 * Shares text plus a fixed link through SocialConnector, optionally with an image, and logs each
 * share to analytics. Tweet either shares at once or captures a screenshot and defers the share to
 * a coroutine hosted on the AnalyticsFacade singleton, since a static class cannot run coroutines
 * itself. TweetWithImagePathFromStreamingAsset first copies a bundled image to persistentDataPath
 * and falls back to a text-only share if that copy fails.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public static class EasyShare
{
    public static void Tweet(string text, bool withScreenShot, string fromInfo, string itemName = "")
    {
        // Both analytics calls run before any sharing, so the share is counted whatever the user
        // then does in the share sheet.
        FirebaseAnalyticsWrapper101.EventShare(fromInfo, itemName);
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Share(fromInfo);
        if (withScreenShot)
        {
            Application.CaptureScreenshot("shareimage.png");
            // On mobile, CaptureScreenshot writes a relative name under persistentDataPath, hence
            // this path. The file is written at the end of the frame, so the share waits a frame.
            string shareImagePath = Application.persistentDataPath + "/shareimage.png";
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.StartCoroutine(ShareWithScreenShot(text, shareImagePath));
        }
        else
        {
            SocialConnector.Share(text, "http://m.onelink.me/YOUR_ONELINK_ID");
        }
    }

    public static void TweetWithImagePathFromStreamingAsset(string text, string fromInfo, string imagePath)
    {
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Share(fromInfo);
        // StreamingAssets can sit inside a packed archive on some platforms, so the image is read
        // through WWW and written to persistentDataPath to give the share plugin a plain file
        // path.
        var copyFrom = Application.streamingAssetsPath + "/" + imagePath;
        var copyTo = Application.persistentDataPath + "/" + imagePath;
        var copyResult = CopyImg(copyFrom, copyTo);
        if (copyResult)
        {
            SocialConnector.Share(text, "http://m.onelink.me/YOUR_ONELINK_ID", copyTo);
        }
        else
        {
            SocialConnector.Share(text, "http://m.onelink.me/YOUR_ONELINK_ID");
        }
    }

    private static IEnumerator ShareWithScreenShot(string text, string shareImagePath)
    {
        // Waiting one frame lets the capture requested in Tweet be written before its path is
        // handed over.
        yield return null;
        SocialConnector.Share(text, "http://m.onelink.me/YOUR_ONELINK_ID", shareImagePath);
    }

    static bool CopyImg(string from, string to)
    {
        var www = new WWW(from);
        // Busy-waits on the request without yielding, so the calling thread is blocked until the
        // read finishes.
        while (!www.isDone)
        {
        }
        // On any error nothing is written and false sends the caller to the text-only share.
        if (string.IsNullOrEmpty(www.error))
        {
            File.WriteAllBytes(to, www.bytes);
            return true;
        }

        return false;
    }
}
