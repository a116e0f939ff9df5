/*
 * Controls the Japan map on the quest screen. It keeps the present and achievement badges, the
 * Ogasawara island and the tag-event label up to date, and it opens the other screens and popups.
 * A private state runs Displayed to FeedIn in ShowArea, FeedIn to BackOf in OnZoomIn, BackOf to
 * FadeOut in FadeInFrom, and back to Displayed in OnZoomOutFinished. The two zoom methods are
 * reached as named tween callbacks. The zoom-in offsets in ShowArea must stay the exact negatives
 * of the zoom-out offsets in FadeInFrom, or the map will not return to where it started.
 */
using UnityEngine;

/// <summary>
/// 地図の都道府県部品の制御
/// </summary>
public class PartQuestionJapanController : MonoBehaviour {

	/// <summary>
	/// 実績言われた数量を参照する
	/// </summary>
	public TextMesh achievementNoText;

	/// <summary>
	/// 新着バッジ
	/// </summary>
	public GameObject menuNewBatch;

	public GameObject ogasawara;

	private EnumArea nowArea;

	public GameObject lotteryButton;

	public GameObject tagEventLabel;

	private void ButtonTag()
	{
	    SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		// A nonzero T_CARDID makes this open the tag-event gacha popup. Otherwise it opens the tag
		// stage list behind a loading screen.
		int eventId = IxdaLixPlayerPrefs.GetInt("T_CARDID", 0);
		if (eventId != 0)
		{
	    	SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTagEventGacha", 1, false, true);
		}
		else
		{
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpTagStage", 1, false, true);
		}
	}

