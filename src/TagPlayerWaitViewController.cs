/*
 * Drives one player slot in a waiting room. The slot is either an empty state, with a dotted
 * waiting text, or a filled state showing the player's name, level, deck icons, and ready and
 * leader marks. Show fills the slot from a TagPlayerModel. For the local Photon player it also
 * builds the list of decks this stage allows and wires a page navigator. Each page pick stores the
 * chosen deck in prefs and republishes the player's Photon custom properties. Hide animates the
 * filled state out and restarts the waiting text, and delayed steps run through CoroutineCommon,
 * which is stopped on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/**
 * ユーザー情報表示
*/
public class TagPlayerWaitViewController : MonoBehaviour
{
    public TextMesh   playerNameText ;
    public IxdaLixPart[] iconArray    ;
    public TextMesh   messageText;

    /// <summary>
    /// Set by Show and read by UpdateDeckView and IsSameID; it stays null until the first Show.
    /// </summary>
    private TagPlayerModel      model        ;
    public SimplePageNavi       navi         ;
    public GameObject readerMark;

    public GameObject showGroup;
    public GameObject hideGroup ;
    public TextMesh   waitingText;

    public TextMesh levelText;
    public bool hasPlayer;
    public GameObject readyMack;

    /// <summary>
    /// One-based page of the current deck within deckIdList. It is not reset between Show calls; it
    /// moves only when the stored deck passes the filters or the navigator reports a page.
    /// </summary>
    int nowPage = 1;

    /// <summary>
    /// Deck indices allowed on this stage, rebuilt on each Show for the local player; page n maps
    /// to deckIdList[n - 1].
    /// </summary>
    List<int> deckIdList = new List<int>();

    /// <summary>
    /// Starts in the empty state so the slot has no visible player until Show is called.
    /// </summary>
    private void Awake() {
        hideGroup.SetActive (true);
        showGroup.SetActive (false);
    }

    /**
     * 非表示にする（ユーザがいなくなった時）
     */
    public void Hide() {
        if (showGroup.activeSelf) {
            // The group swap waits 1 second so the "GoOut" animation can play before showGroup is
            // disabled.
            showGroup.GetComponent<Animator>().SetTrigger("GoOut");
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
            CoroutineCommon.CallWaitForSeconds(1f,()=>{
                hideGroup.SetActive(true);
                showGroup.SetActive(false);
                StartCoroutine(WaitingTextCoroutine());
            });
        } else {
            // Already empty: showGroup is left as is and only the waiting text is started.
            hideGroup.SetActive(true);
            StartCoroutine(WaitingTextCoroutine());
        }
    }

    void OnDestroy() {
        CoroutineCommon.StopAllCoroutine();
    }

    /// <summary>
    /// Cycles zero to three dots every 0.5 s. For example, with current at 3 the text gets three
    /// dots, then current becomes 4 and wraps to 0. The loop checks hideGroup after each wait, so
    /// it ends by itself once the slot is filled.
    /// </summary>
    IEnumerator WaitingTextCoroutine() {
        var current = 0;
        while (hideGroup.activeSelf) {
            switch (current) {
                case 0:
                waitingText.text = "受付中";
                break;
                case 1:
                waitingText.text = "受付中.";
                break;
                case 2:
                waitingText.text = "受付中..";
                break;
                case 3:
                waitingText.text = "受付中...";
                break;

            }
            current ++;
            if (current > 3) {
                current = 0;
            }
            yield return new WaitForSeconds(0.5f);

        }
    }

    /// <summary>
    /// The default of false clears the ready mark.
    /// </summary>
    public void SetReady(bool isReady = false) {
        
        readyMack.SetActive(isReady);

    }

    public void StopNavi() {
        navi.gameObject.SetActive(false);
    }



