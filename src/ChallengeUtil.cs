/*
 * Starts each stage mode (Ura province stages, event stages, tournaments, review stages and normal
 * stages) by storing the request in static fields, filling the question queue through
 * QuestionHolder, clearing loaded objects and sprites, and showing an explore screen with a stage.
 * Most modes have a Go method that starts at once and a Preparation method that first shows
 * ScreenStagePreparation and hands it the start method as onStart. The start methods read the
 * static fields only when they run, so those fields must be set before the preparation screen's
 * callback fires. Ura and tournament stages are built inside the screen-shown callback from the
 * province's regular stages, with level-based multipliers written into their enemy and boss
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ChallengeUtil {
	/// <summary>
	/// Request state written by the Go and Preparation methods and read later by the start methods,
	/// possibly from the preparation screen's onStart callback.
	/// </summary>
	static Stage nowStage;
	static int nowNeedAp;
	static Province nowProvince;
	static EnumEvent nowEvent;
	/// <summary>
	/// Multipliers passed to SetStage by normal, review and event starts. Normal and review starts
	/// overwrite them with strength halved. Event starts reuse whatever was last stored, or 1 if
	/// nothing has been stored yet.
	/// </summary>
	public static float hpTimes = 1;
	public static float strTimes =1;
	//裏ステージ開始
	public static void PreparationUraStage(Province province,int needAp){
		// Questions come from the All mix; the province and AP cost are consumed only when the
		// preparation screen calls StartUra.
		nowNeedAp = needAp;
		nowProvince = province;
		QuestionHolder.PrepareQuestion(EnumEvent.All);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStagePreparation", (GameObject screen) => {
			screen.GetComponent<ScreenStagePreparationController>().onStart = StartUra;
		}, false);
	}
	/// <summary>
	/// Same setup as PreparationUraStage, but it skips the preparation screen and starts
	/// immediately.
	/// </summary>
	public static void GoUraStage(Province province,int needAp){
		nowNeedAp = needAp;
		nowProvince = province;
		QuestionHolder.PrepareQuestion(EnumEvent.All);
		StartUra();
	}
	/// <summary>
	/// Registers the stage start, drops previously loaded objects and sprites, and preloads sprites
	/// for the three stories the Ura stage uses; the stage itself is built only once ScreenExplore
	/// is shown.
	/// </summary>
	public static void StartUra(){
		UserInfoDao.GetInst().StartStage();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStory(nowProvince.afterUraBoss);
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStory(nowProvince.beforeStory);
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStory(nowProvince.beforeUraStory);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenExplore", (GameObject screen) => {
			// The locals below shadow the static hpTimes and strTimes, so the static fields stay
			// untouched. At lv 11, strength is 15 + 10/10 = 16 and hp is 1 + 10/200 = 1.05.
			// Strength caps at 99 from lv 841, and hp caps at 3 from lv 401.
			float lv = UserInfoDao.GetInst().lv;
			//マウンストの強さ計算
			float strTimes = Mathf.Min(15 + (lv - 1)/10f,99);
			//ステータス(HPや、攻撃力)のの強化倍率
			float hpTimes = Mathf.Min(1 + (lv - 1)/200f,3);
			//今の地域のステージ取ってくる
			List<Stage> beforeUraStages=StageDao.GetInst().GetStages( (EnumProvince)nowProvince.id);
			// The first regular stage supplies the backgrounds and tweetId. Indices 0 to 4 are
			// read below, so the province needs at least five stages.
			Stage orijin=beforeUraStages[0];

			//裏ステージ生成
			Stage s = new Stage ();
			// Offsetting by MyConst.URASTAGE_NO plus the province id gives each province a single
			// Ura stage id.
			s.id = MyConst.URASTAGE_NO + nowProvince.id;
			s.province = nowProvince.id;
			s.nameJp = "裏" + nowProvince.nameJp;
			s.ap = nowNeedAp;
			s.back = orijin.back;
			s.far = orijin.far;
			s.middle = orijin.middle;
			s.tweetId = orijin.tweetId;
			s.enemyAmount = 5;
			s.targetTurn =10;
			// With orijin.gold 100 at lv 11: 100 * 2.1 = 210, doubled to 420. Exp with orijin.exp
			// 50 at lv 10: 50 * 1.2 = 60, plus 100 = 160.
			s.gold = (int)(orijin.gold * (1 + (float)lv/10)) *2;
			s.exp = (int)(100 +orijin.exp * (1 + (float)lv/50));
			//裏ボス入手確率
			float uraRate=ProvinceDao.GetInst().GetUraBossDropRate( (EnumProvince)nowProvince.id);
			// One boss entry carries the Ura card with strength strTimes*5 and hp hpTimes*2 (80
			// and 2.1 at lv 11), followed by the province's drop rate.
			s.boss = "[[" + nowProvince.uraCardId + ",1," +  strTimes*5 + ","+hpTimes*2+ ","+uraRate+ "]]";

			// The enemies of each of the five regular stages are rescaled by ChangeBossTime and
			// joined into one bracketed list.
			s.enemy = "[" + beforeUraStages[0].ChangeBossTime(strTimes,hpTimes) +","+ beforeUraStages[1].ChangeBossTime(strTimes,hpTimes) +","+ beforeUraStages[2].ChangeBossTime(strTimes,hpTimes) +","+ beforeUraStages[3].ChangeBossTime(strTimes,hpTimes) +","+beforeUraStages[4].ChangeBossTime(strTimes,hpTimes)+ "]"; 
			s.beforeStory = nowProvince.beforeUraStory;
			s.beforeboss = nowProvince.beforeUraBoss;
			s.afterboss = nowProvince.afterUraBoss;
			// Multipliers of 1 are passed because the scaling is already written into the enemy
			// and boss strings.
			screen.GetComponent<ScreenExploreController>().SetStage(s, 1, 1);
		}, false);
	}
	//裏ステージ開始ここまで
	public static void GoEvent(EnumEvent eventStage, int needAp){
		// Starts at once; the question mix follows eventStage, as chosen in
		// QuestionHolder.PrepareQuestion.
		nowNeedAp = needAp;
		nowEvent=eventStage;
		QuestionHolder.PrepareQuestion(eventStage);
		StartEvent ();
	}
	//イベントステージ開始
	public static void PreparationEvent(EnumEvent eventStage, int needAp){
		nowEvent=eventStage;
		nowNeedAp = needAp;
		QuestionHolder.PrepareQuestion(eventStage);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStagePreparation", (GameObject screen) => {
			// StartEvent reads nowEvent when the player starts, so nowEvent is stored before the
			// screen is shown.
			screen.GetComponent<ScreenStagePreparationController>().onStart = StartEvent;
		}, false);
	}
	/// <summary>
	/// Maps the stored event to a fixed stage id, loads that stage's sprites and then requests
	/// ScreenExplore.
	/// </summary>
	public static void StartEvent(){
		UserInfoDao.GetInst().StartStage();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
		Stage stage=null;
		ScreenManager.OnShowFinish finish =null;
		// Only RK, TOEICWORD, CenterOnly and EnglishOnly have a case; each case passes the static
		// multipliers rather than its own.
		switch(nowEvent){
		case EnumEvent.RK:
			stage = StageDao.GetInst().Get(135);
			finish = (GameObject screen) => {
				screen.GetComponent<ScreenExploreController>().SetStage(stage, hpTimes, strTimes);
			};
			break;
		case EnumEvent.TOEICWORD:
			stage = StageDao.GetInst().Get(203);
			finish = (GameObject screen) => {
				screen.GetComponent<ScreenExploreController>().SetStage(stage, hpTimes, strTimes);
			};
			break;
		case EnumEvent.CenterOnly:
			stage = StageDao.GetInst().Get(171);
			finish = (GameObject screen) => {
				screen.GetComponent<ScreenExploreController>().SetStage(stage, hpTimes, strTimes);
			};
			break;
		case EnumEvent.EnglishOnly:
			stage=StageDao.GetInst().Get(172);
			finish = (GameObject screen) => {
				screen.GetComponent<ScreenExploreController>().SetStage(stage, hpTimes, strTimes);
			};
			break;
		}
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStage (stage,true);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenExplore",finish, false);
	}
	//イベントステージ開始ここまで
	public static void GoTournament(int needAp){
		// Tournaments always draw from the All question mix.
		nowNeedAp = needAp;

		QuestionHolder.PrepareQuestion(EnumEvent.All);
		StartTournament ();
	}
	//トーナメント開始
	public static void PreparationTournament(int needAp){
		nowNeedAp = needAp;
		QuestionHolder.PrepareQuestion(EnumEvent.All);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStagePreparation", (GameObject screen) => {
			screen.GetComponent<ScreenStagePreparationController>().onStart = StartTournament;
		}, false);
	}
	public static void StartTournament(){
		// A persistent challenge counter is incremented on every tournament start, before the
		// usual stage start and cleanup.
		int count = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTCHALLENGE", 0);
		count++;
		IxdaLixPlayerPrefs.SetInt("PREF_KEY_COUNTCHALLENGE", count);
		UserInfoDao.GetInst().StartStage();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTournamentExplore", (GameObject screen) => {
			// The province comes from TournamentLogic, and template stage 20000 is filled with
			// that province's regular enemies.
			Province p = TournamentLogic.GetProvince();
			Stage t = StageDao.GetInst().Get(20000);

			List<Stage> beforeUraStages=StageDao.GetInst().GetStages( (EnumProvince)p.id);
			//lvによって強さ変動するやつ
			float lv = UserInfoDao.GetInst().lv;
			// At lv 10, strength is 1.5 + 9/9 = 2.5 and hp is 0.2 + 9/80 = 0.3125. Strength caps
			// at 30 from lv 258, and hp caps at 1.5 from lv 105.
			float strTimes = Mathf.Min(1.5f + (lv - 1)/9f,30);
			float hpTimes = Mathf.Min(0.2f + (lv - 1)/80f,1.5f);
			// At lv 10, exp is doubled (1 + 10/10), and gold is doubled and then doubled again,
			// four times in all.
			t.exp = (int)(t.exp * (1 + (float)lv/10));
			t.gold = (int)(t.gold * (1 + (float)lv/10)) *2;
			// Regular stage 4 supplies the boss and stages 0 to 3 the enemies, so the province
			// needs at least five stages.
			t.boss = beforeUraStages[4].ChangeBossTime(strTimes,hpTimes);
			t.enemy = "[" + beforeUraStages[0].ChangeBossTime(strTimes,hpTimes) +","+ beforeUraStages[1].ChangeBossTime(strTimes,hpTimes)+ "," + beforeUraStages[2].ChangeBossTime(strTimes,hpTimes) +","+ beforeUraStages[3].ChangeBossTime(strTimes,hpTimes)+ "]";
			t.nameJp = p.nameJp;
			t.province = p.id;
			t.tweetId = beforeUraStages[0].tweetId;
			t.ap = nowNeedAp;
			// As with Ura stages, the scaling is already in the strings, so SetStage gets 1 and 1.
			screen.GetComponent<ScreenTournamentExploreController>().SetStage(t, 1, 1);
		}, false);
	}
	//トーナメント開始ここまで
	//レビューステージ開始
	public static void GoReviewStage(Stage stage, float hpTimes, float strTimes) {
		ChallengeUtil.hpTimes = hpTimes;
		// Strength is stored at half the given value (4 becomes 2); hp is stored as given.
		ChallengeUtil.strTimes = strTimes*0.5f;
		nowStage = stage;
		// Question preparation is handed to CoroutineCommon.CallWaitForSeconds with a 0.4 delay
		// instead of running inline. REVIEW makes QuestionHolder queue stored review questions.
		CoroutineCommon.CallWaitForSeconds(0.4f, () =>{
				QuestionHolder.PrepareQuestion(EnumEvent.REVIEW);
			}
		);
		UserInfoDao.GetInst().StartStage();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStage(nowStage,true);
		ScreenManager.OnShowFinish finish = (GameObject screen) => {
				// The static fields, so the strength is halved as in normal stages.
				screen.GetComponent<ScreenExploreController>().SetStage(nowStage, ChallengeUtil.hpTimes, ChallengeUtil.strTimes);
			};
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenExplore",finish, false);
	}
	//レビューステージ開始ここまで
	//ノーマルステージ開始
	public static void GoNomalStage(Stage stage, float hpTimes, float strTimes){
		ChallengeUtil.hpTimes = hpTimes;
		// Same halving as the review start: a strength of 4 is stored as 2.
		ChallengeUtil.strTimes = strTimes*0.5f;
		nowStage = stage;
		CoroutineCommon.CallWaitForSeconds(0.4f, () =>{
			QuestionHolder.PrepareQuestion(EnumEvent.All);
		}
		);
		StartNormal();
	}
	/// <summary>
	/// Shared by GoNomalStage and the preparation screen's onStart; it reads nowStage and the
	/// static multipliers, so those must be stored first.
	/// </summary>
	static void StartNormal(){
		UserInfoDao.GetInst().StartStage();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllGamesObjects();
		SingletonMonoBehaviour<LoadManager>.Instance.ClearAllSprites();
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStage(nowStage,true);
		ScreenManager.OnShowFinish finish = (GameObject screen) => {
			// The static fields are read when the screen finishes showing, not when the delegate
			// is created.
			screen.GetComponent<ScreenExploreController>().SetStage(nowStage, hpTimes, strTimes);
		};
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenExplore",finish, false);
	}
	//ノーマルステージ開始ここまで
	public static void PreparationNomalStage(Stage stage, float hpTimes, float strTimes) {
		ChallengeUtil.hpTimes = hpTimes;
		ChallengeUtil.strTimes = strTimes*0.5f;
		nowStage = stage;
		// Unlike GoNomalStage, questions are prepared immediately, before the preparation screen
		// appears.
		QuestionHolder.PrepareQuestion(EnumEvent.All);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStagePreparation", (GameObject screen) => {
			screen.GetComponent<ScreenStagePreparationController>().onStart = StartNormal;
		}, false);
	}
}
