using System.Collections.Generic;

/// <summary>
/// <para>Define uniwebview:// scheme message.</para>
/// </summary>
public struct UniWebViewMessage {
    /// <summary>
    /// <para>Initializes with the raw message received.</para>
    /// </summary>
    /// <param name="rawMessage">Raw message in string.</param>
    public UniWebViewMessage(string rawMessage) : this() {
        this.rawMessage = rawMessage;
        // Splits on every "://"; fewer than two parts means there is no scheme and the message is
        // rejected.
        string[] schemeSeperatedArray = rawMessage.Split(new string[]{"://"},System.StringSplitOptions.None);
        if (schemeSeperatedArray.Length >= 2) {
            scheme = schemeSeperatedArray[0];
            string pathAndArgs = string.Empty;
            // Later parts are joined without the separator, so any further "://" in the rest is
            // dropped.
            for(int i = 1; i < schemeSeperatedArray.Length; i++) {
                pathAndArgs += schemeSeperatedArray[i];
            }
            // Only the text between the first and second '?' becomes arguments.
            string[] pathAndArgsArray = pathAndArgs.Split("?"[0]);
            // Trailing slashes are removed: "someaction/" becomes "someaction".
            path = pathAndArgsArray[0].TrimEnd(new char[]{'/'});
            args = new Dictionary<string, string>();
            if (pathAndArgsArray.Length > 1) {
                string[] argPairs = pathAndArgsArray[1].Split("&"[0]);
                foreach(string pair in argPairs) {
                    string[] keyValue = pair.Split("="[0]);
                    // Pairs without '=' are skipped; text after a second '=' is lost; a repeated
                    // key keeps its last value.
                    if (keyValue.Length > 1) {
                        args[keyValue[0]] = UnityEngine.WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        } else {
            // scheme, path and args are not assigned on this path, so they stay null.
            UnityEngine.Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
    /// <summary>
    /// <para>Gets the raw message.</para>
    /// <para>Sample: uniwebview://someaction/?key1=value1&key2=value2</para>
    /// </summary>
    /// <value>Raw message in string.</value>
    public string rawMessage { get; private set; }
    /// <summary>
    /// <para>Gets the scheme of the message.</para>
    /// <para>Sample: uniwebview</para>
    /// </summary>
    /// <value>Scheme of the url.</value>
    public string scheme { get; private set; }
    /// <summary>
    /// <para>Gets the path of the message.</para>
    /// <para>Sample: someaction</para>
    /// </summary>
    /// <value>Path of the message scheme.</value>
    public string path { get; private set; }
    /// <summary>
    /// <para>Gets the arguments of the message.</para>
    /// <para>Sample: 1</para>
    /// </summary>
    /// <value>A dictionary of arguments key-value pairs.</value>
    public Dictionary<string, string> args { get; private set; }
}