    /**
	 * 表示更新
	 */
	public void Show(TagPlayerModel model, int costLimit,bool isReady,Stage stage) {
        // The entrance animation replays only when coming from the empty state. Rebind resets the
        // Animator so the "Show" trigger starts cleanly, and the sound follows 0.5 s later.
        if (hideGroup.activeSelf) {
            showGroup.SetActive(true);
            showGroup.GetComponent<Animator>().Rebind();
            showGroup.GetComponent<Animator>().SetTrigger("Show");
            CoroutineCommon.CallWaitForSeconds (0.5f, () => {
                SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxComing");
            } );
        }
        hideGroup.SetActive(false);

        this.model = model;
        
        //既存のデータに上書きしていく
		UpdateDeckView ();

        readerMark.SetActive(false);

        readyMack.SetActive(isReady);

        // Other players' slots get no deck navigator; the model's id string is compared with the
        // local Photon player's id.
        if (model.playerId != PhotonNetwork.player.ID.ToString() ) {
            navi.gameObject.SetActive(false);
            return;
        }

        var nowDeck = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
        deckIdList.Clear();
        // Deck i qualifies only if Get(i, 1) is non-zero and it passes every check. Its cost must
        // not exceed costLimit, where 0 means no limit, and IsRedundancy must be false. Stage
        // back, far and middle, when non-empty and above 0, reject rare-only decks, area-only
        // decks and decks that fail IsNeedOnly.
        for(int i=0; i<MyConst.GetDefDeckAmount(); i++){
            if(DeckInfoArrayDao.GetInst().Get(i, 1)!=0){
                // 費用
                if(costLimit!=0){
                    if(costLimit < DeckInfoArrayDao.GetInst().GetCost(i)){
                        continue;
                    }
                }
                // 2枚入り対策
                if(DeckInfoArrayDao.GetInst().IsRedundancy(i)){
                    continue;
                }
                // レアキャラクター
                if(!string.IsNullOrEmpty(stage.back)){
                    if(int.Parse(stage.back) > 0 && DeckInfoArrayDao.GetInst().IsOnlyRare(i, int.Parse(stage.back))){
                        continue;
                    }
                }
                // サブ属性
                if(!string.IsNullOrEmpty(stage.far)){
                    if(int.Parse(stage.far) > 0 && DeckInfoArrayDao.GetInst().IsOnlyArea(i, int.Parse(stage.far))){
                        continue;
                    }
                }

                if(!string.IsNullOrEmpty(stage.middle)){
                    if(int.Parse(stage.middle) > 0 && !DeckInfoArrayDao.GetInst().IsNeedOnly(int.Parse(stage.middle), i)){
                        continue;
                    }
                }

                deckIdList.Add(i);
                if(i == nowDeck){
                    // Example: if decks 0, 2 and 5 qualify and the stored deck is 5, nowPage
                    // becomes 3.
                    nowPage = deckIdList.Count;
                }
            }
        }

        // When nowPage is 1, the first allowed deck is written as the current one. This also
        // covers a stored deck that failed the filters, as long as no earlier call moved nowPage.
        if (nowPage == 1 && deckIdList.Count > 0) {
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[0]);
        }
        // With exactly one allowed deck there is nothing to page through, so the navigator is
        // hidden.
        if (deckIdList.Count == 1){
            navi.gameObject.SetActive(false);
            return;

        }

        navi.gameObject.SetActive(true);
        // The callback receives a one-based page. It stores that deck id, then calls
        // SetPlayerCustomProperties first with null and then with the new deck's table, plus the
        // "selfMode" flag read from GameFlagDao.
        navi.Init (nowPage, deckIdList.Count, (int pageNo) => {
            nowPage = pageNo;
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID", deckIdList[pageNo - 1]);
            PhotonNetwork.SetPlayerCustomProperties(null);
            var hashTable = new TagPlayerModel(deckIdList[pageNo - 1]).ToHashTable();
            
            var isSelfMode = GameFlagDao.GetInst().GetFlag("TGEventSelfMode",false);

            hashTable.Add("selfMode",isSelfMode);

            PhotonNetwork.SetPlayerCustomProperties(hashTable);
            

        });

    }

    /// <summary>
    /// Slot i shows card model.cardArray[i] while i is below model.deckArray.Count; all remaining
    /// slots are hidden.
    /// </summary>
    private void UpdateDeckView() {
        playerNameText.text = model.playerName;
        levelText.text = "Lv."+model.playerLevel;
        for (int i = 0; i < iconArray.Length; i ++) {
            if (i < model.deckArray.Count) {
                iconArray [i].part.GetComponent<PartIconController> ().Show (new Card (model.cardArray [i]));
                iconArray [i].part.SetActive (true);

            } else {
                iconArray[i].part.SetActive(false );
            }
        }
	}

    public void ShowMessage(string message) {
        var anim = messageText.transform.parent.gameObject.GetComponent<Animator>();
        // Outside the "Waiting" state the message animator is rebound and "AnimationMessage" is
        // played from the start. In the "Waiting" state the "Anim" trigger starts it instead.
        // Either way the sound follows 0.5 s later.
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Waiting")) {
            messageText.text = message;
            anim.Rebind();
            anim.Play("AnimationMessage");

        }else {
            messageText.text = message;
            anim.SetTrigger("Anim");

        }

        CoroutineCommon.CallWaitForSeconds (0.5f, () => {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
        } );

    }

    public void ShowReaderMark() {
        readerMark.SetActive(true);
        // Collapses the mark vertically first so that TweenFacade.ScaleXYTo animates it back in.
        readerMark.transform.SetLocalScaleY(0);
        TweenFacade.ScaleXYTo(readerMark, 1f, 1f, 1f, null, null);
    }

    /// <summary>
    /// True only when a model has been set by Show and its playerId equals id.
    /// </summary>
    public bool IsSameID (string id) {
        if (model == null) {
            return false;
        }
        if (id == model.playerId) {
            return true;
        }
        return false;
    }
}
