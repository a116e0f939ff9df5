/*
 * Lists achievements for one of four kinds, numbered 1 to 4, in a fixed set of record slots. It
 * shows per-kind clear badges and the count left to the next bulk reward, and ticks a countdown to
 * the kind's deadline. Start and UpdateDefView refresh state through AchievementUtil behind the
 * loading lock. On failure a network-error confirm returns to ScreenQuest; on success the returned
 * time becomes startTime and the saved tab is shown. Tabs are 0-based, so each index is increased
 * by one before UpdateView.
 */
#define CODE_ANALYSIS
using System;
using System.Linq;
using static DelegateList;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenAchievementController : MonoBehaviour {
    public IxdaLixPart[] recordArray;
    public TextMesh[] kindBatchText;
    public IxdaLixViewRadioGroup group;

    public TextMesh leftBulkAmountText;

    public TextMesh updateTime;
    private DateTime startTime;

    void ButtonClose() {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
    }

    /// <summary>
    /// Stays 0 until UpdateView runs, and Update does nothing while it is 0.
    /// </summary>
    private EnumAchievementKind nowKind;
    /// <summary>
    /// eTime counts seconds since the view was first set and is measured against the fixed
    /// startTime. iTime limits the label updates to about one per second.
    /// </summary>
    private float eTime = 0;
    private float iTime = 0;
    void Update() {
        if ((int)nowKind == 0) {
            return;
        }
        eTime = eTime + Time.deltaTime; 
        iTime = iTime + Time.deltaTime; 
        if (iTime < 1f) {
            return;
        }
        iTime = 0;

        TimeSpan timeSpan = new TimeSpan(0); 
        // Remaining time is the deadline minus startTime, minus the elapsed eTime. Any kind not
        // listed keeps a zero span, so it shows the fixed text.
        switch (nowKind) {
            case EnumAchievementKind.DAILY:
                timeSpan = AchievementUtil.GetDailyDeadLine(startTime) - startTime;
                break;
            case EnumAchievementKind.WEEKLY:
                timeSpan = AchievementUtil.GetWeeklyDeadLine(startTime) - startTime;
                break;
            case EnumAchievementKind.MONTHLY:
                timeSpan = AchievementUtil.GetMonthlyDeadLine(startTime) - startTime;
                break;
            case EnumAchievementKind.ONCE:
                updateTime.text = "Let's English！";
                return;

        }
        float totalSec = (float)timeSpan.TotalSeconds - eTime;
        if (totalSec > 0) {
            updateTime.text = "更新期限まで" + GetLeftTime(totalSec) + "";
        } else {
            updateTime.text = "Let's English！";
        }


    }

    /// <summary>
    /// The largest whole unit is shown and truncated. 90000 s gives 1日 and 7200 s gives 2時間;
    /// exactly 3600 s gives 60分 because the tests are strict.
    /// </summary>
    string GetLeftTime(float sec) {
        if (sec > 24 * 60 * 60) {
            return (int)(sec / (24 * 60 * 60)) + "日";
        }
        if (sec > 60 * 60) {
            return (int)(sec / 60 / 60) + "時間";
        }
        if (sec > 60) {
            return (int)(sec / 60) + "分";
        }
        return (int)sec + "秒";
    }

    void Start() {

        updateTime.text = string.Empty;

        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        AchievementUtil.RefreshAchievementState(
            (bool result, DateTime nowTime) => {
                SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                if (result == false) {

                    var pop = (SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError")).
                        GetComponent<ConfirmCommon>();
                    pop.onYes = () => SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
                } else {
                    AchievementUtil.UpdateAchievementState();
                    startTime = nowTime;
                    // The stored tab is 0-based, and adding one gives the kind id.
                    int tabNo = IxdaLixPlayerPrefs.GetInt("StampTabGroup", 0);
                    tabNo++;
                    UpdateView(tabNo);
                }
            }
        );

        group.AddOnChangeListner((int no) => {
            no++;
            UpdateView(no);
        });
    }
    public void UpdateDefView() {

        updateTime.text = string.Empty;

        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        AchievementUtil.RefreshAchievementState(
            (bool result, DateTime nowTime) => {
                SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                if (result == false) {

                    var pop = (SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError")).
                        GetComponent<ConfirmCommon>();
                    pop.onYes = () => SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
                } else {
                    AchievementUtil.UpdateAchievementState();
                    startTime = nowTime;
                    int tabNo = IxdaLixPlayerPrefs.GetInt("StampTabGroup", 0);
                    tabNo++;
                    UpdateView(tabNo);
                }
            }
        );

        group.AddOnChangeListner((int no) => {
            no++;
            UpdateView(no);
        });
    }
    /// <param name="kindId">1〜4</param>
    public void UpdateView(int kindId) {

        nowKind = (EnumAchievementKind)kindId;

        List<AchievementList> getList = AchievementUtil.GetClearList(kindId);
        List<AchievementList> unGetList = AchievementUtil.GetUnClearList(kindId);

        int getNo = 0;
        int unNo = 0;
        // Slots are filled with cleared items first, then uncleared ones, and the rest are hidden.
        // With 3 cleared, 2 uncleared and 6 slots, slots 0 to 2 show cleared, 3 and 4 show
        // uncleared, and 5 is hidden. Items beyond the slot count are not shown.
        foreach (IxdaLixPart part in recordArray) {
            if (getNo < getList.Count) {
                PartAchievementRecordController record = part.part.GetComponent<PartAchievementRecordController>();
                record.ShowClear(getList[getNo]);
                part.part.SetActive(true);
                getNo++;
            } else {
                if (unNo < unGetList.Count) {
                    PartAchievementRecordController record = part.part.GetComponent<PartAchievementRecordController>();
                    record.ShowUnClear(unGetList[unNo]);
                    part.part.SetActive(true);
                    unNo++;
                } else {
                    part.part.SetActive(false);
                }
            }
        }


        // kindBatchText[i] is the badge for kind i+1, so four entries are needed. A badge's parent
        // is hidden when that kind has no clears.
        for (int i = 0; i < 4; i++) {
            int count = (AchievementUtil.GetClearList((i + 1))).Count;
            if (count == 0) {
                kindBatchText[i].transform.parent.gameObject.SetActive(false);
            } else {
                kindBatchText[i].transform.parent.gameObject.SetActive(true);
                kindBatchText[i].text = count + "";
            }
        }


        var nowCount = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT", 0);
        var getCount = IxdaLixPlayerPrefs.GetInt("PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT", 0);
        // Each bulk step needs 10. With nowCount 2 and getCount 25, leftCount is 5. With getCount
        // 15 it would be 15, so it is capped at 10 and the saved getCount is reset to 20.
        var leftCount = (nowCount + 1) * 10 - getCount; //残り

        if (leftCount > 10) {
            leftCount = 10;
            IxdaLixPlayerPrefs.SetInt("PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT", nowCount * 10);
        }
        leftBulkAmountText.text = leftCount.ToString();
    }



}
