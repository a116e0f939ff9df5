/*
 * Shows twelve stages, one slot per calendar month. Their AP, reward and enemy values are computed
 * from the player's level rather than taken from stored data. On Awake it fetches server time
 * (shifted by nine hours) and builds openStage from the current month's slot plus any slot
 * unlocked within the past hour, then UpdateView draws every slot. Update relabels open slots
 * about once a second with a countdown. Selecting a locked slot offers a one-hour unlock for 3
 * chocolate, saved per slot index in player prefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUpStageMonthlyController : MonoBehaviour, IBackable, IStageSelectable
{
    /// <summary>
    /// Slot index is appended to form the key, for example "PREF_KEY_MONTHLY_STAGE3" for slot 3.
    /// The value is DateTime.ToBinary written as a decimal string.
    /// </summary>
    private const string PREF_KEY_MONTHLY_STAGE = "PREF_KEY_MONTHLY_STAGE";

    /// <summary>
    /// Entry i displays the stage at stageArray[i], so this array needs at least as many entries as
    /// stageArray.
    /// </summary>
    public IxdaLixPart[] recordArray;

    /// <summary>
    /// Holds slot indices (positions in stageArray), not stage ids.
    /// </summary>
    private List<int> openStage = new List<int>();

    /// <summary>
    /// The slot index is the month minus one: January gives index 0, which is stage 150.
    /// Array.IndexOf maps a stage id back to its slot.
    /// </summary>
    private int[] stageArray = new int[]
    {
        150,
        57,
        63,
        82,
        88,
        94,
        100,
        106,
        112,
        128,
        134,
        148
    };

    /// <summary>
    /// Server time plus nine hours, taken at the latest successful fetch.
    /// </summary>
    private DateTime dateTime;

    /// <summary>
    /// Seconds since dateTime was fetched; it is reset together with dateTime, so dateTime plus
    /// this value approximates the current server-based time.
    /// </summary>
    private float elapsedTime;

    private GameObject partBlackOutHalf;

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

    private void Awake()
    {
        // Starts the server-time fetch; the view is drawn only when it answers, and until then
        // openStage stays empty.
        this.GetNowTime();
    }

    private void UpdateView()
    {
        List<Stage> list = new List<Stage>();
        int[] array = this.stageArray;
        for (int i = 0; i < array.Length; i++)
        {
            int id = array[i];
            Stage stage;
            // An id of -1 or a stage missing from the DAO becomes a stub with id 0 and a
            // placeholder name, so every slot still gets a record.
            if (id == -1)
            {
                stage = new Stage();
                stage.id = 0;
                stage.nameJp = "製作中";
            }
            else
            {
                stage = StageDao.GetInst().Get(id);
                if (stage == null)
                {
                    stage = new Stage();
                    stage.id = 0;
                    stage.nameJp = "製作中";
                }
            }
            // Values come from the player's level. For example, at level 12: gold 620, exp 54,
            // enemies min(5, 1 + 2) = 3, target turn 5. From level 20 on, the enemy count stays at
            // 5.
            stage.ap = UserInfoDao.GetInst().maxAp / 2;
            stage.gold = 500 + 10 * UserInfoDao.GetInst().lv;
            stage.exp = 30 + 2 * UserInfoDao.GetInst().lv;
            stage.enemyAmount = Math.Min(5, 1 + (int)((float)UserInfoDao.GetInst().lv / 5f));
            stage.targetTurn = stage.enemyAmount + 2;
            stage.needId = 0;
            list.Add(stage);
        }
        for (int j = 0; j < list.Count; j++)
        {
            // The open flag is looked up by slot position j, matching the indices stored in
            // openStage.
            bool isOpen = this.openStage.Contains(j);
            this.recordArray[j].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowStage(list[j], isOpen);
        }
    }

    private void GetNowTime()
    {
        // Keeps the loading indicator locked until the server answers; the callback unlocks and
        // dismisses it.
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        TournamentLogic.ConfirmDate(delegate (DateTime serverDateTime)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            // A default DateTime is how ConfirmDate signals failure, so nothing is opened and the
            // network-error dialog is shown.
            if (serverDateTime.CompareTo(default(DateTime)) == 0)
            {
                this.ShowErrorConfirm();
                return;
            }
            // The same nine-hour shift is applied when an unlock time is saved, so saved and
            // current times compare on the same basis.
            this.dateTime = serverDateTime.AddHours(9.0);
            this.elapsedTime = 0f;
            for (int i = 0; i < this.recordArray.Length; i++)
            {
                string @string = IxdaLixPlayerPrefs.GetString("PREF_KEY_MONTHLY_STAGE" + i, string.Empty);
                if (!(@string == string.Empty))
                {
                    // A slot stays open while its saved time plus one hour is at or after now.
                    // Saved at 10:00 and checked at 10:30, 11:00 ≥ 10:30, so it is open; checked
                    // at 11:01, it is not.
                    DateTime dateTime = DateTime.FromBinary(Convert.ToInt64(@string));
                    dateTime = dateTime.AddHours(1.0);
                    if (dateTime.CompareTo(this.dateTime) >= 0)
                    {
                        this.openStage.Add(i);
                    }
                }
            }
            // The current month's slot is always open, and it is added only once.
            if (!this.openStage.Contains(this.dateTime.Month - 1))
            {
                this.openStage.Add(this.dateTime.Month - 1);
            }
            this.UpdateView();
        });
    }

    private void ShowErrorConfirm()
    {
        ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
        component.onYes = delegate ()
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
        };
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }

    /// <summary>
    /// Accumulates frame time so the labels refresh about once per second.
    /// </summary>
    private float delta;

    private void Update()
    {
        // elapsedTime grows every frame, while delta only gates the redraw.
        this.elapsedTime += Time.deltaTime;
        this.delta += Time.deltaTime;
        if (this.delta < 1f)
        {
            return;
        }
        this.delta = 0f;
        foreach (int num in this.openStage)
        {
            // The current month's slot shows a fixed label instead of a countdown.
            if (num == this.dateTime.Month - 1)
            {
                this.recordArray[num].GetComponent<IxdaLixPart>().part.GetComponent<PartStageMonthlyRecordController>().ShowTime("今月のみ");
            }
            else
            {
                string @string = IxdaLixPlayerPrefs.GetString("PREF_KEY_MONTHLY_STAGE" + num, string.Empty);
                if (!(@string == string.Empty))
                {
                    DateTime dateTime = DateTime.FromBinary(Convert.ToInt64(@string));
                    dateTime = dateTime.AddHours(1.0);
                    // Remaining seconds equal the unlock end minus the fetch time (ticks /
                    // 10,000,000), minus elapsedTime. Saved at 10:00 and fetched at 10:30 gives
                    // 1800, and 10 s later it shows 1790.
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
        // A stage whose slot is not in openStage gets the unlock offer instead of a challenge.
        if (!this.openStage.Contains(Array.IndexOf<int>(this.stageArray, stage.id)))
        {
            ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOpenMonthlyStage", true).GetComponent<ConfirmCommon>();
            component.SetTitle(string.Format("{0}を１時間限定で開く？", stage.nameJp));
            component.onYes = delegate ()
            {
                // Chocolate is checked before any loading starts; the 3 pieces are consumed only
                // after the server time arrives.
                if (!UserInfoDao.GetInst().HasEnoughChocolate(3))
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("OpenMonthlyStage");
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
                        // Server time is refreshed before saving, so the one-hour window starts
                        // from server time, not the device clock.
                        this.dateTime = serverDateTime.AddHours(9.0);
                        this.elapsedTime = 0f;
                        int num = Array.IndexOf<int>(this.stageArray, stage.id);
                        IxdaLixPlayerPrefs.SetString("PREF_KEY_MONTHLY_STAGE" + num, this.dateTime.ToBinary().ToString());
                        this.openStage.Add(num);
                        this.UpdateView();
                        // Consumption and the analytics record happen after the slot is saved and
                        // redrawn, and are skipped entirely on a network error.
                        UserInfoDao.GetInst().ConsumeChocolate(3, "Monthly");
                        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ForOpenMonthlyStage", stage.nameJp, -3);
                    });
                });
            };
            return;
        }
        // With a full card hand, TryStage is deferred to the dialog's onContinue.
        if (CardOnHandDao.GetInst().HasMaxCard())
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = delegate
            {
                this.TryStage(stage);
            };
            return;
        }
        this.TryStage(stage);
    }

    private void TryStage(Stage stage)
    {
        // The target name gets a "Monthly_" prefix, for example "Monthly_150_" followed by the
        // stage's nameJp.
        if (UserInfoDao.GetInst().nowAp < stage.ap)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = "Monthly_" + stage.id + "_" + stage.nameJp;
        }
        else
        {
            GameObject gameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallengeMonthly", true);
            // Both factors grow with level; at level 20, playerLevelFactor is 3.0 and levelFactor
            // is 1.2.
            float playerLevelFactor = 1f + (float)UserInfoDao.GetInst().lv / 10f;
            float levelFactor = 1f + (float)UserInfoDao.GetInst().lv / 100f;
            gameObject.GetComponent<ConfirmStageChallengeController>().Show(stage, playerLevelFactor, levelFactor);
        }
    }
}
