using UnityEngine;	// Unity

/// <summary>
/// スクリーンショットを画像として保存するテストを操作するクラス
/// 
/// 参考
/// http://tatsu-zine.com/books/unity-scrrencapture
/// </summary>
public class ScreenCapture : MonoBehaviour
{
	// スクリーンショットの有無
	public bool shotOn;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Set shotOn to take one screenshot; it is cleared on the same frame so only one file is
		// written.
		if (this.shotOn) {
			// Each capture overwrites the same file name.
			Application.CaptureScreenshot ("screenshot.png");
			this.shotOn = false;
		}	
	}
}
