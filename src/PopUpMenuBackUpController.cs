/*
 * Drives a backup settings pop-up. The toggle sprite shows a stored flag for whether backup
 * sign-in is on, and the text shows the stored backup value, or a no-data message when it is 0.
 * Turning the toggle off logs out and clears the flag at once. Turning it on shows a loading
 * animation and tries to log in, and the flag and sprite change only if login succeeds.
 */
using UnityEngine;

public class PopUpMenuBackUpController : MonoBehaviour {

	public SpriteRenderer toggleButton;
	public Sprite toggleOn;
	public Sprite toggleOff;
	public TextMesh dateText;

	// Use this for initialization
	void Start () {
		if (IxdaLixUtil.GetBool("PREF_KEY_NEED_GPGS", false)) {
			toggleButton.sprite = toggleOn;
		} else {
			toggleButton.sprite = toggleOff;
		}
		int time = IxdaLixPlayerPrefs.GetInt ("PK_BACKUP_DATE", 0);
		if (time == 0) {
			dateText.text = "データはありません";
		} else {
			dateText.text = time.ToString ();
		}
	}
	public void Toggle () {
		bool isLogin = IxdaLixUtil.GetBool ("PREF_KEY_NEED_GPGS", false);
		if (isLogin) {
			BackUpManager.LogOut ();
			IxdaLixUtil.SetBool ("PREF_KEY_NEED_GPGS", false);
			toggleButton.sprite = toggleOff;
		} else {
			SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
				BackUpManager.Login (result => {
					SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
					if (result) {
						IxdaLixUtil.SetBool ("PREF_KEY_NEED_GPGS", true);
						toggleButton.sprite = toggleOn;
					}
				});
			});
		}
	}

	public void ButtonClose () {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss (gameObject);
	}
}
