/*
 * Drives an area's quest panel through the cycle Hided, FeedIn, Displayed, FadeOut and back to
 * Hided, held in one IxdaLixState. Start and Back each begin a step, and the coroutines
 * OnFadeInFinished and OnFadeOutFinished finish it. Each step returns early when
 * ChangeStateIfFailReturnTrue returns true, so a repeated call, such as a second Back during a
 * fade, does nothing. Province taps go to the owner, and the buttons open popups.
 */
using UnityEngine;
using System.Collections;

public class PartQuestAreaController : IxdaLixPartableBehaviour<IProvinceSelectable>,IBackable {
	public EnumArea area;

	private GameObject backButton; // クエスト画面の戻るボタン; 

	private IxdaLixState<State> state = new IxdaLixState<State>(State.Hided);

	enum State
	{
		Hided,
		FeedIn,
		Displayed,
		FadeOut
	}

	void Start() {
		// Start begins the fade-in only from Hided.
		if (state.ChangeStateIfFailReturnTrue(State.Hided, State.FeedIn))
		{
			return;
		}
	    GameObjectExtention.SetAllChildRendererEnable(gameObject, false);
	    StartCoroutine(OnFadeInFinished());
	    // The back button is found by its instantiated name, so it must already exist in the scene
	    // when this panel starts.
	    this.backButton = GameObject.Find("PartBack(Clone)");//検索
	    this.backButton.SetActive(false);
	}
	
	/// <summary>
	/// The first fade runs in 0 s and the second over 1 s. The back button appears 0.1 + 0.1 + 0.8
	/// = 1.0 s after Start, when the fade-in ends.
	/// </summary>
	public IEnumerator OnFadeInFinished () {
	    yield return new WaitForSeconds (0.1f);
	    iTween.FadeTo(this.gameObject, 0, 0f);
	    yield return new WaitForSeconds (0.1f);
	    iTween.FadeTo(this.gameObject, 1, 1.0f);
	    GameObjectExtention.SetAllChildRendererEnable(this.gameObject, true);
	    yield return new WaitForSeconds (0.8f);
	    this.backButton.SetActive(true);
	   	GameObjectExtention.SetAllChildRendererEnable(backButton, true);
		if (state.ChangeStateIfFailReturnTrue(State.FeedIn, State.Displayed))
		{
			yield break;
		}
	}

	public void ShowProvince(EnumProvince province) {
		owner.ProvinceSelect(province);
	}

	public void ButtonIntro() {
		Area areaObj = AreaDao.GetInst().Get(area);
		int storyId = areaObj.beforeStory;
		// A beforeStory of 0 means the area has no intro story, so no popup opens.
		if (storyId == 0) {
			return;
		}
		GameObject introStory = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStory", 1, false, false);
		// The callback given to SetStory switches the BGM to "Quest".
		introStory.GetComponent<StoryController>().SetStory(storyId, () => {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Quest");
		});
	}

	public void ButtonCategory() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCategoryStage", 1, false, true);
	}

	public void ButtonMonthly() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpStageMonthly", 1, false, true);
	}

	public void ButtonWeekly() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpStageWeekly", 1, false, true);
	}

	/// <summary>
	/// 発音練習への移動;
	/// </summary>
	public void ButtonPhonetic() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpStagePhonetic", 1);
	}
	public void Back()
	{
		// Back works only from Displayed, so it is ignored while the panel is still fading in.
		if (state.ChangeStateIfFailReturnTrue(State.Displayed, State.FadeOut))
		{
			return;
		}
	    iTween.FadeTo(this.gameObject, 0, 1.0f);
        owner.BackToArea(area);
        StartCoroutine(OnFadeOutFinished());
		this.backButton.SetActive(false);
	}

	public IEnumerator OnFadeOutFinished() {
		yield return new WaitForSeconds (1f);
		if (state.ChangeStateIfFailReturnTrue(State.FadeOut, State.Hided))
		{
			yield break;
		}
		SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(gameObject);
	}
}
