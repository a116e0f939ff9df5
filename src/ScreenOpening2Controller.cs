/*
 * Runs a scripted tutorial battle on stage 9999. Story 736 plays first, then AfterFirstStory sets
 * up a battle against the stage boss and starts StartTutorial. That coroutine walks the player
 * through allies, enemies, HP, panels and the timer. Winning shows a clear effect and a closing
 * message, then story 737 leads to the trophy screen. The waiting field is the single handshake
 * between the coroutines and the tutorial message callbacks: each step sets it true, and a
 * callback or a quiz state sets it false.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScreenOpening2Controller : MonoBehaviour, IRecieveBattleResult
{
	public GameObject battleAnchor;
	private AllyGroup allyGroup;
	private bool doneZako;
	private Stage stage;
	public List<CardOnHand> getCardList = new List<CardOnHand>();

	/// <summary>
	/// Shared by StartTutorial and StartShine. Every wait loop needs it true beforehand, or the
	/// loop ends at once.
	/// </summary>
	private bool waiting = true;

	// Use this for initialization
	void Start()
	{
		stage = StageDao.GetInst().Get(9999);
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		StoryProsess.StartStory(736, AfterFirstStory);
		ChainHolder.Clear ();
		TestStateHolder.Clear(stage);
	}


	/// <summary>
	/// Shines each genre panel in turn, 0.3 seconds apart, until waiting is false. It runs on the
	/// tutorial effect, so that effect's StopAllCoroutines ends it without stopping StartTutorial.
	/// </summary>
	private IEnumerator StartShine(){
		while(waiting){
			foreach(var genre in gameObject.transform.GetComponentsInChildren<PartGenreController>()){
				genre.Shine();
				if(!waiting) break;
				yield return new WaitForSeconds(0.3f);
			}
		}
	}

	private IEnumerator StartTutorial(){
		while(gameObject.transform.GetComponentsInChildren<PartAllyController>() == null) yield return null;

		foreach(var ally in gameObject.transform.GetComponentsInChildren<PartAllyController>()){
			ally.countSprite.gameObject.SetActive(false);
			ally.partSkillMark.gameObject.SetActive(false);
		}
		while(SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()) yield return null;
		
		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController>();
		
		// Clicks and taps are disabled before each message is set up. The step ends only when the
		// message's callback clears waiting.
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		tutorialEffect.DisableTap();
		tutorialEffect.SetY(-25);
		tutorialEffect.Set("これが味方のゆるキャラだよ！\n今回は僕の友だちを連れてきてるよ。",
		                                1.7f, -20, 400, delegate() {
			waiting = false;
		}, true);

		yield return new WaitForSeconds(0.3f);
		// Ally icons shine one by one, 0.15 seconds apart. The inner check lets a pass stop midway
		// once the callback fires.
		while(waiting){
			foreach (var ally in gameObject.transform.GetComponentsInChildren<PartAllyController>()) {
				ally.partIconAnchor.GetPartCompornent<PartIconController>().ShaderShine();
				yield return new WaitForSeconds(0.15f);
				if(!waiting) break;
			}
			yield return null;
		}
		yield return new WaitForSeconds(0.3f);
		
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		tutorialEffect.DisableTap();
		waiting = true;
		tutorialEffect.SetY(-15);
		tutorialEffect.Set("こっちが敵のゆるキャラだ！",
		                                1.5f, -40, 450, delegate() {
			waiting = false;
		}, true);
		
		while(waiting){
			foreach (var enemy in gameObject.transform.GetComponentsInChildren<PartEnemyController>()) {
				var shine = enemy.GetComponentInChildren<IconShine>();
				// The first pass over an enemy gives its card back a new ShineShader material and
				// an IconShine component. Later passes find that component and reuse it.
				if(shine == null){
				var back = enemy.GetComponentInChildren<PartCardController>().back;
				back.material = new Material(Shader.Find("Custom/ShineShader"));
				shine = back.gameObject.AddComponent<IconShine>();
				}
				
				shine.Flush(0);
				shine.FlashSpriteLong(true, 1.2f, 0.6f);
				if(!waiting) break;
				yield return new WaitForSeconds(0.3f);
			}
			yield return null;
		}
		
		tutorialEffect.EnableTap();
		tutorialEffect.SetFinger(90, -410, 100);
		tutorialEffect.SetY(-10);
		
		tutorialEffect.finger.MoveXYByLoop(0.3f, 1.2f, 650, 0, iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, false);
		tutorialEffect.Set("赤いバーが敵のHPで、\n左の数字が０になると攻撃してくるよ！",
		                   2, 0, 400, delegate() {
			waiting = false;
		}, true);
		// waiting is set after the Set call above, so this wait ends only when that callback fires
		// later.
		waiting = true;
		while(waiting){
			yield return null;
		}

		tutorialEffect.DisableTap();
		tutorialEffect.SetY(-35);
		// This message's callback is empty. The step instead ends when the quiz state becomes
		// GenreToSelection, and the message is hidden at that point.
		tutorialEffect.Set("四つのパネルの１つをタップしてね！\n問題に正解するとパネルと同じ色の\n味方が攻撃してくれるんだ。",
		                   2, 0, 700, delegate() {
		}, false);
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		var groupQuizeController = gameObject.GetComponentInChildren<GroupQuizeController>();
		waiting = true;
		tutorialEffect.StartCoroutine(StartShine());
		while(waiting){
			if(groupQuizeController.state.IsState(GroupQuizeController.QuizState.GenreToSelection)){
				waiting = false;
				tutorialEffect.Hide();
			} else {
				yield return null;
			}
		}
		tutorialEffect.StopAllCoroutines();

		waiting = true;
		while(waiting){
			// The quiz timer is let run until inTime is true, then inTime is cleared during the
			// timer explanation. The final callback sets inTime back and calls SetStartTime.
			if(groupQuizeController.inTime){
				waiting = false;
				Debug.Log("Time.timeScale" + Time.timeScale);
			} else {
				yield return null;
			}
		}
		yield return new WaitForSeconds(0.3f);

		groupQuizeController.inTime = false;
		tutorialEffect.EnableTap();
		tutorialEffect.SetY(-35);
		tutorialEffect.SetFinger(90, -410, -100);
		tutorialEffect.finger.MoveXYByLoop(0, 1.2f, 650, 0, iTween.EaseType.easeInOutSine, iTween.LoopType.pingPong, true);
		tutorialEffect.Set("これが制限時間だよ。\n制限時間以内に、４択問題に正解しよう！\nいいね？それじゃあレッツゴ〜！",
		                   2, 0, 970, delegate() {
			waiting = false;
			groupQuizeController.inTime = true;
			groupQuizeController.SetStartTime();
		}, true);
		waiting = true;
		while(waiting){
			yield return null;
		}

		UnityEngine.Object.Destroy(effectTutorial);
	}

	/// <summary>
	/// Called when story 736 ends. It creates the battle part, swaps in a new QuizeLogic and starts
	/// the tutorial. Battle setup then follows by calling AfterSecondStory directly, with no second
	/// story played.
	/// </summary>
	public void AfterFirstStory (){
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

		allyGroup = new AllyGroup ();
		allyGroup.Init ();
		SkillManager.SetAllyGroup (allyGroup);
		battleAnchor.GetComponent<IxdaLixPart>().CreatePart();

		battleAnchor.GetPartCompornent<BattleController>().quizeGroup.ChangeQuizeLogic (new QuizeLogic ());

		StartCoroutine(StartTutorial());

		foreach(var ally in gameObject.transform.GetComponentsInChildren<PartAllyController>()){
			ally.countSprite.gameObject.SetActive(false);
			ally.partSkillMark.gameObject.SetActive(false);
		}
		GameObject.Find("AttributeRef").gameObject.SetActive(false);
		AfterSecondStory ();
	}

	public void AfterSecondStory (){
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_6_DoneSecondStory");
		// The battle goes straight to stage.boss with false as Init's fourth argument. Clicks stay
		// disabled until the tutorial enables them at the panel step.
		var group = EnemyBuilder.buildGroup(stage.boss, 1, 1);
		group.InitAll();
		battleAnchor.GetPartCompornent<BattleController>().Init (group, allyGroup, 1, false, stage);
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick ();
	}

	/// <summary>
	/// Called when story 737 ends. The trophy screen receives the stage and every collected card
	/// once ScreenManager has shown it.
	/// </summary>
	public void AfterThirdStory (){
		ScreenManager.OnShowFinish finish = delegate(GameObject screen)
		{
			screen.GetComponent<ScreenTrophyController>().Show(stage, getCardList);
		};
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_8_DoneThirdStory");
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTrophy", finish);
	}

	public void GameOver (){
		var effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectGameover", 1);
		effect.GetComponent<EffectController>().SetOnFinish(()=>{
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTop");
			SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Clear ();
		});
	}

	/// <summary>
	/// Null cards are skipped. The clear effect has auto-delete off and its pending invokes
	/// cancelled, so it stays under the message. The message callback destroys the message, calls
	/// AutoDelete on the clear effect and starts story 737.
	/// </summary>
	public void Win (CardOnHand cardonHand){
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();
		if (cardonHand != null) {
			getCardList.Add (cardonHand);
		}
		var effect = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectClear", 1);
		effect.GetComponent<EffectController>().autoDelete = false;
		effect.GetComponent<EffectController>().CancelInvoke();

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController>();
		
		SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
		tutorialEffect.DisableTap();
		tutorialEffect.SetY(-10);
		tutorialEffect.Set("おめでとう！ニート達を倒したよ！！\nその調子でどんどん倒していってね。",
		                                2, 0, 140, delegate() {
				UnityEngine.Object.Destroy(effectTutorial);
				SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
				effect.GetComponent<EffectController>().AutoDelete();
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_7_DoneOpeningBoss");
				StoryProsess.StartStory(737, AfterThirdStory);
			}, true);
	}
	
	public void SelectAttribute(){
	}

	/// <summary>
	/// A wrong, timed-out or passed answer lowers each stored level above zero by one and rebuilds
	/// questions for all four genres. If both levels are zero or less, nothing changes. Example:
	/// word 2 and grammar 0 become word 1 and grammar 0.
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
