/*
 * Review reward popup offering a video for extra reward. VideoButton calls ConfirmManager.Save and
 * opens the video confirm, whose yes hides the video group and plays the video. VideoResult then
 * calls Pop, grants chocolate on success or reshows the video group on failure, and reports the
 * result.
 */
using UnityEngine;

public class ConfirmReviewReward : MonoBehaviour
{
	public TextMesh noteText;
	public GameObject videoGroup;
	private bool needDismiss = true;
	private bool videoFlag = false;

	public void VideoButton ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Save ();
		var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmVideoReward").GetComponent<ConfirmVideoRewardController>();
		confirm.SetNote (string.Empty);
		confirm.SetTitle ("動画を最後まで\n見てボーナス２倍に！", "Review", ()=> 
		{
			videoGroup.SetActive (false);
			videoFlag = false;
			SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo (VideoResult);
		});
		confirm.onNo = ()=> {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
		};
	}
	
	private void VideoResult (bool result)
	{
		// videoFlag is set after a rewarded result, so later callbacks are ignored until the video
		// confirm's yes action clears it.
		if (videoFlag) {
			return;
		}
		SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
		if (result) {
			videoFlag = true;
			videoGroup.SetActive (false);
			UserInfoDao.GetInst ().ObtainChocolate (1);
			noteText.text = "チョコ２個をゲット！";
		} else {
			videoGroup.SetActive (true);
		}
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete ("review",result);
	}

	public void ButtonOk ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
	}
}
