// Stand-in for the SocialConnector share plug-in: a share is logged ("[Share] ...") and recorded in Shares.
using System.Collections.Generic;
using UnityEngine;

public static class SocialConnector
{
    // Every share in order: { text, url, image path or null }.
    public static readonly List<string[]> Shares = new List<string[]>();

    public static void Share(string text, string url, string textureUrl)
    {
        Shares.Add(new[] { text, url, textureUrl });
        Debug.Log("[Share] " + text + " " + url + (textureUrl != null ? " " + textureUrl : string.Empty));
    }

    public static void Share(string text, string url)
    {
        Share(text, url, null);
    }
}
