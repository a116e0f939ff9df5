/*
 * Opens a web view, passing the given GameObject, on a redirect page for a code or on a dictionary
 * entry for a word, each URL-escaped.
 */
using UnityEngine;

public class StudyLogic {
	public StudyLogic() {
	}

	#region Methods

	public static void OpenReccomendPage(string code, GameObject gameObject) {
        SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://redirect.example/redirect/URLManager?code=" + WWW.EscapeURL(code), gameObject);
	}

	public static void OpenDictionary(string word, GameObject gameObject) {
        SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://ejje.weblio.jp/content/" + WWW.EscapeURL(word), gameObject);
	}

	#endregion
}