	private void ButtonFukubiki()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenLottery", null, false);
	}

	public void Start()
	{
		UpdatePresent();
		// Ogasawara appears on the map only once stage 5 has been cleared.
		if (StageStateDao.GetInst().IsClear(5))
		{
			this.ogasawara.SetActive(true);
		}
		else
		{
			this.ogasawara.SetActive(false);
		}
		// The achievement badge stays hidden until the refresh callback in CheckUpdateAchievement
		// sets the count.
		this.achievementNoText.transform.parent.gameObject.SetActive(false);
		// サーバから実績状況をダウンロード;
		CheckUpdateAchievement();
		// The tag-event label is set one frame after Start, and it uses the same T_CARDID test as
		// ButtonTag.
		CoroutineCommon.CallWaitForOneFrame(() =>
		{
            int eventId = IxdaLixPlayerPrefs.GetInt("T_CARDID", 0);
			if (eventId != 0)
			{
				this.tagEventLabel.SetActive(true);
		  		TweenFacade.FadeTo(this.gameObject, 0, 1);
				this.tagEventLabel.GetComponent<Renderer>().enabled = true;
			}
	   		else
			{
				 this.tagEventLabel.SetActive(false);
			}
		});
	}

	/// <summary>
	/// 実績出力を反映する
	/// </summary>
	public void CheckUpdateAchievement() {
		// The callback ignores isSucsess and the date, so the stored state and the badge are
		// refreshed even when the refresh fails.
		AchievementUtil.RefreshAchievementState((bool isSucsess, System.DateTime date) => {
			AchievementUtil.UpdateAchievementState();
			UpdateAchievement();
			return;
		});
	}

	/// <summary>
	/// 実績パーツの表示の実績数更新。
	/// </summary>
	private void UpdateAchievement() {
		// The callback can arrive after the player has left the quest screen, so the badge is only
		// changed while ScreenQuest(Clone) is shown.
		if (!SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenQuest(Clone)")) {
			return;
		}
		int num = AchievementUtil.CountClear();
		// A count of 0 hides the whole badge rather than showing "0".
		if (num > 0) {
			this.achievementNoText.text = num.ToString();
			this.achievementNoText.transform.parent.gameObject.SetActive(true);
		} else {
			this.achievementNoText.transform.parent.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// プレゼント状態反映する
	/// </summary>
	public void UpdatePresent() {
		// The badge turns on at the first present not yet shown and stops there. An empty list, or
		// one where every present has been shown, turns it off.
		System.Collections.Generic.List<int> presentIds = PresentDao.GetInst().GetAllId();
		if (0 < presentIds.Count) {
			for (int i = 0; i < presentIds.Count; i++)
			{
				if (!PresentDao.GetInst().IsPresentShown(presentIds[i]))
		    	{
					if (this.menuNewBatch != null)
					{
						this.menuNewBatch.SetActive(true);
					}
					return;
		    	}
			}
		}
		if (this.menuNewBatch != null)
		{
			this.menuNewBatch.SetActive(false);
		}
	}

	/// <summary>
	/// With hide true, the zoom starts at once. Otherwise StoryProsess.StartArea gets the
	/// parameterless ShowArea as its callback, and nowArea, set first, tells that callback which
	/// area to zoom to.
	/// </summary>
	public void ShowArea(EnumArea areaId, bool hide = false){
		nowArea = areaId;
		if (hide) {
			ShowArea();
			return;
		}
		StoryProsess.StartArea(areaId, ShowArea);
	}

	/// <summary>
	/// The map starts in Displayed, the only state from which ShowArea may zoom in.
	/// </summary>
	private IxdaLixState<State> state = new IxdaLixState<State>(State.Displayed);

	private enum State
	{
		Displayed,
		FeedIn,
		BackOf,
		FadeOut
	}

	/// <summary>
	/// 画面表示
	/// </summary>
	public void ShowArea(){
		// A zoom-in starts only from Displayed, so taps repeated during a zoom are ignored.
		if (state.ChangeStateIfFailReturnTrue(State.Displayed, State.FeedIn))
		{
			return;
		}
		var effectManager = SingletonMonoBehaviour<EffectManager>.Instance;
		// Clicks stay disabled until OnZoomIn enables them again.
		effectManager.DisableClick();
		transform.GetComponentInParent<ScreenQuestController> ().AreaSelect (nowArea);
		TweenFacade.FadeTo(this.gameObject, 1, 0);
		// An area missing from this switch starts no tween, so OnZoomIn is not called from here
		// and the state stays FeedIn with clicks off. For example, Kanto moves by (-1460, -1010)
		// and scales to 3.2 over 0.8 s, and FadeInFrom undoes this with (1460, 1010) and scale 1.
		switch (nowArea) {
		case EnumArea.Kanto:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -1460, -1010, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3.2f, 3.2f);
			break;
		case EnumArea.Kinki:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -791, -1350, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3.5f, 3.5f);
			break;
		case EnumArea.Kyushu:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 210, -460, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 2.1f, 2.1f);
			break;
		case EnumArea.Ogasawara:
			TweenFacade.MoveXYBy(this.gameObject, 0.9f, -1700, -1630, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.9f, 5.2f, 5.2f);
			break;
		case EnumArea.Tohoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -1580, -1300, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3.1f, 3.1f);
			break;
		case EnumArea.Chugoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -360, -1648, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3.9f, 3.9f);
			break;
		case EnumArea.Chubu:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -1035, -1100, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3f, 3f);
			break;
		case EnumArea.Shikoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -250, -920, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3f, 3f);
			break;
		case EnumArea.Okinawa:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 0, -3700, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 6f, 6f);
			break;
		case EnumArea.Hokkaido:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -1440, -1600, gameObject, "OnZoomIn");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 3f, 3f);
			break;
		}
	}

	/// <summary>
	/// 実績ページを表示;
	/// </summary>
	public void ButtonAchievement() {
		// The deadline is stored as a tick count in text. The default "0" always chooses the
		// loading path, and stored text that is not a number makes long.Parse throw.
		long deadLine = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE", "0"));
        // The deadline is compared with UTC plus 9 hours in ticks. Until it passes, the screen
        // opens without the loading step.
        if (deadLine > System.DateTime.UtcNow.AddHours(9).Ticks) {
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenAchievement", null, false);
		} else {
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenAchievement", null);
		}
	}

	/// <summary>
	/// トーナメントページ
	/// </summary>
	public void ButtonTournament() {
		// lockLoading is set before ShowScreenWithLoading is called.
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenTournament", null);
	}

	/// <summary>
	/// 贈り物
	/// </summary>
	public void ButtonPresent() {
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopupPresents", 1, true, true);
	}

	public void ButtonVillage() {
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenVillage", null, false);
	}

	/// <summary>
	/// FeedInがまとめ時にお呼びします
	/// </summary>
	public void OnZoomIn () {
		if (state.ChangeStateIfFailReturnTrue(State.FeedIn, State.BackOf))
		{
			return;
		}
		// Once zoomed in, the map is deactivated, and FadeInFrom activates it again.
		this.gameObject.SetActive (false);
		var effectManager = SingletonMonoBehaviour<EffectManager>.Instance;
		effectManager.EnableClick();
	}

	public void FadeInFrom (EnumArea area) {
		// A zoom-out runs only after a finished zoom-in (BackOf), using the area passed in rather
		// than nowArea.
		if (state.ChangeStateIfFailReturnTrue(State.BackOf, State.FadeOut))
		{
			return;
		}
		this.gameObject.SetActive (true);
		var effectManager = SingletonMonoBehaviour<EffectManager>.Instance;
		effectManager.DisableClick();
		TweenFacade.FadeTo(this.gameObject, 0.9f, 1);
		// Each case reverses the matching ShowArea offset and scales back to 1. Ogasawara uses 0.9
		// s, like its zoom-in.
		switch (area) {
		case EnumArea.Kanto:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 1460, 1010, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Kinki:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 791, 1350, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Ogasawara:
			TweenFacade.MoveXYBy(this.gameObject, 0.9f, 1700, 1630, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.9f, 1f, 1f);
			break;
		case EnumArea.Kyushu:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, -210, 460, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Tohoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 1580, 1300, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Chugoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 360, 1648, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Chubu:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 1035, 1100, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Shikoku:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 250, 920, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Okinawa:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 0, 3700, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		case EnumArea.Hokkaido:
			TweenFacade.MoveXYBy(this.gameObject, 0.8f, 1440, 1600, gameObject, "OnZoomOutFinished");
			TweenFacade.ScaleXYTo(this.gameObject, 0.8f, 1f, 1f);
			break;
		}
	}
	/// <summary>
	/// TweenでFadeOut/OnZoomOutが終わった後の処理
	/// </summary>
	void OnZoomOutFinished () {
		// The cycle ends back in Displayed here, which the next ShowArea needs.
		if (state.ChangeStateIfFailReturnTrue(State.Displayed)) {
			return;
		}
		var effectManager = SingletonMonoBehaviour<EffectManager>.Instance;
		effectManager.EnableClick ();
	}

	#region ButtonEvent(追加関数)
	/// <summary>
	/// スペシャルステージ;
	/// </summary>
	public void ButtonSpecial() {
		int tgThemeId = IxdaLixPlayerPrefs.GetInt("PK_TG_THEMEID", 0);
		// THEMEIDはプロビンスIDを格納している;
		StoryProsess.StartProvince((EnumProvince)tgThemeId, () => {
			var effect = SingletonMonoBehaviour<EffectManager>.Instance;
			effect.ShowLoadingWithAnim(() => {
				SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTGEventTop", 1, false, true);
			});
		}, 1);
	}
	#endregion // ButtonEvent(追加関数)
}
