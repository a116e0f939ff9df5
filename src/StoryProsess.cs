/*
 * Decides whether to show a story pop-up before or after an area, province or stage, and calls
 * nextProsess directly on every path where it skips the story. A story is skipped when its id is
 * 0, when the story setting flag is Skip, or when it was already seen; StartStory applies that
 * last check only under the Unskip setting. Otherwise a PopUpStory pop-up is opened and
 * StoryController.SetStory receives the story id and the continuation.
 */
using UnityEngine;

public class StoryProsess {
	

    public static void StartArea(EnumArea area, DelegateList.OnFinish nextProsess)
    {
        var a = AreaDao.GetInst().Get(area);
        var storyId = a.beforeStory;
        if (storyId == 0)
        {
            nextProsess();
            return;
        }
        // A setting flag that was never stored reads as 0 before it is compared with Skip.
        if (GameFlagDao.GetInst().GetInt(EnumTag.StorySetting.ToString(), 0) == (int)EnumStorySetting.Skip)
        {
            nextProsess();
            return;
        }
        // Unlike StartStory, an already-seen story is skipped here whatever the story setting is.
        if (StoryFlagDao.GetInst().isDone(storyId))
        {
            nextProsess();
            return;
        }

        // The pop-up takes over from here: nextProsess goes to SetStory and is not called in this
        // method.
        var go = PopUpManager.Instance.ShowPopUp("PopUpStory", 1);
        var popUp = go.GetComponent<StoryController>();
        popUp.SetStory(storyId, nextProsess);
    }

    /// <summary>
    /// depth is passed to ShowPopUp as the pop-up depth; a missing province skips the story instead
    /// of throwing.
    /// </summary>
    public static void StartProvince(EnumProvince province, DelegateList.OnFinish nextProsess, int depth = 1)
    {
        var a = ProvinceDao.GetInst().Get(province);

        if (a == null)
        {
            nextProsess();
            return;
        }

        var storyId = a.beforeStory;
        if (storyId == 0)
        {
            nextProsess();
            return;
        }
        if (GameFlagDao.GetInst().GetInt(EnumTag.StorySetting.ToString(), 0) == (int)EnumStorySetting.Skip)
        {
            nextProsess();
            return;
        }
        if (StoryFlagDao.GetInst().isDone(storyId))
        {
            nextProsess();
            return;
        }

        var go = PopUpManager.Instance.ShowPopUp("PopUpStory", depth);
        var popUp = go.GetComponent<StoryController>();
        popUp.SetStory(storyId, nextProsess);
    }

    // ステージ開始前ストーリー
    public static void StartStage(Stage stage, DelegateList.OnFinish nextProsess)
    {
        // StartStage, BeforeBoss and FinishStage differ only in which story column of the stage
        // they pass to StartStory.
        int storyId = stage.beforeStory;
        StartStory(storyId, nextProsess);

    }
    // ボス前ストーリー
    public static void BeforeBoss(Stage stage, DelegateList.OnFinish nextProsess)
    {
        var storyId = stage.beforeboss;
        StartStory(storyId, nextProsess);

    }
    // ステージ終了後ストーリー
    public static void FinishStage(Stage stage, DelegateList.OnFinish nextProsess)
    {
        int storyId = stage.afterboss;
        StartStory(storyId, nextProsess);
    }
    //Provinc終了後ストーリー
    public static void FinishProvince(Stage stage, DelegateList.OnFinish nextProsess)
    {
        // The stage's province number is cast to EnumProvince to find the province whose
        // afterStory is shown.
        var p = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
        int storyId = p.afterStory;
        StartStory(storyId, nextProsess);
    }
    //Area終了後ストーリー
    public static void FinishArea(Province province, DelegateList.OnFinish nextProsess)
    {
        // The province's area number is cast to EnumArea to find the area whose afterStory is
        // shown.
        var area = AreaDao.GetInst().Get((EnumArea)province.area);
        int storyId = area.afterStory;
        StartStory(storyId, nextProsess);
    }



    //指定したStoryIdのストーリー開始
    public static void StartStory(int storyId, DelegateList.OnFinish nextProsess)
    {
        if (storyId == 0)
        {
            nextProsess();
            return;
        }
        // The Skip setting bypasses every story, whether seen or not.
        if (GameFlagDao.GetInst().GetInt(EnumTag.StorySetting.ToString(), 0) == (int)EnumStorySetting.Skip)
        {
            nextProsess();
            return;
        }
        // A seen story is skipped only under Unskip; with any other non-Skip setting value, a
        // story that is already done opens the pop-up again.
        if (GameFlagDao.GetInst().GetInt(EnumTag.StorySetting.ToString(), 0) == (int)EnumStorySetting.Unskip
            && StoryFlagDao.GetInst().isDone(storyId))
        {
            nextProsess();
            return;
        }

        // Depth 1 is fixed here, whereas StartProvince takes the depth as a parameter.
        var go = PopUpManager.Instance.ShowPopUp("PopUpStory", 1);
        var popUp = go.GetComponent<StoryController>();
        popUp.SetStory(storyId, nextProsess);
    }



}
