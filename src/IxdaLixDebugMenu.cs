/*
 * A runtime debug overlay for a Unity game. OnGUI first scales the immediate-mode GUI from a fixed
 * 720×1280 layout to the real screen. It then samples managed-heap and garbage-collection figures
 * into private fields that persist between calls, and prints them in a box. Below the box it draws
 * buttons whose actions run in the same OnGUI call and work on game state through the DAO
 * singletons and StorageManagerFacade: backup save and load, consistency checks of the card
 * table's skill texts and amounts, unlocking flags, granting currency and cards, and wiping or
 * rebuilding stored data. CheckValue is the range check shared by both card checks, and Open,
 * Close and SetInitCard are private helpers around the same DAOs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;
using System.IO;

/// <summary>
/// MonoBehaviour whose Unity messages are Start and OnGUI. Unity serializes the public fields and
/// shows them in the Inspector, and the private fields carry GC statistics from one OnGUI call to
/// the next.
/// </summary>
public class IxdaLixDebugMenu : MonoBehaviour
{

    /// <summary>
    /// Master switch. When false, OnGUI returns right after setting GUI.matrix, so no statistics
    /// are updated and no button is drawn or handled.
    /// </summary>
    public bool show = true;
    /// <summary>
    /// Consulted only when Application.isPlaying is false, where it lets the overlay draw in edit
    /// mode. During play mode its value has no effect.
    /// </summary>
    public bool showInEditor;
    /// <summary>
    /// Adds a line with the instantaneous frame rate and makes the background box 16 layout units
    /// taller to fit it.
    /// </summary>
    public bool showFPS = true;
    public int stageId;
    public int areaId;
    public int provinceId;
    public int ex;
    public int level;
    public int id;
    public string backName;
    public int chocolate;
    public int cookie;
    public int gold;
    public int ticket;
    /// <summary>
    /// Reference layout size. Every Rect below is in these 720×1280 units, and GUI.matrix scales
    /// them to the real screen, so changing these two values resizes every control at once.
    /// </summary>
    float width = 720.0f;
    float height = 1280.0f;

    /// <summary>
    /// Value of realtimeSinceStartup when the last change in the gen-0 collection count was seen.
    /// It is paired with delta to measure the time between observed collections.
    /// </summary>
    private float lastCollect = 0;
    /// <summary>
    /// Last gen-0 collection count seen. It is stored as a float but compared with the int from
    /// GC.CollectionCount, which converts exactly for counts up to 2^24.
    /// </summary>
    private float lastCollectNum = 0;
    /// <summary>
    /// Seconds between the two most recent observed collection-count changes, shown as Collection
    /// frequency. It is measured at OnGUI granularity, so it can lag by up to one OnGUI interval.
    /// </summary>
    private float delta = 0;

    public void Start()
    {
        // With GUILayout off, Unity skips the Layout event for this component, so OnGUI runs fewer
        // times per frame. This works because every control here is placed with an explicit Rect.
        useGUILayout = false;
    }

    /// <summary>
    /// Resets progress state for one area. It clears the state of every province ProvinceDao lists
    /// for the area, then the area's own state. Unlike Close, it leaves stage state alone.
    /// </summary>
    private void Open(EnumArea area)
    {
        // GetByArea supplies the Province records, and each one is cleared in turn through
        // ProvinceStateDao.
        List<Province> provinces = ProvinceDao.GetInst().GetByArea(area);
        foreach (Province province in provinces)
        {
            ProvinceStateDao.GetInst().ClearProvince(province);
        }

        // AreaDao.Get turns the enum into the Area record that AreaStateDao takes. Here the area
        // is handled after its provinces, the reverse of Close.
        AreaStateDao.GetInst().ClearArea(AreaDao.GetInst().Get(area));
        return;
    }

    /// <summary>
    /// A deeper reset than Open. It clears the area state first, then for every province it clears
    /// the province, each stage and all three stamps of each stage. It also inserts a get-card
    /// record for every card linked to each stage.
    /// </summary>
    private void Close(EnumArea area)
    {
        AreaStateDao.GetInst().ClearArea(AreaDao.GetInst().Get(area));
        List<Province> provinces = ProvinceDao.GetInst().GetByArea(area);
        foreach (Province province in provinces)
        {
            ProvinceStateDao.GetInst().ClearProvince(province);
            // GetStages takes an EnumProvince, so the province's numeric id is cast to it. Stages
            // are therefore looked up by whatever enum value has that number.
            List<Stage> stages = StageDao.GetInst().GetStages((EnumProvince)province.id);
            foreach (Stage stage in stages)
            {
                StageStateDao.GetInst().ClearStage(stage);
                StageStateDao.GetInst().ClearStamp1(stage);
                StageStateDao.GetInst().ClearStamp2(stage);
                StageStateDao.GetInst().ClearStamp3(stage);
                // GetByStageId can yield null for a stage. The null check skips the record step in
                // that case instead of letting foreach throw.
                List<Card> cards = CardDao.GetInst().GetByStageId(stage.id);
                if (cards != null)
                {
                    foreach (Card card in cards)
                    {
                        // One insert per card per stage. Whether an already recorded card is
                        // inserted again is up to InserRecord.
                        GetCardRecordDao.GetInst().InserRecord(card.id);
                    }
                }
            }
        }
        return;
    }

    /// <summary>
    /// Time.deltaTime captured when a new collection is noticed. It is shown as Last collect delta
    /// and also turned into an fps figure.
    /// </summary>
    private float lastDeltaTime = 0f;

    /// <summary>
    /// Bytes allocated during the latest 0.3 s sampling window, not per second. It is updated only
    /// when the heap grew over that window.
    /// </summary>
    private int allocRate = 0;
    /// <summary>
    /// Heap size at the previous 0.3 s sample, used as the baseline for allocRate.
    /// </summary>
    private int lastAllocMemory = 0;
    /// <summary>
    /// Starts far in the past, so the first OnGUI call takes a sample at once. That first diff is
    /// taken against a lastAllocMemory of 0, so the first rate shown equals the whole heap size.
    /// </summary>
    private float lastAllocSet = -9999;

    /// <summary>
    /// Managed heap size in bytes from the latest OnGUI call.
    /// </summary>
    private int allocMem = 0;
    /// <summary>
    /// Heap size on the call that noticed a new collection. It is copied from allocMem before
    /// allocMem is refreshed, so it holds the previous call's reading: the last one taken before
    /// the collection was seen.
    /// </summary>
    private int collectAlloc = 0;
    /// <summary>
    /// Highest allocMem seen since this component was created. Nothing in this class resets it.
    /// </summary>
    private int peakAlloc = 0;

    /// <summary>
    /// Logs an error when amount falls outside the inclusive range minimum to maximam, and
    /// otherwise does nothing. It never changes data or throws. For example, amount 0 with bounds 1
    /// and 1000 logs, while 1 and 1000 both pass. cardId appears only in the message.
    /// </summary>
    private static void CheckValue(int cardId, int amount, int minimum, int maximam)
    {
        if (amount < minimum || maximam < amount)
        {
            Debug.LogError("cardid:" + cardId + " has crazy amount " + amount + " min:" + minimum + " max:" + maximam);
        }
    }

    /// <summary>
    /// Unity can call this several times per frame, once per GUI event. Each call updates the
    /// memory statistics, draws the stats box and every button, and runs a button's block in the
    /// call where GUI.Button reports the click. All actions below therefore run synchronously on
    /// the main thread, inside event handling.
    /// </summary>
    public void OnGUI()
    {
        // Scales by Screen.width/720 and Screen.height/1280, with no translation or rotation. On a
        // 1080×1920 screen both factors are 1.5, so Rect(0, 180, 200, 80) lands at (0, 270) and
        // covers 300×120 pixels. The matrix is set before the visibility check below.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / width, Screen.height / height, 1));

        // The overlay is hidden when show is off, or in edit mode unless showInEditor is on.
        // Returning here also skips the statistics updates, so the GC figures stay frozen while
        // the overlay is hidden.
        if (!show || (!Application.isPlaying && !showInEditor))
        {
            return;
        }

        // Count of generation-0 collections so far. A change since the last call means at least
        // one collection happened in between.
        int collectNum = GC.CollectionCount(0);

        // This runs once per observed change, even if several collections happened between two
        // calls.
        if (lastCollectNum != collectNum)
        {
            lastCollectNum = collectNum;
            // Real time elapsed since the previous observed change. On the first change
            // lastCollect is still 0, so the value is the time since startup.
            delta = Time.realtimeSinceStartup - lastCollect;
            lastCollect = Time.realtimeSinceStartup;
            lastDeltaTime = Time.deltaTime;
            // This must come before allocMem is refreshed below, so collectAlloc keeps the reading
            // from before the collection.
            collectAlloc = allocMem;
        }

        // Passing false measures without forcing a collection. The long byte count is then cast to
        // int.
        allocMem = (int)GC.GetTotalMemory(false);
        // Keeps the running maximum. A heap that shrinks after a collection leaves peakAlloc
        // unchanged.
        peakAlloc = allocMem > peakAlloc ? allocMem : peakAlloc;

        // Limits the allocation-rate sample to at most once every 0.3 s of real time, whatever the
        // frame rate.
        if (Time.realtimeSinceStartup - lastAllocSet > 0.3f)
        {

            // Example: 52,000,000 bytes now against 51,400,000 at the last sample gives 600,000,
            // which is displayed as 0.6 mb.
            int diff = allocMem - lastAllocMemory;
            lastAllocMemory = allocMem;
            lastAllocSet = Time.realtimeSinceStartup;

            // A negative diff means a collection shrank the heap between samples. The old rate is
            // then kept, but the baseline above has already moved to the new, lower value.
            if (diff >= 0)
            {
                allocRate = diff;
            }
        }

        // A fresh style, copied from the skin's button style, is built on every call and shared by
        // the box, the label and every button. It uses font size 20, centered text and cyan text
        // on hover.
        var _style = new GUIStyle(GUI.skin.button);
        _style.fontSize = 20;
        _style.alignment = TextAnchor.MiddleCenter;
        _style.hover.textColor = Color.cyan;

        StringBuilder text = new StringBuilder();
        text.Append("Currently allocated\t\t\t");
        // Bytes are divided by 1,000,000 and rounded to whole numbers, so 52,400,000 shows as 52.
        // SystemInfo.systemMemorySize is already in megabytes, so the line reads as current heap
        // over device memory.
        text.Append((allocMem * 1.0f / 1000000).ToString("0") + "/" + SystemInfo.systemMemorySize + "Mb");
        text.Append("mb\n");
        text.Append("Peak allocated\t\t\t\t");
        // Peak and last-collect values use the same whole-megabyte rounding as the current value.
        text.Append((peakAlloc * 1.0f / 1000000).ToString("0"));
        text.Append("mb (last\tcollect " + (collectAlloc * 1.0f / 1000000).ToString("0") + " mb)\n");
        text.Append("Allocation rate\t\t\t\t");
        // Shown with one decimal place, because a single 0.3 s window usually holds well under a
        // megabyte.
        text.Append((allocRate * 1.0f / 1000000).ToString("0.0"));
        text.Append("mb\n");
        text.Append("Collection frequency\t\t");
        // Seconds between observed collections, with two decimals. It stays 0 until the first
        // change is seen.
        text.Append(delta.ToString("0.00"));
        text.Append("s\n");
        text.Append("Last collect delta\t\t\t");
        text.Append(lastDeltaTime.ToString("0.000"));
        text.Append("s (");
        // Until the first collection is noticed, lastDeltaTime is 0. The float division then
        // yields a non-finite value instead of throwing.
        text.Append((1.0f / lastDeltaTime).ToString("0.0"));
        text.Append(" fps)");


        // The frame-rate line follows the last-collect figure. Unlike that figure, it is
        // recomputed from every frame's delta.
        if (showFPS)
        {
            text.Append("\n" + (1.0f / Time.deltaTime).ToString("0.0") + " fps");
        }
        text.Append("--");

        // Empty box drawn as the background behind the label. It is 310×100 in layout units, or
        // 116 tall when the fps line is shown.
        GUI.Box(new Rect(5, 5, 310, 100 + (showFPS ? 16 : 0)), string.Empty, _style);
        // The label rect is wider and taller than the box, so long lines and the extra fps line
        // are not clipped by it.
        GUI.Label(new Rect(10, 5, 1000, 200), text.ToString(), _style);
        // GUI.Button returns true only in the OnGUI call that handles the click, so each button
        // block runs once per press.
        if (GUI.Button(new Rect(0, 180, 200, 80), "Save", _style))
        {

            // Backup first needs a Play Games sign-in. On both paths the save runs inside the
            // action handed to ShowLoadingWithAnim, never directly in OnGUI.
            if (!SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.IsSignIn())
            {
                System.Action waitLoading = () =>
                {
                    // Sign reports its outcome through the callback, so the save or the error
                    // dialog happens in that callback.
                    SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Sign(result =>
                    {
                        if (result)
                        {
                            BackUpManager.Save();
                        }
                        else
                        {

                            // On failure, the loading indicator is dismissed here before the
                            // confirm dialog opens. On the success path this method does not
                            // dismiss it.
                            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                            // Opens the ConfirmCommon prefab through ConfirmManager, then sets a
                            // Japanese title saying sign-in failed and a note asking the user to
                            // try again.
                            ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                            confirm.SetTitle("サインインに失敗しました。");
                            confirm.SetNote("再度お試しください。");
                        }

                    });
                };
                SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(waitLoading);
            }
            else
            {
                // Already signed in, so only the save runs inside the loading action.
                System.Action waitLoading = () =>
                {
                    BackUpManager.Save();
                };
                SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(waitLoading);
            }
        }

        // Hands off to BackUpManager.OpenLoadConfirm. Nothing is loaded directly in this block.
        if (GUI.Button(new Rect(0, 270, 200, 80), "Load", _style))
        {
            BackUpManager.OpenLoadConfirm();
        }

        // Read-only check of every card's ns skill. nsId picks the skill kind, and nsAllyRange and
        // nsEnemyRange pick the target. Each combination requires a specific phrase in nsDetail
        // and a range for nsAmount or time. Every mismatch is logged with Debug.LogError and the
        // loop carries on, so one press reports every bad card and changes no data.
        if (GUI.Button(new Rect(0, 350, 200, 80), "Check NS CardDB", _style))
        {
            List<Card> allCards = CardDao.GetInst().GetAll();
            // The card count is logged first, so an empty table shows up in the console as a count
            // of 0.
            Debug.Log("Check NS CardDB:" + allCards.Count);
            foreach (var card in allCards)
            {
                // nsDetail is the stored template, not formatted text. The expected prefixes
                // contain the literal placeholders {0} and {1}, so a detail already filled in with
                // numbers fails StartsWith. A null nsDetail would throw at the first Contains or
                // StartsWith and end the loop.
                string detail = card.nsDetail;
                switch (card.nsId)
                {
                    // Kind 0 only needs the word for none somewhere in the text. Its ranges and
                    // amount are not checked.
                    case 0://	なし
                        if (!detail.Contains("なし"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        break;
                    // Kind 1 must mention attack power anywhere in the text. The ally range then
                    // decides which prefix and which amount cap apply.
                    case 1://	攻撃ダウン
                        if (!detail.Contains("攻撃力を"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        // Going by the Japanese case comments, ally ranges 1 to 3 are
                        // single-element allies, 4 is all allies, 5 is the card itself and 6 is
                        // the leader. Ranges 4 and 5 branch again on the enemy range.
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、火属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                // The bounds are inclusive, so nsAmount from 1 to 1000 passes for
                                // the single-element ranges.
                                CheckValue(card.id, card.nsAmount, 1, 1000);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、水属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 1000);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、風属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 1000);
                                break;
                            // For all allies, enemy ranges 1 to 3 use Contains because their
                            // phrase follows the turn-count prefix. Range 4 instead uses
                            // StartsWith on a prefix with no enemy condition.
                            case 4://	全属性の味方全員
                                switch (card.nsEnemyRange)
                                {
                                    case 1://	火属性の敵
                                        if (!detail.Contains("火属性の敵に対する味方全員の"))
                                        {
                                            Debug.LogError(card.id + " is not card.lsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 1000);
                                        break;
                                    case 2://	水属性の敵
                                        if (!detail.Contains("水属性の敵に対する味方全員の"))
                                        {
                                            Debug.LogError(card.id + " is not card.lsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 1000);
                                        break;
                                    case 3://	風属性の敵
                                        if (!detail.Contains("風属性の敵に対する味方全員の"))
                                        {
                                            Debug.LogError(card.id + " is not card.lsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 1000);
                                        break;
                                    case 4://	全属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、味方全員の"))
                                        {
                                            Debug.LogError(card.id + " is not card.lsAllyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 1000);
                                        break;
                                    default:
                                        Debug.LogError(card.nsEnemyRange + " is not card.lsEnemyRange" + detail);
                                        break;
                                }
                                break;
                            // Same structure as all allies, with looser caps: 2000 against a
                            // single enemy element and 5000 against all enemies.
                            case 5://	自身の味方全員
                                switch (card.nsEnemyRange)
                                {
                                    case 1://	火属性の敵
                                        if (!detail.Contains("火属性の敵に対する自身の"))
                                        {
                                            Debug.LogError(card.id + " is not card.lsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 2000);
                                        break;
                                    case 2://	水属性の敵
                                        if (!detail.Contains("水属性の敵に対する自身の"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 2000);
                                        break;
                                    case 3://	風属性の敵
                                        if (!detail.Contains("風属性の敵に対する自身の"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 2000);
                                        break;
                                    case 4://	全属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、自身の"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.lsAllyRange);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 5000);
                                        break;
                                    default:
                                        Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                        break;
                                }
                                break;
                            // The leader target has one prefix check and a cap of 2000, and its
                            // enemy range is not checked.
                            case 6://リーダー
                                if (!detail.StartsWith("{1}ターンの間、リーダーの"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 2000);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;
                    // For kind 2, nsAmount is bounded 1 to 5 for group targets and 1 to 10 for
                    // self. The enemy range is not examined.
                    case 2://	連撃
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、火属性の味方の攻撃が{0}連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 5);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、水属性の味方の攻撃が{0}連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 5);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、風属性の味方の攻撃が{0}連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 5);
                                break;
                            case 4://	全属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、味方全員の攻撃が{0}連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 5);
                                break;
                            case 5://	自身の味方全員
                                if (!detail.StartsWith("{1}ターンの間、自身の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 10);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 3 bounds the duration field time to 1 to 4 instead of nsAmount.
                    case 3://	全体
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、火属性の味方の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.time, 1, 4);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、水属性の味方の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.time, 1, 4);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、風属性の味方の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.time, 1, 4);
                                break;
                            case 4://	全属性の味方全員
                                if (!detail.StartsWith("{1}ターンの間、味方全員の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.time, 1, 4);
                                break;
                            case 5://	自身の味方全員
                                if (!detail.StartsWith("{1}ターンの間、自身の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.time, 1, 4);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 4 expects all allies. Any other ally range is logged, but the
                    // enemy-range checks below still run because nothing breaks out early.
                    case 4://ダメージ軽減
                        if (card.nsAllyRange != 4)
                        {
                            Debug.LogError(card.id + "card.nsAllyRange != 4" + card.lsAllyRange + ":" + detail);
                        }
                        switch (card.nsEnemyRange)
                        {
                            case 1://	火属性の敵
                                if (!detail.StartsWith("{1}ターンの間、味方全員に火属性のダメージを{0}%軽減するシールドを与える。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 90);
                                break;
                            case 2://	水属性の敵
                                if (!detail.StartsWith("{1}ターンの間、味方全員に水属性のダメージを{0}%軽減するシールドを与える。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 90);
                                break;
                            case 3://	風属性の敵
                                if (!detail.StartsWith("{1}ターンの間、味方全員に風属性のダメージを{0}%軽減するシールドを与える。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 90);
                                break;
                            case 4://	全属性の敵
                                if (!detail.StartsWith("{1}ターンの間、味方全員にダメージを{0}%軽減するシールドを与える。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                // The shield against all elements is capped at 85, against 90 for
                                // the single-element cases.
                                CheckValue(card.id, card.nsAmount, 1, 85);
                                break;
                            default:
                                Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                break;
                        }
                        break;
                    // Kinds 5, 6 and 8 expect nsEnemyRange 0 and then branch on the ally range
                    // alone. Their prefixes have no {1}, so the text is matched from its very
                    // start.
                    case 5://	回復
                        if (card.nsEnemyRange != 0)
                        {
                            Debug.LogError(card.id + "card.nsEnemyRange != 0" + card.nsEnemyRange + ":" + detail);
                        }
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("火属性の味方全員のHPを{0}%回復する。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("水属性の味方全員のHPを{0}%回復する。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("風属性の味方全員のHPを{0}%回復する。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 4://	全属性の味方全員
                                if (!detail.StartsWith("味方全員のHPを{0}%回復する。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 5://	自身の味方全員
                                if (!detail.StartsWith("自身のHPを{0}%回復する。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 6 accepts only ally ranges 1 to 4. Self and leader fall to the default
                    // branch and are logged.
                    case 6://復活
                        if (card.nsEnemyRange != 0)
                        {
                            Debug.LogError(card.id + "card.nsEnemyRange != 0" + card.nsEnemyRange + ":" + detail);
                        }
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("死亡している火属性の味方全員を{0}%のHPで蘇らせる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("死亡している水属性の味方全員を{0}%のHPで蘇らせる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("死亡している風属性の味方全員を{0}%のHPで蘇らせる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            case 4://	全属性の味方全員
                                if (!detail.StartsWith("死亡している味方全てを{0}%のHPで蘇らせる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 7 accepts only all allies (4) or self (5). Within each, the accepted
                    // enemy ranges are 1, 2, 3 and 7, and time is bounded 1 to 4.
                    case 7://属性変更
                        switch (card.nsAllyRange)
                        {
                            case 4://全属性の味方
                                switch (card.nsEnemyRange)
                                {
                                    case 1://火属性
                                        if (!detail.StartsWith("{1}ターンの間、味方全員の属性を火属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 2://水属性
                                        if (!detail.StartsWith("{1}ターンの間、味方全員の属性を水属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 3://風属性
                                        if (!detail.StartsWith("{1}ターンの間、味方全員の属性を風属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 7://全属性
                                        if (!detail.StartsWith("{1}ターンの間、味方全員の属性を全属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    default:
                                        Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                        break;
                                }
                                break;
                            case 5://自身
                                switch (card.nsEnemyRange)
                                {
                                    case 1://火属性
                                        if (!detail.StartsWith("{1}ターンの間、自身の属性を火属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 2://水属性
                                        if (!detail.StartsWith("{1}ターンの間、自身の属性を水属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 3://風属性
                                        if (!detail.StartsWith("{1}ターンの間、自身の属性を風属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    case 7://全属性
                                        if (!detail.StartsWith("{1}ターンの間、自身の属性を全属性に変更する。"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.time, 1, 4);
                                        break;
                                    default:
                                        Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                        break;
                                }
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 8 accepts ally ranges 1 to 4 and 6, each with nsAmount 1 to 4. Range 5
                    // reaches the default branch.
                    case 8://スキルターン数減少
                        if (card.nsEnemyRange != 0)
                        {
                            Debug.LogError(card.id + "card.nsEnemyRange != 0" + card.nsEnemyRange + ":" + detail);
                        }
                        switch (card.nsAllyRange)
                        {
                            case 1://	火属性の味方全員
                                if (!detail.StartsWith("火属性の味方全員のスキルカウントを{0}減少させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 2://	水属性の味方全員
                                if (!detail.StartsWith("水属性の味方全員のスキルカウントを{0}減少させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 3://	風属性の味方全員
                                if (!detail.StartsWith("風属性の味方全員のスキルカウントを{0}減少させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 4://	全属性の味方全員
                                if (!detail.StartsWith("味方全員のスキルカウントを{0}減少させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 6://	リーダー
                                if (!detail.StartsWith("リーダーのスキルカウントを{0}減少させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsAllyRange" + card.nsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;

                    // Kind 9 works on the enemy side, so it branches on the enemy range. All
                    // enemies allows an amount up to 5, single elements up to 4.
                    case 9://	スキルターン数増加
                        // Any nonzero ally range is logged before the enemy-range switch runs.
                        if (card.nsAllyRange != 0)
                        {
                            Debug.LogError(card.id + "card.nsAllyRange != 4" + card.lsAllyRange + ":" + detail);
                        }
                        switch (card.nsEnemyRange)
                        {
                            case 1://	火属性の敵
                                if (!detail.StartsWith("火属性の敵全員の攻撃カウントを{0}増加させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 2://	水属性の敵
                                if (!detail.StartsWith("水属性の敵全員の攻撃カウントを{0}増加させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 3://	風属性の敵
                                if (!detail.StartsWith("風属性の敵全員の攻撃カウントを{0}増加させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 4);
                                break;
                            case 4://	全属性の敵
                                if (!detail.StartsWith("敵全員の攻撃カウントを{0}増加させる。"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 5);
                                break;
                            default:
                                Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 10 accepts only self (5) or leader (6). The self branch checks each
                    // enemy range in turn. The leader branch requires enemy range 4 and checks the
                    // amount before the text, so one card can log up to three errors.
                    case 10://	集中
                        switch (card.nsAllyRange)
                        {
                            case 5:
                                switch (card.nsEnemyRange)
                                {
                                    case 1://	火属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、火属性の攻撃を自身に集中させる。({0}%カット)"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 100);
                                        break;
                                    case 2://	水属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、水属性の攻撃を自身に集中させる。({0}%カット)"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 100);
                                        break;
                                    case 3://	風属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、風属性の攻撃を自身に集中させる。({0}%カット)"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 100);
                                        break;
                                    case 4://	全属性の敵
                                        if (!detail.StartsWith("{1}ターンの間、全ての攻撃を自身に集中させる。({0}%カット)"))
                                        {
                                            Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                        }
                                        CheckValue(card.id, card.nsAmount, 1, 100);
                                        break;
                                    default:
                                        Debug.LogError(card.nsEnemyRange + " is not card.nsEnemyRange" + detail);
                                        break;
                                }
                                break;
                            case 6://	リーダー
                                if (card.nsEnemyRange != 4)
                                {
                                    Debug.LogError(card.id + "card.nsEnemyRange != 4" + card.lsAllyRange + ":" + detail);
                                }
                                CheckValue(card.id, card.nsAmount, 1, 100);
                                if (!detail.StartsWith("{1}ターンの間、全ての攻撃をリーダーに集中させる。({0}%カット)"))
                                {
                                    Debug.LogError(card.id + " is not card.nsEnemyRange" + card.nsEnemyRange + ":" + detail);
                                }
                                break;
                            default:
                                Debug.LogError(card.nsAllyRange + " is not card.nsAllyRange" + detail);
                                break;
                        }
                        break;


                    // Any nsId outside 0 to 10 is reported together with its detail text.
                    default:
                        Debug.LogError(card.nsId + " is not card.nsId" + detail);
                        break;
                }
            }
        }
        // Same approach as the ns check, applied to the ls fields. lsId picks the kind, and
        // lsAllyRange and lsEnemyRange pick the target. lsDetail must contain the matching phrase
        // and lsAmount must fall in the case's range. Mismatches are only logged.
        if (GUI.Button(new Rect(0, 430, 200, 80), "Check LS CardDB", _style))
        {

            List<Card> allCards = CardDao.GetInst().GetAll();
            Debug.Log("Check LS CardDB:" + allCards.Count);
            foreach (var card in allCards)
            {
                string detail = card.lsDetail;
                switch (card.lsId)
                {
                    case 0://	なし
                        if (!detail.Contains("なし"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        break;
                    // Kind 1 accepts the HP word in either half-width or full-width letters. The
                    // self case below also allows the full-width form, but anywhere in the text
                    // rather than only at the start.
                    case 1://	HP増加
                        if (!detail.Contains("HPを") && !detail.Contains("ＨＰを"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        switch (card.lsAllyRange)
                        {
                            case 1://火属性の味方全員
                                if (!detail.StartsWith("火属性の味方全員のHPを"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                // The minimum is 5 throughout, while the caps vary by target: 300
                                // for fire and water, 400 for wind, 230 for all allies and 800 for
                                // self.
                                CheckValue(card.id, card.lsAmount, 5, 300);
                                break;
                            case 2://水属性の味方全員
                                if (!detail.StartsWith("水属性の味方全員のHPを"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 5, 300);
                                break;
                            case 3://風属性の味方全員
                                if (!detail.StartsWith("風属性の味方全員のHPを"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 5, 400);
                                break;
                            case 4://全属性の味方全員
                                if (!detail.StartsWith("味方全員のHPを"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 5, 230);
                                break;
                            case 5://		自身の味方全員
                                if (!detail.StartsWith("自身のHPを") && !detail.Contains("自身のＨＰを"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 5, 800);
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 2 runs two independent range checks on lsAmount, one in each switch, so
                    // the effective bound is their overlap. For example, lsAllyRange 1 (10 to 175)
                    // with lsEnemyRange 4 (10 to 800) passes 150, while 300 logs once, from the
                    // ally check.
                    case 2://攻撃力UP100
                        if (!detail.Contains("攻撃力を"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        switch (card.lsAllyRange)
                        {
                            case 1://火属性の味方全員
                                if (!detail.StartsWith("火属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 175);
                                break;
                            case 2://水属性の味方全員
                                if (!detail.StartsWith("水属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 175);
                                break;
                            case 3://風属性の味方全員
                                if (!detail.StartsWith("風属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 175);
                                break;
                            case 4://全属性の味方全員
                                if (!detail.StartsWith("味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 175);
                                break;
                            case 5://　　自身
                                if (!detail.StartsWith("自身の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 400);
                                break;
                            // Ally range 7 is accepted only in this kind, with its own prefix and
                            // a cap of 150.
                            case 7://全属性
                                if (!detail.StartsWith("全属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 150);
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        switch (card.lsEnemyRange)
                        {
                            case 1://火属性
                                if (!detail.Contains("火属性の敵に対する"))
                                {
                                    Debug.LogError(card.id + " is not card.lsEnemyRange" + card.lsEnemyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 400);
                                break;
                            case 2://水属性
                                if (!detail.Contains("水属性の敵に対する"))
                                {
                                    Debug.LogError(card.id + " is not card.lsEnemyRange" + card.lsEnemyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 400);
                                break;
                            case 3://風属性
                                if (!detail.Contains("風属性の敵に対する"))
                                {
                                    Debug.LogError(card.id + " is not card.lsEnemyRange" + card.lsEnemyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 400);
                                break;
                            // Enemy ranges 4 and 5 share one branch. It passes when none of the
                            // three single-element enemy phrases appear, and allows amounts up to
                            // 800.
                            case 4://全属性
                            case 5://全ての敵
                                if (detail.Contains("風属性の敵に対する") || detail.Contains("水属性の敵に対する") || detail.Contains("火属性の敵に対する"))
                                {
                                    Debug.LogError(card.id + " is not card.lsEnemyRange" + card.lsEnemyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 800);
                                break;
                            default:
                                Debug.LogError(card.lsEnemyRange + " is not card.lsEnemyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 3 caps lsAmount at 90 for single elements, 85 for all allies and 95 for
                    // self. Its enemy range must be exactly 4, so 1, 2, 3 and 5 are logged, and so
                    // is any other value.
                    case 3://防御力UP100
                        if (!detail.Contains("防御力を"))
                        {
                            Debug.LogError(card.id + " is not nsId" + detail);
                        }
                        switch (card.lsAllyRange)
                        {
                            case 1://火属性の味方全員
                                if (!detail.StartsWith("火属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 90);
                                break;
                            case 2://水属性の味方全員
                                if (!detail.StartsWith("水属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 90);
                                break;
                            case 3://風属性の味方全員
                                if (!detail.StartsWith("風属性の味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 90);
                                break;
                            case 4://全属性の味方全員
                                if (!detail.StartsWith("味方全員の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 85);
                                break;
                            case 5://	自身
                                if (!detail.StartsWith("自身の"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 10, 95);
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        switch (card.lsEnemyRange)
                        {
                            case 1://火属性
                            case 2://水属性
                            case 3://風属性
                            case 5://全ての敵
                                Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsEnemyRange);
                                break;
                            case 4:
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + card.lsDetail);
                                break;
                        }
                        break;
                    // Kinds 4 to 7 check only a phrase anywhere in the text and lsAmount. Their
                    // ranges are not examined.
                    case 4:
                        if (!detail.Contains("カードのドロップ率を"))
                        {
                            Debug.LogError(card.id + " is not nsId:" + card.lsDetail);
                        }
                        CheckValue(card.id, card.lsAmount, 1, 4);
                        break;
                    case 5:
                        if (!detail.Contains("ゴールドの取得額を"))
                        {
                            Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                        }
                        CheckValue(card.id, card.lsAmount, 1, 70);
                        break;
                    case 6:
                        if (!detail.Contains("経験値の取得量を"))
                        {
                            Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                        }
                        CheckValue(card.id, card.lsAmount, 1, 70);
                        break;
                    case 7:
                        if (!detail.Contains("全て自分に集中させる。"))
                        {
                            Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                        }
                        // Minimum and maximum are both 0, so any nonzero lsAmount is logged.
                        CheckValue(card.id, card.lsAmount, 0, 0);
                        break;
                    // In kind 8, single-element groups need lsAmount of exactly 2, and self needs
                    // 2 or 3. Fire and self use Contains, while water, wind and all allies use
                    // StartsWith, so only the latter need the phrase at the start.
                    case 8://連撃
                        switch (card.lsAllyRange)
                        {
                            case 1://火属性の味方全員
                                if (!detail.Contains("火属性全員の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                                }
                                CheckValue(card.id, card.lsAmount, 2, 2);
                                break;
                            case 2://水属性の味方全員
                                if (!detail.StartsWith("水属性全員の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 2, 2);
                                break;
                            case 3://風属性の味方全員
                                if (!detail.StartsWith("風属性全員の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 2, 2);
                                break;
                            case 4://全属性の味方全員
                                if (!detail.StartsWith("味方全員の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 0, -1);
                                break;
                            case 5://　　自身
                                if (!detail.Contains("自身の攻撃が{0}回連続攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                                }
                                CheckValue(card.id, card.lsAmount, 2, 3);
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        break;
                    // Kind 9 uses the same Contains and StartsWith split as kind 8. It expects
                    // lsAmount of exactly 0 for the single-element groups and for self.
                    case 9://全体
                        switch (card.lsAllyRange)
                        {
                            case 1://火属性の味方全員
                                if (!detail.Contains("火属性全員の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                                }
                                CheckValue(card.id, card.lsAmount, 0, 0);
                                break;
                            case 2://水属性の味方全員
                                if (!detail.StartsWith("水属性全員の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 0, 0);
                                break;
                            case 3://風属性の味方全員
                                if (!detail.StartsWith("風属性全員の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 0, 0);
                                break;
                            case 4://全属性の味方全員
                                if (!detail.StartsWith("味方全員の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not card.lsAllyRange" + card.lsAllyRange);
                                }
                                CheckValue(card.id, card.lsAmount, 0, -1);
                                break;
                            case 5://　　自身
                                if (!detail.Contains("自身の攻撃が全体攻撃になる。"))
                                {
                                    Debug.LogError(card.id + " is not nsId" + card.lsDetail);
                                }
                                CheckValue(card.id, card.lsAmount, 0, 0);
                                break;
                            default:
                                Debug.LogError(card.lsAllyRange + " is not card.lsAllyRange" + detail);
                                break;
                        }
                        break;



                    // Any lsId with no case above is logged with the card id.
                    default:
                        Debug.LogError(card.id + " is not card.lsId" + card.lsId);
                        break;
                }
            }
        }

        // Sets all stage, area and province state flags through each DAO's bulk method in a single
        // press.
        if (GUI.Button(new Rect(0, 540, 350, 80), "Make True Stage/Area/Province Flag", _style))
        {
            StageStateDao.GetInst()._TrueAllState();
            AreaStateDao.GetInst().TrueAllState();
            ProvinceStateDao.GetInst().TrueAllState();
            Debug.Log("Make True Stage/Area/Province Flag");
        }
        // Calls ClearStageInt for five fixed stage ids. Every other stage is left as it is.
        if (GUI.Button(new Rect(0, 630, 200, 80), "Open Tag", _style))
        {
            StageStateDao.GetInst().ClearStageInt(40211);
            StageStateDao.GetInst().ClearStageInt(40213);
            StageStateDao.GetInst().ClearStageInt(40215);
            StageStateDao.GetInst().ClearStageInt(40216);
            StageStateDao.GetInst().ClearStageInt(40217);
        }
        // Adds 999 chocolate, 1400 cookies, 7,000,000 gold and 999 lottery tickets through the
        // Obtain methods. These add to the balances, so repeated presses keep raising them.
        if (GUI.Button(new Rect(0, 720, 350, 80), "Choco 999/Cookie 999/Gold 99999", _style))
        {

            UserInfoDao.GetInst().ObtainChocolate(999);
            UserInfoDao.GetInst().ObtainCookie(1400);
            UserInfoDao.GetInst().ObtainGold(7000000);
            UserInfoDao.GetInst().ObtainLotteryTicket(999);
        }
        // Wipes local progress. PlayerPrefs, stage state, cards on hand and several storage tables
        // are removed, user info and game flags are cleared, and then a few values are written
        // back and committed.
        if (GUI.Button(new Rect(0, 900, 200, 80), "Init", _style))
        {
            IxdaLixPlayerPrefs.DeleteAll();
            StageStateDao.GetInst()._ClearAllState();
            CardOnHandDao.GetInst().DeleteAll();
            // DeleteAllDB empties the GetCardRecord, CardOnHand and Present rows but keeps those
            // tables. DropTable below removes the segment, question, achievement and report tables
            // themselves.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<GetCardRecord>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<CardOnHand>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<Present>();

            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<SegmentIndex>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<SegmentState>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<QuestionIndex>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<QuestionState>();

            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<AchievementListState>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<AchievementState>();

            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DropTable<ReportModel>();

            // PlayerPrefs are deleted a second time after the storage work, and then the user info
            // is cleared.
            IxdaLixPlayerPrefs.DeleteAll();
            UserInfoDao.GetInst().Clear();

            // userId is set to an empty string and committed on its own by name.
            UserInfoDao.GetInst().userId = string.Empty;
            UserInfoDao.GetInst().Commit("userId",false);

            GameFlagDao.GetInst().Clear();
            // These assignments follow GameFlagDao.Clear, so Clear does not wipe them.
            // doneDeleteAssetBundleFor5_1 ends up true and doneOpening false.
            GameFlagDao.GetInst().doneDeleteAssetBundleFor5_1 = true;
            GameFlagDao.GetInst().doneOpening = false;

            // Each of the two flags is committed by name right after being set.
            GameFlagDao.GetInst().Commit("doneOpening");
            GameFlagDao.GetInst().Commit("doneDeleteAssetBundleFor5_1");


        }

        // Sets the static ScreenExploreController.skipButtle field, then commits the doneTutorial
        // flag by name.
        if (GUI.Button(new Rect(0, 990, 200, 80), "Skip buttle", _style))
        {

            ScreenExploreController.skipButtle = true;
            GameFlagDao.GetInst().Commit("doneTutorial");
        }

        if (GUI.Button(new Rect(0, 1080, 200, 80), "Skip Opening", _style))
        {

            // Sets the level-setting flag, marks the opening as done and the tutorial as not
            // needed, then commits the game flags with one parameterless Commit.
            GameFlagDao.GetInst().SetFlag("PRE_KEY_DONE_LEVELSETTING", true);
            GameFlagDao.GetInst().doneOpening = true;
            GameFlagDao.GetInst().needTutorial = false;
            GameFlagDao.GetInst().Commit();
        }



        // Sets the user level to 200 and commits it, fills current experience up to maxEx, then
        // calls LevelUp.
        if (GUI.Button(new Rect(400, 950, 200, 80), "Ad Ex 10000", _style))
        {

            UserInfoDao.GetInst().lv = 200;
            UserInfoDao.GetInst().Commit("lv", false);
            // maxEx is read only after lv has been set to 200 and committed.
            UserInfoDao.GetInst().nowEx = UserInfoDao.GetInst().maxEx;
            UserInfoDao.GetInst().LevelUp();
        }

        // Deletes the sprite directory under the storage base path, along with everything in it,
        // then recreates it and the per-type resource folders.
        if (GUI.Button(new Rect(400, 850, 200, 80), "Delete Image", _style))
        {
            // Directory.Delete throws when the directory does not exist, so the existence check
            // guards the recursive delete.
            if (Directory.Exists(IxdaLixUtil.GetStorageBasePath() + "/sprite"))
                Directory.Delete(IxdaLixUtil.GetStorageBasePath() + "/sprite", true);
            // Directory.CreateDirectory does nothing when the folder already exists. Here it
            // restores the root before the per-type folders are made.
            Directory.CreateDirectory(IxdaLixUtil.GetStorageBasePath() + "/sprite");
            // Each sprite type's resource path is created with its trailing slash trimmed, nine
            // types in all.
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Card).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Icon).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Shape).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.StoryBack).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Explore).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fase).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.HelpContent).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Gacha).TrimEnd('/'));
            IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fukubiki).TrimEnd('/'));
        }

        // Turns on every shrine purchase flag, then commits them all with one Commit at the end.
        if (GUI.Button(new Rect(400, 650, 200, 80), "On All Shrine", _style))
        {
            GameFlagDao.GetInst().boughtShrineApTwice = true;
            GameFlagDao.GetInst().boughtShrineApUnlimited = true;
            // Stores the current time as DateTime ticks (100 ns units counted from year 1), in
            // string form, under the AP-unlimited key. The lucky key gets the same treatment
            // below.
            IxdaLixPlayerPrefs.SetString("PRE_KEY_AP_UNLIMITD_TIME", DateTime.Now.Ticks.ToString());
            GameFlagDao.GetInst().boughtShrineDeckAdd10 = true;
            GameFlagDao.GetInst().boughtShrineDeckAdd5 = true;
            GameFlagDao.GetInst().boughtShrineDeckCostAdd25 = true;
            GameFlagDao.GetInst().boughtShrineDeleteAd = true;
            GameFlagDao.GetInst().boughtShrineDropRateAdd50 = true;
            GameFlagDao.GetInst().boughtShrineLetteryLucky = true;
            IxdaLixPlayerPrefs.SetString("PRE_KEY_LUCKY_TIME", DateTime.Now.Ticks.ToString());
            GameFlagDao.GetInst().boughtShrineMaxCardAdd50 = true;
            GameFlagDao.GetInst().boughtShrineMaxFriendAdd10 = true;
            GameFlagDao.GetInst().boughtShrineMoreEx50 = true;
            GameFlagDao.GetInst().boughtShrineMoreGold50 = true;
            GameFlagDao.GetInst().boughtShrineProgressHalf = true;
            GameFlagDao.GetInst().Commit();
        }

        // Mirrors the button above with every flag set to false. The two time keys are still set
        // to the current ticks, not removed.
        if (GUI.Button(new Rect(400, 750, 200, 80), "Off All Shrine", _style))
        {
            GameFlagDao.GetInst().boughtShrineApTwice = false;
            GameFlagDao.GetInst().boughtShrineApUnlimited = false;
            IxdaLixPlayerPrefs.SetString("PRE_KEY_AP_UNLIMITD_TIME", DateTime.Now.Ticks.ToString());
            GameFlagDao.GetInst().boughtShrineDeckAdd10 = false;
            GameFlagDao.GetInst().boughtShrineDeckAdd5 = false;
            GameFlagDao.GetInst().boughtShrineDeckCostAdd25 = false;
            GameFlagDao.GetInst().boughtShrineDeleteAd = false;
            GameFlagDao.GetInst().boughtShrineDropRateAdd50 = false;
            GameFlagDao.GetInst().boughtShrineLetteryLucky = false;
            IxdaLixPlayerPrefs.SetString("PRE_KEY_LUCKY_TIME", DateTime.Now.Ticks.ToString());
            GameFlagDao.GetInst().boughtShrineMaxCardAdd50 = false;
            GameFlagDao.GetInst().boughtShrineMaxFriendAdd10 = false;
            GameFlagDao.GetInst().boughtShrineMoreEx50 = false;
            GameFlagDao.GetInst().boughtShrineMoreGold50 = false;
            GameFlagDao.GetInst().boughtShrineProgressHalf = false;
            GameFlagDao.GetInst().Commit();
        }

        // Calls ClearStamp1, ClearStamp2 and ClearStamp3 for every stage. The stage clear state
        // itself is not touched.
        if (GUI.Button(new Rect(400, 0, 200, 80), "Get All Stage Achievement", _style))
        {
            List<Stage> allStage = StageDao.GetInst().GetAll();
            foreach (Stage stageTemp in allStage)
            {
                StageStateDao.GetInst().ClearStamp1(stageTemp);
                StageStateDao.GetInst().ClearStamp2(stageTemp);
                StageStateDao.GetInst().ClearStamp3(stageTemp);
            }
        }
        // Replaces all question progress with one correct answer per question. It reads every
        // QuestionIndex row, builds a matching QuestionState, deletes the existing states, then
        // inserts the new list in one call.
        if (GUI.Button(new Rect(400, 80, 200, 80), "CorrectAll New", _style))
        {
            // Raw SQL through QueryDynamicDB returns every index row, in no specified order.
            List<QuestionIndex> allQuestion = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>("Select * From QuestionIndex");
            List<QuestionState> allQuestionState = new List<QuestionState>();

            foreach (QuestionIndex question in allQuestion)
            {
                QuestionState state = new QuestionState();
                // The state id joins category, testId and formId with underscores. For example,
                // category 2, testId 15 and formId 3 give 2_15_3.
                state.id = question.category + "_" + question.testId + "_" + question.formId;
                state.category = question.category;
                state.testId = question.testId;
                state.formId = question.formId;
                state.showCount = 0;
                state.masterFlag = 0;
                state.starFlag = 0;
                // Ticks divided by 1,000,000, so with 100 ns ticks one unit equals 0.1 s.
                state.time = DateTime.Now.Ticks / 1000000;
                state.selection = 1;
                // Uses state 2 with a Correct result, against state 3 with a Wrong result in the
                // next button.
                state.state = 2;
                state.AddResult(EnumQuizeResult.Correct);
                state.reviewFlag = 1;
                // The review time is four days before now, in the same 0.1 s units, with
                // reviewFlag 1 and the three review counters at 0.
                state.reviewTime = DateTime.Now.AddDays(-4).Ticks / 1000000;
                state.review0 = 0;
                state.review1 = 0;
                state.review7 = 0;
                allQuestionState.Add(state);
            }
            // Deletion comes before insertion, so the table ends up holding exactly the new
            // states.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<QuestionState>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertAll<QuestionState>(allQuestionState);

        }
        // Same construction as CorrectAll New, but the rows are ordered by levelId and each state
        // gets state 3 and a Wrong result.
        if (GUI.Button(new Rect(200, 80, 200, 80), "CorrectAll Wrong", _style))
        {
            List<QuestionIndex> allQuestion = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>("Select * From QuestionIndex Order By levelId asc");
            List<QuestionState> allQuestionState = new List<QuestionState>();

            foreach (QuestionIndex question in allQuestion)
            {
                QuestionState state = new QuestionState();
                state.id = question.category + "_" + question.testId + "_" + question.formId;
                state.category = question.category;
                state.testId = question.testId;
                state.formId = question.formId;
                state.showCount = 0;
                state.masterFlag = 0;
                state.starFlag = 0;
                state.time = DateTime.Now.Ticks / 1000000;
                state.selection = 1;
                state.state = 3;
                state.AddResult(EnumQuizeResult.Wrong);
                state.reviewFlag = 1;
                state.reviewTime = DateTime.Now.AddDays(-4).Ticks / 1000000;
                state.review0 = 0;
                state.review1 = 0;
                state.review7 = 0;
                allQuestionState.Add(state);
            }
            // Unlike the button above, existing QuestionState rows are not deleted before
            // InsertAll.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertAll<QuestionState>(allQuestionState);
        }
        // For each master card not already held, GetNewCard33 is called with the card id and rank.
        // Cards already held are skipped.
        if (GUI.Button(new Rect(400, 450, 200, 80), "Add Lack Card", _style))
        {
            List<Card> allCard = CardDao.GetInst().GetAll();
            foreach (Card card in allCard)
            {
                // HasCard is checked once per card, before any card is added in this loop.
                if (!CardOnHandDao.GetInst().HasCard(card))
                {
                    CardOnHandDao.GetInst().GetNewCard33(card.id, card.rank); 
                }
            }
        }

        // Deletes every row of SegmentState and QuestionState. The tables themselves and the index
        // tables remain.
        if (GUI.Button(new Rect(400, 550, 200, 80), "Delete State", _style))
        {
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<SegmentState>();
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<QuestionState>();
        }
        // Makes five GetNewCard calls: three with (149, 70, 0) and two with (150, 99, 0).
        if (GUI.Button(new Rect(400, 200, 200, 80), "Strong Team", _style))
        {
            CardOnHandDao.GetInst().GetNewCard(149, 70, 0);
            CardOnHandDao.GetInst().GetNewCard(150, 99, 0);
            CardOnHandDao.GetInst().GetNewCard(149, 70, 0);
            CardOnHandDao.GetInst().GetNewCard(150, 99, 0);
            CardOnHandDao.GetInst().GetNewCard(149, 70, 0);
        }
        // Deletes every CardOnHand through the DAO. The master card list is not touched.
        if (GUI.Button(new Rect(400, 270, 200, 80), "Delete All card", _style))
        {
            CardOnHandDao.GetInst().DeleteAll();
        }
        // Gives one copy of every master card. It raises the card limit, builds all CardOnHand
        // objects in memory, then writes them with a single InsertAll.
        if (GUI.Button(new Rect(400, 370, 200, 80), "Add All card", _style))
        {
            // AddLimitCard(9999) is applied once per press, before any card is built.
            UserInfoDao.GetInst().AddLimitCard(9999);
            List<Card> allCard = CardDao.GetInst().GetAll();
            var allCardOnHand = new List<CardOnHand>();
            foreach (Card card in allCard)
            {
                CardOnHand cardOnHand = new CardOnHand();
                // Ids come from GetAutoIncrementNo, keyed by the full type name of CardOnHand,
                // with one call per card.
                cardOnHand.id = (IxdaLixUtil.GetAutoIncrementNo(cardOnHand.GetType().FullName));
                cardOnHand.cardId = card.id;
                cardOnHand.exceedLimit = card.rank;
                // Level is lvMax times GetExceedLimitRate, truncated by the int cast. For example,
                // lvMax 55 with a rate of 0.5 gives 27.5, which is stored as 27. The rate is read
                // after exceedLimit has been set to the card's rank.
                cardOnHand.level = (int)(card.lvMax * cardOnHand.GetExceedLimitRate());
                cardOnHand.ex = 0;
                allCardOnHand.Add(cardOnHand);
                // A get-card record is inserted for each card inside the loop, before the cards
                // themselves are stored.
                GetCardRecordDao.GetInst().InserRecord(card.id);
            }
            // One InsertAll writes the whole list, so the cards appear together rather than one by
            // one.
            SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertAll<CardOnHand>(allCardOnHand);
        }

        // Sets the ad-setting preference to true, clears the ad-removal shrine flag, and commits
        // the game flags.
        if (GUI.Button(new Rect(400, 1050, 200, 80), "Turn On All Ads", _style))
        {
            IxdaLixUtil.SetBool("PRE_KEY_ADDSETTING", true);
            GameFlagDao.GetInst().boughtShrineDeleteAd = false;
            GameFlagDao.GetInst().Commit();
        }
    }



    /// <summary>
    /// Adds one card with the given id through GetNewCard(cardId, 1, 0) and returns that call's int
    /// result.
    /// </summary>
    private int SetInitCard(int cardId)
    {
        return CardOnHandDao.GetInst().GetNewCard(cardId, 1, 0);
    }


}
