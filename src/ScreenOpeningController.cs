/*
 * Runs the opening battle on stage 9999 as two story-driven fights. The stage's before story leads
 * to a battle against the first group built from stage.enemy. A first win plays the before-boss
 * story and starts the boss battle. A second win plays the after-boss story and opens the trophy
 * screen. doneZako tells the two wins apart, and getCardList gathers the cards won for that
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOpeningController : MonoBehaviour, IRecieveBattleResult
{
	public GameObject battleAnchor;
	private AllyGroup allyGroup;
	private bool doneZako;
	private Stage stage;
	public List<CardOnHand> getCardList = new List<CardOnHand>();
	// Use this for initialization
	void Start()
	{
		stage = StageDao.GetInst().Get(9999);
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		StoryProsess.StartStory(stage.beforeStory, AfterFirstStory);
		ChainHolder.Clear ();
		TestStateHolder.Clear (stage);
	}

	/// <summary>
	/// Called when the opening story ends. Only the first built group is used, and Init gets true
	/// as its fourth argument, where the boss battle gets false.
	/// </summary>
	public void AfterFirstStory (){
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

		allyGroup = new AllyGroup ();
		allyGroup.Init ();
		SkillManager.SetAllyGroup (allyGroup);
		var group = EnemyBuilder.buildGroupList (stage.enemy, 1, 1);
		group [0].InitAll ();
		battleAnchor.GetComponent<IxdaLixPart>().CreatePart();
		battleAnchor.GetPartCompornent<BattleController>().Init (group [0], allyGroup, 1, true, stage);
		battleAnchor.GetPartCompornent<BattleController>().quizeGroup.ChangeQuizeLogic (new QuizeLogic ());
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_3_OpeningFirstStory");
		SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("ProsessOpeningTutorial");
		foreach(var ally in gameObject.transform.GetComponentsInChildren<PartAllyController>()){
			ally.countSprite.gameObject.SetActive(false);
		}
		GameObject.Find("AttributeRef").gameObject.SetActive(false);
	}

	public void AfterSecondStory (){
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_6_DoneSecondStory");
		// Clicks are enabled again and the battle part is recreated before the boss battle reuses
		// the same allyGroup.
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();	
		var group = EnemyBuilder.buildGroup(stage.boss, 1, 1);
		group.InitAll();
		battleAnchor.GetComponent<IxdaLixPart>().CreatePart();
		battleAnchor.GetPartCompornent<BattleController>().Init (group, allyGroup, 1, false, stage);
	}

	public void AfterThirdStory (){
		ScreenManager.OnShowFinish finish = delegate(GameObject screen)
		{
			screen.GetComponent<ScreenTrophyController>().Show(stage, getCardList);
		};
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_8_DoneThirdStory");
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTrophy", finish);
	}

	/// <summary>
	/// Once the game-over effect finishes, the top screen is shown.
	/// </summary>
	public void GameOver (){
		var effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectGameover", 1);
		effect.GetComponent<EffectController>().SetOnFinish(()=>{
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTop");
		});
	}

	public void Win (CardOnHand cardonHand){
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();
		if (cardonHand != null) {
			getCardList.Add(cardonHand);
		}
		// doneZako is false only on the first win. The first call therefore plays the before-boss
		// story, and the next shows the clear effect, whose finish starts the after-boss story
		// leading to AfterThirdStory.
		if (!doneZako) {
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_5_DoneOpeningZako");
			StoryProsess.StartStory(stage.beforeboss, AfterSecondStory);
			doneZako = true;
		} else {
			var effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectClear", 1);
			effect.GetComponent<EffectController>().SetOnFinish(()=>{
				SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_7_DoneOpeningBoss");
				StoryProsess.StartStory(stage.afterboss, AfterThirdStory);
			});
		}
	}
	
	public void SelectAttribute(){
	}

	/// <summary>
	/// Each stored level above zero drops by one and all four genres get new questions. If both
	/// levels are zero or less, the method returns with nothing changed.
	/// </summary>
	public void OnRecieveResult(EnumQuizeResult result){
		if (result == EnumQuizeResult.Wrong || result == EnumQuizeResult.TimeOver || result == EnumQuizeResult.Pass) {
			int lev = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0);
			int lev2 = GameFlagDao.GetInst ().GetInt ("GrammerLevelSetting", 0);
			if(lev <= 0 && lev2 <= 0) return;
			if(lev > 0){
				lev--;
				GameFlagDao.GetInst().SetInt("WordLevelSetting", lev);
			}
			if(lev2 > 0){
				lev2--;
				GameFlagDao.GetInst().SetInt("GrammerLevelSetting", lev2);
			}
			QuestionHolder.PrepareQuestion(EnumEvent.All);
			GroupQuizeController c = this.GetComponentInChildren<GroupQuizeController>();
			c.genre1.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
			c.genre2.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
			c.genre3.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
			c.genre4.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();

		}
	}

	public void Next(){
	}
}
