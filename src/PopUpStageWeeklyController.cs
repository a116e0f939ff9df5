/*
 * Shows seven stages, one slot per weekday, plus an ura entry for stage 149. AP, reward and enemy
 * values are computed from the player's level. On Awake it fetches server time (shifted by nine
 * hours) and builds openStage from today's slot plus any slot unlocked within the past hour, then
 * UpdateView draws the slots and the ura entry. Update relabels open slots about once a second
 * with a countdown. A locked slot can be opened for one hour for 3 chocolate, and the ura stage
 * needs province 30 cleared and every weekly stamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpStageWeeklyController : MonoBehaviour, IBackable, IStageSelectable
{
    /// <summary>
    /// Slot index is appended to form the key, for example "PREF_KEY_WEEKLY_STAGE2"; the value is
    /// DateTime.ToBinary as a decimal string.
    /// </summary>
    private const string PREF_KEY_WEEKLY_STAGE = "PREF_KEY_WEEKLY_STAGE";

    /// <summary>
    /// Entry i displays weeklyStageArray[i], so this array needs at least seven entries.
    /// </summary>
    public IxdaLixPart[] recordArray;

    /// <summary>
    /// Holds slot indices (positions in weeklyStageArray), not stage ids.
    /// </summary>
    private List<int> openStage = new List<int>();

    /// <summary>
    /// The slot index equals DayOfWeek, where Sunday is 0, so Sunday opens 141 and Saturday opens
    /// 147.
    /// </summary>
    private int[] weeklyStageArray = new int[]
    {
        141,
        142,
        143,
        144,
        145,
        146,
        147
    };

    /// <summary>
    /// Server time plus nine hours at the latest successful fetch; elapsedTime below counts seconds
    /// since then.
    /// </summary>
    private DateTime dateTime;

    private float elapsedTime;

    private GameObject partBlackOutHalf;

    /// <summary>
    /// Shown only once province 30 is cleared, as a record for stage 149.
    /// </summary>
    public GameObject uraBack;

    private void Start()
    {
        // Finds the shared half-blackout overlay by its clone name and moves it to local y 250.
        this.partBlackOutHalf = GameObject.Find("PartBlackOutHalf(Clone)");
        partBlackOutHalf.transform.SetLocalPositionY(250f);
    }

    public void Back()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
        SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
    }

    public void UraBack()
    {
        // The ura stage is always stage 149, loaded from the DAO so its own AP cost is used.
        Stage stage = StageDao.GetInst().Get(149);
        // With a full card hand, TryUra waits for the dialog's onContinue.
        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = delegate
            {
                this.TryUra(stage);
            };
            return;
        }
        this.TryUra(stage);
    }

    private void TryUra(Stage stage)
    {
        // AP is checked before the stamp requirement, so a player short on AP sees the AP dialog
        // first.
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = "Weekly_Ura_" + stage.id + "_" + stage.nameJp;
        }
        else if (StageStateDao.GetInst().IsClearAllStamp(EnumProvince.Weekly))
        {
            GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true);
            gameObject.GetComponent<ConfirmStageChallengeController>().Show(stage, 1f, 1f);
        }
        else
        {
            ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedClearAllStamp", true).GetComponent<ConfirmCommon>();
            component.SetNote("７つのステージで全てで星３つを獲得しないと\n裏ステージには挑戦できないよ。");
        }
    }

    private void Awake()
    {
        // Starts the server-time fetch; slots and the ura entry are drawn only when it answers.
        this.GetNowTime();
    }

    private void UpdateView()
    {
        List<Stage> list = new List<Stage>();
        int[] array = this.weeklyStageArray;
        for (int i = 0; i < array.Length; i++)
        {
            int id = array[i];
            // Each weekly stage id is read from the DAO, and its AP, gold, exp, enemy count and
            // target turn are overwritten with level-based values.
            Stage stage = StageDao.GetInst().Get(id);
            // Level-based values; at level 12, gold is 620, exp is 54, there are 3 enemies and the
            // target turn is 5.
            stage.ap = UserInfoDao.GetInst().maxAp / 2;
            stage.gold = 500 + 10 * UserInfoDao.GetInst().lv;
            stage.exp = 30 + 2 * UserInfoDao.GetInst().lv;
            stage.enemyAmount = Math.Min(5, 1 + (int)((float)UserInfoDao.GetInst().lv / 5f));
            stage.targetTurn = stage.enemyAmount + 2;
            stage.needId = 0;
            // Stage 142 gets five times the exp; at level 12 that is 54 × 5 = 270.
            if (id == 142)
            {
                stage.exp = stage.exp * 5;
            }
            list.Add(stage);
        }
        for (int j = 0; j < list.Count; j++)
        {
            // The open flag is looked up by slot position j, matching the indices in openStage.
            bool isOpen = this.openStage.Contains(j);
            this.recordArray[j].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowStage(list[j], isOpen);
        }
        // The ura entry depends on province 30 being cleared and is refreshed on every UpdateView
        // call. Its record uses a stub Stage holding only id 149.
        if (!ProvinceStateDao.GetInst().isClear(30))
        {
            this.uraBack.SetActive(false);
        }
        else
        {
            this.uraBack.SetActive(true);
            Stage stage2 = new Stage();
            stage2.id = 149;
            this.uraBack.GetComponent<PartStageRecordController>().ShowStage(stage2, true);
        }
    }

    private void GetNowTime()
    {
        // Keeps the loading indicator locked until the server answers.
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        TournamentLogic.ConfirmDate(delegate (DateTime serverDateTime)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            // A default DateTime is how ConfirmDate signals failure, so the error dialog is shown
            // and nothing is opened.
            if (serverDateTime.CompareTo(default(DateTime)) == 0)
            {
                this.ShowErrorConfirm();
                return;
            }
            // The same nine-hour shift is used when saving unlock times, so saved and current
            // values compare directly.
            this.dateTime = serverDateTime.AddHours(9.0);
            this.elapsedTime = 0f;
            for (int i = 0; i < this.recordArray.Length; i++)
            {
                string @string = IxdaLixPlayerPrefs.GetString("PREF_KEY_WEEKLY_STAGE" + i, string.Empty);
                if (!(@string == string.Empty))
                {
                    // Open while the saved time plus one hour is at or after now. Saved at 20:15,
                    // it stays open through 21:15.
                    DateTime dateTime = DateTime.FromBinary(Convert.ToInt64(@string));
                    dateTime = dateTime.AddHours(1.0);
                    if (dateTime.CompareTo(this.dateTime) >= 0)
                    {
                        this.openStage.Add(i);
                    }
                }
            }
            // Today's slot is always open, and it is added only once.
            if (!this.openStage.Contains((int)this.dateTime.DayOfWeek))
            {
                this.openStage.Add((int)this.dateTime.DayOfWeek);
            }
            this.UpdateView();
        });
    }

    private void ShowErrorConfirm()
    {
        ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
        // The error dialog's yes button leaves for ScreenQuest.
        component.onYes = delegate ()
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
        };
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }

    /// <summary>
    /// Accumulates frame time so labels refresh about once per second.
    /// </summary>
    private float delta;

    private void Update()
    {
        this.elapsedTime += Time.deltaTime;
        this.delta += Time.deltaTime;
        if (this.delta < 1f)
        {
            return;
        }
        this.delta = 0f;
        foreach (int num in this.openStage)
        {
            // Today's slot shows a fixed label instead of a countdown.
            if (num == (int)this.dateTime.DayOfWeek)
            {
                this.recordArray[num].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowTime("本日のみ");
            }
            else
            {
                string @string = IxdaLixPlayerPrefs.GetString("PREF_KEY_WEEKLY_STAGE" + num, string.Empty);
                if (!(@string == string.Empty))
                {
                    DateTime dateTime = DateTime.FromBinary(Convert.ToInt64(@string));
                    dateTime = dateTime.AddHours(1.0);
                    // Remaining seconds equal (unlock end − fetch time) in ticks / 10,000,000,
                    // minus elapsedTime. Saved 20:15 and fetched 20:45 gives 1800, shown as 1800 −
                    // elapsed.
                    float num2 = (float)((dateTime.Ticks - this.dateTime.Ticks) / 10000000L) - this.elapsedTime;
                    if (num2 > 0f)
                    {
                        this.recordArray[num].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowTime("あと" + (int)num2 + "秒");
                    }
                    else
                    {
                        this.recordArray[num].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowTime("今だけ");
                    }
                }
            }
        }
    }

    public void SelectStage(Stage stage)
    {
        // A stage whose slot is not open gets the unlock offer. It reuses the monthly unlock
        // dialog prefab with a weekly title.
        if (!this.openStage.Contains(Array.IndexOf<int>(this.weeklyStageArray, stage.id)))
        {
            ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOpenMonthlyStage", true).GetComponent<ConfirmCommon>();
            component.SetTitle(string.Format("{0}を１時間限定で開く？", stage.nameJp));
            component.onYes = delegate ()
            {
                // Chocolate is checked before loading; the 3 pieces are taken only after the
                // server time arrives.
                if (!UserInfoDao.GetInst().HasEnoughChocolate(3))
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("OpenWeeklyStage");
                    return;
                }
                EffectManager instance = SingletonMonoBehaviour<EffectManager>.Instance;
                instance.ShowLoadingWithAnim(delegate
                {
                    TournamentLogic.ConfirmDate(delegate (DateTime serverDateTime)
                    {
                        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                        if (serverDateTime.CompareTo(default(DateTime)) == 0)
                        {
                            this.ShowErrorConfirm();
                            return;
                        }
                        // Server time is refreshed before saving, so the hour is measured from
                        // server time rather than the device clock.
                        this.dateTime = serverDateTime.AddHours(9.0);
                        this.elapsedTime = 0f;
                        int num = Array.IndexOf<int>(this.weeklyStageArray, stage.id);
                        IxdaLixPlayerPrefs.SetString("PREF_KEY_WEEKLY_STAGE" + num, this.dateTime.ToBinary().ToString());
                        this.openStage.Add(num);
                        this.UpdateView();
                        // Consumption and analytics follow the save and redraw, and are skipped on
                        // a network error.
                        UserInfoDao.GetInst().ConsumeChocolate(3, "Weekly");
                        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ForOpenWeeklyStage", stage.nameJp, -3);
                    });
                });
            };
            return;
        }
        // With a full card hand, TryWeekly waits for the dialog's onContinue.
        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = delegate
            {
                this.TryWeekly(stage);
            };
            return;
        }
        this.TryWeekly(stage);
    }

    private void TryWeekly(Stage stage)
    {
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            // The target name gets a "Weekly_" prefix, for example "Weekly_141_" followed by
            // nameJp.
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = "Weekly_" + stage.id + "_" + stage.nameJp;
        }
        else
        {
            GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallengeWeekly", true);
            // Both factors grow with level; at level 20, playerLevelFactor is 3.0 and levelFactor
            // is 1.2.
            float playerLevelFactor = 1f + (float)UserInfoDao.GetInst().lv / 10f;
            float levelFactor = 1f + (float)UserInfoDao.GetInst().lv / 100f;
            gameObject.GetComponent<ConfirmStageChallengeController>().Show(stage, playerLevelFactor, levelFactor);
        }
    }
}
