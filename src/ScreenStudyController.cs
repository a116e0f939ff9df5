/*
 * Study menu screen. On start it shows the number of pending review items as a card-count sprite.
 * Its button handlers open the other study screens, the report card, a recommendation page or a
 * share post.
 */
using UnityEngine;

public class ScreenStudyController : MonoBehaviour {

	public SpriteRenderer countSprite;
	public PartTagTikatanController tikatan;

	

	void Start ()
	{
		// Adds the latest, one-week and one-month review counts and uses the total's decimal text
		// as the sprite key. For example, 3+2+1 selects the sprite keyed "6".
		int mistakeWordCount = 0;
		mistakeWordCount += QuestionStateDao.GetInst().CountLatestReviewStateList();
		mistakeWordCount += QuestionStateDao.GetInst().CountOneWeekReviewStateList();
		mistakeWordCount += QuestionStateDao.GetInst().CountOneMonthReviewStateList();
		countSprite.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.CardCount, ""+mistakeWordCount);
	}

	public void ButtonTIkatan()
	{
		tikatan.CloseButton();
	}

	public void ReportButton()
	{
		// Clicks are disabled before the report prefab is loaded from Resources. The report card
		// is created and shown directly, not through ScreenManager.
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		GameObject reportCardView = MonoBehaviour.Instantiate(Resources.Load("Prefab/CanvasReport")) as GameObject;
		reportCardView.GetComponent<ReportCardController>().Show();
	}

	public void SelectCategoryButton()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenSelectCategory");
	}

	public void LevelSettingButton()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLevelSetting");
	}

	public void PreparationButton()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyPreparation");
	}

	public void ReviewButton()
	{
		// The review screen is the only one here opened with a loading step.
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenStudyReview");
	}

	public void RecordButton()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLog");
	}

	public void ReccomendButton()
	{
		StudyLogic.OpenReccomendPage("englishstory_study", gameObject);
	}

	public void ButtonTwitter()
	{
		EasyShare.Tweet("本日の学習状況 #英語物語 ", true, "ScreenStudy", string.Empty);
	}

}
