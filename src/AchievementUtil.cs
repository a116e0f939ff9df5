/*
 * Static helpers for the achievement system, which keeps achievement definitions (AchievementList,
 * AchievementType) in the static database and per-player progress (AchievementListState,
 * AchievementState counters) in the dynamic one. Queries that need both first ATTACH the dynamic
 * database file to the static connection as EnglishRPGDynamic and then join across them.
 * RefreshAchievementState resets daily, weekly and monthly counters when their stored deadlines
 * pass. UpdateAchievementState promotes open rows to CLEAR once their count reaches the target
 * amount, and GetReward moves a cleared row to GET, pays out and re-runs that update. Type 26 is
 * special: its onceCount holds a province id written by UpdateAchievementState, which ClearTagPlay
 * checks against the current deck and overwrites with -1 on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementUtil : MonoBehaviour {
	/// <summary>
	/// Checks whether the current deck meets the type-26 condition: all five slots filled, cards
	/// distinct, each at its max form, each obtainable from a stage, and each stage in the province
	/// stored in onceCount. A failed check returns without saving anything. Only a full pass writes
	/// -1, which the next UpdateAchievementState turns into CLEAR for the open type-26 row.
	/// </summary>
	public static void ClearTagPlay() {
		AchievementState achievementState = AchievementStateDao.GetInst().Get(26);
		int provinceId = achievementState.onceCount;

		// 0 means no province is stored, as after ClearCompAchievement, and -1 means the condition
		// was already met, so neither value gives a province to check against.
		if (provinceId == 0 || provinceId == -1) {
			return;
		}

		int nowDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
		List<int> checkedCardIdList = new List<int>();

		for(int i = 0; i < 5; ++i) {
			// コストが空いてたら即返す
			int cardOnHandId = DeckInfoArrayDao.GetInst().Get(nowDeckId, i+1);
			if (cardOnHandId == 0) {
				return;
			}

			int cardId = CardOnHandDao.GetInst().Get(cardOnHandId).cardId;

			// 同じカードが出てきたら即返す
			if (checkedCardIdList.Contains(cardId)) {
				return;
			}

			// 最終形態でなかったら即返す
			Card card = CardDao.GetInst().Get(cardId);
			if (card.nowForm != card.maxForm) {
				return;
			}

			// Card 311 is given stage 87 on the loaded object before the obtainability check, so
			// that stage's province is the one compared below.
			if (cardId == 311) {
				card.stageId = 87;
			}

			// 入手できないカードだったら即返す
			if (card.stageId < 0) {
				return;
			}

			Stage stage = StageDao.GetInst().Get(card.stageId);
			if (stage == null) {
				return;
			}

			// Example: with onceCount 3, a deck whose five cards all come from stages of province
			// 3 passes, but a single card from province 4 stops the check.
			if (provinceId != stage.province) {
				return;
			}
			checkedCardIdList.Add(cardId);
		}

		achievementState.onceCount = -1;
		AchievementStateDao.GetInst().Put(achievementState);
	}

	// 全制覇後、次に近い日付タグが来るまでの暫定対処
	private static void ClearCompAchievement() {
		AchievementState achievementState = AchievementStateDao.GetInst().Get(26);
		achievementState.onceCount = 0;
		AchievementStateDao.GetInst().Put(achievementState);
	}

	/// <summary>
	/// Claims the reward of an achievement in state 1, the state GetClearList selects. The type-26
	/// reset runs before the state check, so it happens even when the method then returns early.
	/// Otherwise the method bumps the total claim count, may grant a milestone lottery ticket,
	/// marks the row GET, pays presentAmount by presentType and re-evaluates all achievements.
	/// </summary>
	public static void GetReward(AchievementList achievementList) {

		//全制覇したときは暫定処理
		if (achievementList.typeId == 26) {
			ClearCompAchievement();
		}


		if (AchievementListStateDao.GetInst().Get(achievementList.id).state != 1) {
			Debug.Log("Error" + achievementList.id + "_" + AchievementListStateDao.GetInst().Get(achievementList.id).state);
			return;
		}

		//累計獲得回数増やす
		IxdaLixUtil.CountUpPref("PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT");

		//クーポン・クエストの評価をするため過去に受け取ったクエストの数を一度保存
		int pastAmount = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT", 0);
		int nowAmount = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT", 0);

		//10、20…と達成する毎に福引券を1枚配布
		if (nowAmount >= (pastAmount + 1) * 10) {
			IxdaLixUtil.CountUpPref("PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT");
			UserInfoDao.GetInst().ObtainLotteryTicket(1);
			ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
			confirm.titleText.text = "福引券ゲット！";
			confirm.noteText.text = "10回達成する毎に１枚プレゼント！\n５枚で１回福引ができるよ！";
		}

		// The state changes before UpdateAchievementState below, so that re-evaluation reads this
		// row's new state when it checks needId prerequisites.
		AchievementListStateDao.GetInst().ChangeState(achievementList.id, EnumAchievementState.GET);

		switch((EnumPresentType)achievementList.presentType) {
		case EnumPresentType.Chocolate :
			UserInfoDao.GetInst().ObtainChocolate(achievementList.presentAmount);
			break;
		case EnumPresentType.Gold :
			UserInfoDao.GetInst().ObtainGold(achievementList.presentAmount);
			break;
		case EnumPresentType.Cookie :
			UserInfoDao.GetInst().ObtainCookie(achievementList.presentAmount);
			break;
		// Card rewards are only logged; nothing is granted for them here.
		case EnumPresentType.Card :
			Debug.Log("Error");
			break;
		case EnumPresentType.LotteryTicket:
			UserInfoDao.GetInst().ObtainLotteryTicket(achievementList.presentAmount);
			break;
		default :
			Debug.Log("achievementList presentType is not available:" + achievementList.presentType);
			break;
		}

		UpdateAchievementState();

		FirebaseAnalyticsWrapper101.EventUnlockAchievement(achievementList.id.ToString());
	}

	/// <summary>
	/// Lists achievements of kindId that have no state row or state 0 and whose prerequisite is
	/// absent (needId 0) or has state 2. The left joins plus COALESCE make a missing state row
	/// count as 0. The ATTACH is issued on every call before the cross-database query.
	/// </summary>
	public static List<AchievementList> GetUnClearList(int kindId) {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		string sql = "Select AL.* From AchievementList AL "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS1 On ALS1.id = AL.id "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS2 On ALS2.id = AL.needId "
			+ "where AL.kindId = " + kindId + " and COALESCE(ALS1.state,0) == 0"
			+ " and (COALESCE(ALS2.state,0) = 2"
			+ " or AL.needId = 0)";

		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>(sql);
	}

	/// <summary>
	/// Same filter as GetUnClearList but selects rows in state 1, the ones GetReward accepts.
	/// </summary>
	public static List<AchievementList> GetClearList(int kindId) {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		string sql = "Select AL.* From AchievementList AL "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS1 On ALS1.id = AL.id "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS2 On ALS2.id = AL.needId "
			+ "where AL.kindId = " + kindId + " and COALESCE(ALS1.state,0) == 1"
			+ " and (COALESCE(ALS2.state,0) = 2"
			+ " or AL.needId = 0)";

		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>(sql);
	}

	/// <summary>
	/// Counts state-1 rows with a met prerequisite across all kinds. The string starts at the alias
	/// AL rather than being a full SELECT, and it is handed to
	/// CountStaticRecord&lt;AchievementList&gt; in that form.
	/// </summary>
	public static int CountClear() {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		string sql = " AL "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS1 On ALS1.id = AL.id "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS2 On ALS2.id = AL.needId "
			+ "where COALESCE(ALS1.state,0) == 1"
			+ " and (COALESCE(ALS2.state,0) = 2"
			+ " or AL.needId = 0)";

		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<AchievementList>(sql);
	}

	/// <summary>
	/// The id must exist, because the first element of the result is taken with no check for an
	/// empty result.
	/// </summary>
	public static AchievementType GetType(int id) {
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementType>("Select * from AchievementType where id = " + id)[0];
	}

	public static AchievementList GetAchievementList(int id) {
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.Select<AchievementList>("Select * from AchievementList where id = " + id)[0];
	}

	/// <summary>
	/// Maps kindId 1 to 4 to the daily, weekly, monthly or once counter of the AchievementState row
	/// for typeId; any other kind logs and gives 0.
	/// </summary>
	public static int GetNowCount(AchievementList achievementList) {
		AchievementState achievementState = AchievementStateDao.GetInst().Get(achievementList.typeId);

		switch(achievementList.kindId) {
		case 1 :
			return achievementState.daylyCount;
		case 2 :
			return achievementState.weeklyCount;
		case 3 :
			return achievementState.monthlyCount;
		case 4 :
			return achievementState.onceCount;
		default :
			Debug.Log("Error" + achievementList.kindId);
			break;
		}
		return 0;
	}

	/// <summary>
	/// Resets periodic counters whose deadlines have passed and reports the current UTC+9 time
	/// through callback. Deadlines are stored in prefs as tick strings defaulting to "0", so a
	/// first run goes to the server and refreshes all three. While the daily deadline is still
	/// ahead of the device clock, the server is not asked and callback gets true at once.
	/// </summary>
	public static void RefreshAchievementState(System.Action<bool, System.DateTime> callback) {
		long dailyDeadLine = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE", "0"));
		if (dailyDeadLine > System.DateTime.UtcNow.AddHours(9).Ticks) {
			callback(true, new System.DateTime(System.DateTime.UtcNow.AddHours(9).Ticks));
			return;
		}

		TournamentLogic.ConfirmDate((System.DateTime dateTime) => {
			// A default DateTime (0 ticks) from ConfirmDate ends the refresh here. callback gets
			// false, and the batch flag is cleared after it returns.
			if (dateTime.CompareTo(new System.DateTime()) == 0) {
				callback(false, dateTime);
				IxdaLixUtil.SetBool("PRE_KEY_ACHIEVEMENT_BATCHFLAG", false);
				return;
			}

			dateTime = dateTime.Add(new System.TimeSpan(9, 0, 0)); // JPにして

			// Each period is checked separately. A passed deadline refreshes both DAOs and stores
			// the next boundary computed from the server date, so several periods can reset in one
			// call.
			if (dailyDeadLine < dateTime.Ticks) {
				AchievementStateDao.GetInst().RefreshDaily();
				AchievementListStateDao.GetInst().RefreshDaily();
				IxdaLixPlayerPrefs.SetString("PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE", GetDailyDeadLine(dateTime).Ticks.ToString());
			}

			long weeklyDeadLine = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_ACHIEVEMENT_WEEKLYDEADLINE", "0"));
			if (weeklyDeadLine < dateTime.Ticks) {
				AchievementStateDao.GetInst().RefreshWeekly();
				AchievementListStateDao.GetInst().RefreshWeekly();
				IxdaLixPlayerPrefs.SetString("PRE_KEY_ACHIEVEMENT_WEEKLYDEADLINE", GetWeeklyDeadLine(dateTime).Ticks.ToString());
			}
			long monthlyDeadLine = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_ACHIEVEMENT_MONTHLYDEADLINE", "0"));
			if (monthlyDeadLine < dateTime.Ticks) {
				AchievementStateDao.GetInst().RefreshMonthly();
				AchievementListStateDao.GetInst().RefreshMonthly();
				IxdaLixPlayerPrefs.SetString("PRE_KEY_ACHIEVEMENT_MONTHLYDEADLINE", GetMonthlyDeadLine(dateTime).Ticks.ToString());
			}
			callback(true, dateTime);
		});
	}

	/// <summary>
	/// Moves each achievement whose type is tied to a phase (phaseId != 0) to CLOSE, leaving the
	/// per-row condition to ChangeStateIfUnClear. Only static tables are read, so no ATTACH is
	/// needed.
	/// </summary>
	public static void ClosePhaseAchievement() {
		List<int> idList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectInt("Select AchievementList.id From AchievementList " +
			"inner join AchievementType on AchievementList.typeId = AchievementType.id " +
			"Where AchievementType.phaseId != 0");
		foreach (int id in idList) {
			AchievementListStateDao.GetInst().ChangeStateIfUnClear(id, EnumAchievementState.CLOSE);
		}
	}

	/// <summary>
	/// Reopens phase achievements in state -1 whose phase's stage has isClear = 1 by setting them
	/// to UNCLEAR. The WHERE conditions on the left-joined tables drop rows with no matching state
	/// or stage row, since NULL fails those comparisons.
	/// </summary>
	public static void OpenClosedPhaseAchievement() {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		List<int> idList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectInt("Select AchievementList.id From AchievementList " +
			"left outer join AchievementType on AchievementType.id = AchievementList.typeId " +
			"Left outer Join EnglishRPGDynamic.AchievementListState On AchievementListState.id = AchievementList.id " +
			"left outer join Phase on Phase.id = AchievementType.phaseId " +
			"left outer join EnglishRPGDynamic.StageState on Phase.stageId = EnglishRPGDynamic.StageState.stageId " +
			"Where AchievementType.phaseId != 0 and AchievementListState.state = -1 and StageState.isClear = 1");
		foreach (int id in idList) {
			AchievementListStateDao.GetInst().ChangeState(id, EnumAchievementState.UNCLEAR);
		}
	}

	/// <summary>
	/// Re-evaluates every open achievement of any kind whose prerequisite is met, using the same
	/// filter as GetUnClearList, and marks it CLEAR when its count reaches amount.
	/// </summary>
	public static void UpdateAchievementState() {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		string sql = "Select AL.* From AchievementList AL "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS1 On ALS1.id = AL.id "
			+ "Left outer Join EnglishRPGDynamic.AchievementListState ALS2 On ALS2.id = AL.needId "
			+ "where COALESCE(ALS1.state,0) = 0"
			+ " and (COALESCE(ALS2.state,0) = 2"
			+ " or AL.needId = 0)";

		List<AchievementList> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<AchievementList>(sql);
		foreach (AchievementList achievementList in list) {
			// Once-only kinds take their count here instead of from AchievementState: types 23 to
			// 25 count correct answers per category. Any other once type keeps nowCount 0, so it
			// clears only if amount is 0 or less.
			if (achievementList.kindId == 4) {
				int nowCount = 0;
				switch (achievementList.typeId) {
				case 23 :
					nowCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Word, 0, 0, EnumMark.All);
					break;
				case 24 :
					nowCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Grammer, 0, 0, EnumMark.All);
					break;
				case 25 :
					nowCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Center, 0, 0, EnumMark.All);
					break;
				// Type 26 either clears, or stores amount as the province id for ClearTagPlay. The
				// loop then moves on to the next row.
				case 26 :
					AchievementState achievementState = AchievementStateDao.GetInst().Get(26);
					// -1 is the value ClearTagPlay writes after a qualifying deck check.
					if (achievementState.onceCount == -1) {
						AchievementListStateDao.GetInst().ChangeState(achievementList.id, EnumAchievementState.CLEAR);
					} else if (achievementState.onceCount != achievementList.amount) {
						achievementState.onceCount = achievementList.amount;
						AchievementStateDao.GetInst().Put(achievementState);
					}
					continue;
				}

				if (achievementList.amount <= nowCount) {
					AchievementListStateDao.GetInst().ChangeState(achievementList.id, EnumAchievementState.CLEAR);
				}
				continue;
			}

			// Daily, weekly and monthly kinds compare amount with the matching AchievementState
			// counter. Example: amount 5 clears with weeklyCount 5 but not with 4.
			int nextCount = GetNowCount(achievementList);
			if (achievementList.amount <= nextCount) {
				AchievementListStateDao.GetInst().ChangeState(achievementList.id, EnumAchievementState.CLEAR);
			}
		}
	}

	/// <summary>
	/// Takes midnight of d's day and adds 24 hours, giving 00:00 of the following day for any time
	/// on d's day.
	/// </summary>
	public static System.DateTime GetDailyDeadLine(System.DateTime d) {
		return new System.DateTime(d.Year, d.Month, d.Day).Add(new System.TimeSpan(24, 0, 0));
	}

	/// <summary>
	/// Gives 00:00 of the next Monday. Example: Wednesday (DayOfWeek 3) adds 7 - 3 = 4 days to
	/// reach Sunday 00:00, and the extra 24 hours give Monday. On Sunday 0 days are added, so the
	/// deadline is the next day.
	/// </summary>
	public static System.DateTime GetWeeklyDeadLine(System.DateTime d) {
		System.DateTime preDate = new System.DateTime(d.Year, d.Month, d.Day);
		return preDate.AddDays(d.DayOfWeek == System.DayOfWeek.Sunday ? 0 : 7 - (int)d.DayOfWeek).Add(new System.TimeSpan(24, 0, 0));
	}

	/// <summary>
	/// Gives 00:00 on the first day of the next month: in a 30-day month it takes day 30 at 00:00
	/// and adds 24 hours. For the last month, DateTime rolls over into the next year.
	/// </summary>
	public static System.DateTime GetMonthlyDeadLine(System.DateTime d) {
		return new System.DateTime(d.Year, d.Month, System.DateTime.DaysInMonth(d.Year, d.Month)).Add(new System.TimeSpan(24, 0, 0));
	}
}
