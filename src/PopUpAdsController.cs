/*
 * Drives a popup that offers rewarded ad videos. On start it shows the start group with one of two
 * randomly chosen messages and stamps and, when it applies, how many more views earn a reward. The
 * back and close buttons both dismiss the popup, clear the popup stack, reopen the menu popup with
 * a finish confirm, and call FriendUtil.Login; close also calls the optional close delegate first.
 * The play button checks connectivity first.
 */
using System.Collections.Generic;
using UnityEngine;


public class PopUpAdsController : MonoBehaviour
{
	public DelegateList.OnClose close;
	public TextMesh title;
	public TextMesh resulttext;
	public TextMesh tips;
	private List<WordTest> list;

	public GameObject startGroup;
	public GameObject resultGroup;

	public GameObject stamp1;
	public GameObject stamp39;

	public TextMesh detail;
	public TextMesh chocoGetText;

	private bool flag = false;

	public void Start ()
	{
		ShowStartScreen ();
	}

	private void ShowStartScreen ()
	{
		// 表示文字
		title.text = "動画をみて報酬ゲット!";
		resultGroup.SetActive (false);
		startGroup.SetActive (true);
		// 広告見ればチョコ１こプレゼント
		int rand = Random.Range (0, 3);		

		// Random.Range with int bounds excludes 3, so rand is 0, 1 or 2; case 0 is picked about
		// one time in three and the default the other two.
		switch (rand) {
		case 0:
			stamp39.SetActive (true);
			stamp1.SetActive (false);
			detail.text = "〜動画を見た後、ダウンロードPlease〜\nアプリがDLされて初めて売上になります。\nで開発資金の確保にご協力ください〜。\nこれからも頑張って改善します！";
			break;
		default:
			stamp1.SetActive (true);
			stamp39.SetActive (false);
			detail.text = "動画を見ると報酬がもらえるよ！\n５回見るとなんと「チョコ１こ」がゲット\nできるよ。(※1日１回だけ取得可能)";
			break;
		}

		// With a stored count of 2, restCnt is 3 and the label says 3 more views remain. The label
		// is cleared when restCnt reaches 0 or when the reward flag is true, which is also its
		// default when unset.
		var restCnt = 5 - IxdaLixPlayerPrefs.GetInt ("PREF_KEY_ADS_SHOW_COUNT", 0);
		if (restCnt > 0 && !IxdaLixUtil.GetBool ("PREF_KEY_GET_ADS_REWARD", true)) {
			chocoGetText.text = string.Format ("あと{0}回でチョコゲット", restCnt);
		} else {
			chocoGetText.text = string.Empty;
		}

	}

	/// <summary>
	/// 戻るボタン押下時の処理
	/// </summary>
	public void ButtonBack ()
	{		
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss (gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Clear ();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim ("PopUpMenu", 1);
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmFinish", true);
	
		///フレンドロビー
		FriendUtil.Login ();
	}

	/// <summary>
	/// クリアボタン押下時の処理
	/// </summary>
	public void ButtonClose ()
	{
		if (close != null) {
			// Runs before the teardown below; apart from this call the steps match ButtonBack.
			close ();
		}
		
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss (gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Clear ();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim ("PopUpMenu", 1);
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmFinish", true);
	
		///フレンドロビー 

		FriendUtil.Login ();
	}

	/// <summary>
	/// 広告再生
	/// </summary>
	public void ButtonPlayAds ()
	{
		if (!IxdaLixUtil.IsOnline ()) {
			// When offline, a network-error confirm is shown, and answering yes also dismisses
			// this popup.
			var popup = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError", true).GetComponent<ConfirmCommon> ();
			popup.onYes = delegate() {
				SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss (gameObject);
			};
			return;
		}
	}

	private void ShowRandomTips ()
	{
		// Each of the values 0 to 2 has a case, so a tip is always set.
		int rand = Random.Range (0, 3);		

		switch (rand) {
		case 0:
			tips.text = "~TIPS~\n動DLして端末の言語設定を“英語”にすると、\n海外ゲームを英語で楽しめたりするよ！\n楽しく遊びながら英語を学んじゃおう！！";
			break;
		case 1:
			tips.text = "~TIPS~\n動画では海外のアプリも紹介されている\nので、英語の勉強になるものがあるかも？！\n気になったアプリは落としてみてね。";
			break;
		case 2:
			tips.text = "~TIPS~\n広告動画は一定時間経つとまた見れるよう\nになるよ！プレイしながら待っててね♪";
			break;
		}			
	}
}
