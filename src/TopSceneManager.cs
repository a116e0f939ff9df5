/*
 * Counts down once per second from 10 and shows the seconds left; at zero it activates the web
 * view and stops repeating.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour {
	public GameObject webview;
	public Text countDownText;
	private int countDown = 10;

	// Use this for initialization
	void Start () {
		InvokeRepeating ("Show", 1f, 1f);
	}

	void Show() {
		countDown--;
		countDownText.text = "Show web view in " + countDown + "s";
		if (countDown == 0) {
			webview.SetActive (true);
			CancelInvoke();
		}
	}
}
