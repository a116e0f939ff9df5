/*
 * Fetches one event's rankings from the server, builds five model lists from the reply, and drives
 * the ranking screen from them. There are four overall lists, one per ranking type, and one friend
 * list. Set hides the object and posts the request; on reply it either builds the lists and shows
 * the overall panel, or destroys the object. The fields type and range are shared state: the
 * button handlers change them and call UpdateListView, which re-sorts the selected list, assigns
 * display ranks and refreshes the registered record views, while GetList and GetItem read from the
 * same selection. Record views passed to SetRecord are filed under the all or friend group by the
 * range at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class TGEventRankingController : MonoBehaviour {
	/// <summary>
	/// UpdateListView indexes this from 0 to 3 by ranking type, so it needs at least four sprites.
	/// </summary>
	public Sprite[] titleSpriteArray;
	/// <summary>
	/// UpdateListView indexes this by the type value for the selected range button and by 0 for the
	/// other one.
	/// </summary>
	public Sprite[] buttonSpriteArray;
    public Image titleImage;
    public Image buttonAllImage;
    public Image buttonFriendImage;
    public Text titleText;

    /// <summary>
    /// Selected ranking type, which picks the overall list, the sort key and the title. Set resets
    /// it to RANKING_TYPE_RENSHO.
    /// </summary>
    [HideInInspector]
    public int type = TagUtil.RANKING_TYPE_RENSHO;

    /// <summary>
    /// BuildStage fills this from UserInfoDao and uses it to drop the player's own server entries,
    /// so that only the locally built myModel stands for them.
    /// </summary>
    [HideInInspector]
    public string userId;

    /// <summary>
    /// Either ALL or FRIEND; it chooses between friendModelList and an overall list in GetList,
    /// GetItem, SetRecord and UpdateListView.
    /// </summary>
    [HideInInspector]
    public int range = TagUtil.RANKING_RANGE_ALL;

    public GameObject allPanel;
    public GameObject friendPanel;

    /// <summary>
    /// One list per ranking type, parsed from the keys all1 to all4 of the response. All of them
    /// are null until BuildStage runs.
    /// </summary>
    private List<TGEventRankingModel> all1ModelList;
    private List<TGEventRankingModel> all2ModelList;
    private List<TGEventRankingModel> all3ModelList;
    private List<TGEventRankingModel> all4ModelList;
    private List<TGEventRankingModel> friendModelList;

    /// <summary>
    /// Record views collected by SetRecord. After re-sorting, UpdateListView calls UpdateView on
    /// every view in the group for the current range.
    /// </summary>
    private List<PartTGEventRankingRecordController> allList = new List<PartTGEventRankingRecordController>();
    private List<PartTGEventRankingRecordController> friendList = new List<PartTGEventRankingRecordController>();

	public int myRank;
    /// <summary>
    /// Built once per response and appended to all five lists, so the same object is shared. Its no
    /// field therefore holds the rank from whichever list was sorted last.
    /// </summary>
    public TGEventRankingModel myModel;

    public ItemControllerLimited allScroll;
    public ItemControllerLimited friendScroll;

    /// <summary>
    /// Returns the list for the current range and type. For an unknown type in the ALL range it
    /// logs an error and falls back to all1ModelList. Every list is null until a response has been
    /// parsed.
    /// </summary>
    public List<TGEventRankingModel> GetList(){
        if (range == TagUtil.RANKING_RANGE_ALL) {
            switch(type){
            case TagUtil.RANKING_TYPE_RENSHO:
                return all1ModelList;
            case TagUtil.RANKING_TYPE_RANK:
                return all2ModelList;
            case TagUtil.RANKING_TYPE_SHORI:
                return all3ModelList;
            case TagUtil.RANKING_TYPE_MONZETSU:
                return all4ModelList;
            default:
                Debug.LogError("no type:" + type);
                return all1ModelList;
            }
        }
        else
        {
            return friendModelList;
        }
    }

    /// <summary>
    /// Returns the row at index count of the current list, or null when the lists are not built yet
    /// or the index is past the end. Example: with six overall rows, GetItem(5) returns the last
    /// row and GetItem(6) returns null.
    /// </summary>
    public TGEventRankingModel GetItem(int count){
        if (range == TagUtil.RANKING_RANGE_ALL) {
            // all1ModelList works as the sign that BuildStage has run, because BuildStage creates
            // all five lists together.
            if (all1ModelList == null)
            {
                return null;
            }
            
            // The length of the overall list for the current type is checked, since the four
            // overall lists may differ in length.
            if (GetAllList().Count <= count)
            {
                return null;
            }
            switch(type){
                case TagUtil.RANKING_TYPE_RENSHO:
                    return all1ModelList[count];
                case TagUtil.RANKING_TYPE_RANK:
                    return all2ModelList[count];
                case TagUtil.RANKING_TYPE_SHORI:
                    return all3ModelList[count];
                case TagUtil.RANKING_TYPE_MONZETSU:
                    return all4ModelList[count];
            }
        }
        // Friend-range lookup, with the same null and bounds guards.
        if (friendModelList == null)
        {
            return null;
        }
        if (friendModelList.Count <= count)
        {
            return null;
        }
        return friendModelList[count];
    }

    /// <summary>
    /// Requests the rankings for eventId and resets the view to the RANKING_TYPE_RENSHO type and
    /// the ALL range. The callback re-enables the object and releases the loading lock. On failure,
    /// on an empty body or on any parse error, it re-enables clicks and destroys the object.
    /// </summary>
    public void Set(int eventId) {
		// Kept inactive until the reply arrives, so the screen is not shown with unbuilt lists.
		gameObject.SetActive (false);
        string url = "https://gameserver.example/TGEventRanking";
        type = TagUtil.RANKING_TYPE_RENSHO;
        range = TagUtil.RANKING_RANGE_ALL;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add ("os", IxdaLixUtil.GetOs());
        dic.Add ("ver", EasyBundleInfoUtil.GetVersionName());
		dic.Add ("userId", UserInfoDao.GetInst().userId);
		dic.Add ("eventId", eventId.ToString());

		SingletonMonoBehaviour<NetWorkManager>.Instance.Post(url, dic, delegate(bool success, string result){

			gameObject.SetActive (true);

			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

			if (success) {
				if (result != string.Empty) {
					// Any exception from a JSON cast, a missing key or int.Parse inside BuildStage
					// lands in the catch, so a malformed response closes the screen instead of
					// leaving it half built.
					try {
                        BuildStage(result);
                        UpdateListView();
                        // The overall panel is shown because Set has just reset range to ALL.
                        allPanel.SetActive(true);
                        friendPanel.SetActive(false);
					} catch(System.Exception e) {
						SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
						Debug.LogError (e.ToString ());
						Destroy (gameObject);
					}
				} else {
					Destroy (gameObject);
					SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
				}
			} else {
				Destroy (gameObject);
				SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
			}
		}, null, 10);
	}

    /// <summary>
    /// Files the record under the group that matches the range at the time of the call. A record
    /// added while the friend range is active goes to friendList.
    /// </summary>
    public void SetRecord(PartTGEventRankingRecordController record)
    {
        switch (range)
        {
        case TagUtil.RANKING_RANGE_ALL:
            allList.Add(record);
            break;
        default:
            friendList.Add(record);
            break;
        }
    }

	/// <summary>
	/// Comparison for List.Sort that orders by the current type's field, highest first, by
	/// returning y minus x. Example: with x.rensho 7 and y.rensho 3 it returns 3 - 7 = -4, so 7
	/// sorts first. Unknown types compare as equal.
	/// </summary>
	private int SortArray(TGEventRankingModel x, TGEventRankingModel y) {
        switch (type)
        {
        case TagUtil.RANKING_TYPE_RENSHO:
            return y.rensho - x.rensho;
        case TagUtil.RANKING_TYPE_RANK:
            return y.rank - x.rank;
        case TagUtil.RANKING_TYPE_SHORI:
            return y.shori - x.shori;
        case TagUtil.RANKING_TYPE_MONZETSU:
            return y.monzetsu - x.monzetsu;
        default:
            Debug.Log("no type:" + type);
            return 0;
        }

	}

    /// <summary>
    /// Sorts in place by the current type, then writes competition-style ranks into no: ties share
    /// a rank, and the next distinct value jumps to its position. Example: scores 9, 7, 7, 5 get
    /// ranks 1, 2, 2, 4.
    /// </summary>
    private void SortList(List<TGEventRankingModel> list)
    {

        int no = 1;
        // List.Sort is not stable, so tied entries can come out in any order.
        list.Sort(SortArray);
        for (int i = 0; i < list.Count; i++) {
            if (i == 0)
            {
                list[i].no = no;
            }
            else
            {
                // For an unknown type, a and b both stay 0, so every entry ties at rank 1.
                int a = 0;
                int b = 0;
                switch (type)
                {
                case TagUtil.RANKING_TYPE_RENSHO:
                    a = list[i - 1].rensho;
                    b = list[i].rensho;
                    break;
                case TagUtil.RANKING_TYPE_RANK:
                    a = list[i - 1].rank;
                    b = list[i].rank;
                    break;
                case TagUtil.RANKING_TYPE_SHORI:
                    a = list[i - 1].shori;
                    b = list[i].shori;
                    break;
                case TagUtil.RANKING_TYPE_MONZETSU:
                    a = list[i - 1].monzetsu;
                    b = list[i].monzetsu;
                    break;
                }


                if (a != b)
                {
                    // i + 1 is the 1-based position, so the rank skips the slots taken by the tie
                    // group before it.
                    no = i + 1;
                }
                list[i].no = no;

            }
        }

    }

    /// <summary>
    /// Parses the response into the five lists. Each of the values friend and all1 to all4 is
    /// turned into a string and deserialized again as a JSON array of row dictionaries. The
    /// player's own rows are dropped by userId and replaced by one shared myModel appended to each
    /// list, so each list has one more row than the server rows it kept.
    /// </summary>
    private void BuildStage(string result){
		IDictionary rootDic = (IDictionary)MiniJSON.Json.Deserialize(result);

		IList friendDicList = (IList)MiniJSON.Json.Deserialize(rootDic["friend"].ToString());
		IList all1DicList = (IList)MiniJSON.Json.Deserialize(rootDic["all1"].ToString());
        IList all2DicList = (IList)MiniJSON.Json.Deserialize(rootDic["all2"].ToString());
        IList all3DicList = (IList)MiniJSON.Json.Deserialize(rootDic["all3"].ToString());
        IList all4DicList = (IList)MiniJSON.Json.Deserialize(rootDic["all4"].ToString());

        all1ModelList = new List<TGEventRankingModel>();
        all2ModelList = new List<TGEventRankingModel>();
        all3ModelList = new List<TGEventRankingModel>();
        all4ModelList = new List<TGEventRankingModel>();
        friendModelList = new List<TGEventRankingModel>();

        // Read before the loops because every loop compares against it.
        userId = UserInfoDao.GetInst().userId;

        foreach (IDictionary dic in friendDicList) {
            TGEventRankingModel model = new TGEventRankingModel(dic);
			if (model.userId == userId) {
				continue;
			}
			friendModelList.Add(model);
		}

		// Built from local data rather than from the response, and added to every list below.
		myModel = new TGEventRankingModel();
		friendModelList.Add(myModel);
        // Scroll limits are set here from the friend list and the first overall list; the overall
        // limit is reset for the current type in UpdateListView.
        friendScroll.SetMax(friendModelList.Count);

        foreach (IDictionary dic in all1DicList) {
            TGEventRankingModel model = new TGEventRankingModel(dic);
			if (model.userId == userId) {
				continue;
			}
			all1ModelList.Add(model);
		}
		all1ModelList.Add(myModel);
        allScroll.SetMax(all1ModelList.Count);

        foreach (IDictionary dic in all2DicList) {
            TGEventRankingModel model = new TGEventRankingModel(dic);
			if (model.userId == userId) {
				continue;
			}
			all2ModelList.Add(model);
		}
		all2ModelList.Add(myModel);

        foreach (IDictionary dic in all3DicList)
        {
            TGEventRankingModel model = new TGEventRankingModel(dic);
			if (model.userId == userId) {
				continue;
			}
			all3ModelList.Add(model);
		}
		all3ModelList.Add(myModel);

        foreach (IDictionary dic in all4DicList)
        {

            TGEventRankingModel model = new TGEventRankingModel(dic);
			if (model.userId == userId) {
				continue;
			}
			all4ModelList.Add(model);
		}
		all4ModelList.Add(myModel);

    }

    /// <summary>
    /// Re-sorts the list for the current range and type, updates the overall scroll limit and the
    /// matching record views, then sets the title for the type and restyles the two range buttons.
    /// Sorting runs on every switch because myModel's no is shared, so each list has to be
    /// re-ranked by its own key before it is shown.
    /// </summary>
    private void UpdateListView()
    {
        if (range == TagUtil.RANKING_RANGE_ALL)
        {
            var list = GetAllList();

            SortList(list);
            if (list != null)
            {
                allScroll.SetMax(list.Count);
                foreach (var record in allList)
                {
                    record.UpdateView();
                }
			}
        }
        // friendScroll is not updated here; its limit is set once in BuildStage, and the friend
        // list keeps its length after parsing.
        if (range == TagUtil.RANKING_RANGE_FRIEND)
        {

            SortList(friendModelList);
            if (friendModelList != null)
            {
                foreach (var record in friendList)
                {
                    record.UpdateView();
                }
            }
        }


        // Title sprites 0 to 3 follow the order RENSHO, RANK, SHORI, MONZETSU.
        switch (type)
        {
        case TagUtil.RANKING_TYPE_RENSHO:
			titleText.text = "連勝数ランキング";
			titleImage.sprite = titleSpriteArray [0];
            break;
        case TagUtil.RANKING_TYPE_RANK:
			titleText.text = "ランクランキング";
			titleImage.sprite = titleSpriteArray [1];
            break;
        case TagUtil.RANKING_TYPE_SHORI:
			titleText.text = "勝利数ランキング";
			titleImage.sprite = titleSpriteArray [2];
            break;
        case TagUtil.RANKING_TYPE_MONZETSU:
			titleText.text = "悶絶数ランキング";
			titleImage.sprite = titleSpriteArray [3];
            break;
        default:
            Debug.Log("no type:" + type);
            break;
        }

        // The selected button gets the sprite at index type, white text and a black shadow. The
        // other button gets sprite 0, grey text (111 of 255 per channel) and a white shadow.
        switch (range)
        {
        case TagUtil.RANKING_RANGE_ALL:

			buttonAllImage.sprite = buttonSpriteArray [type];
			buttonFriendImage.sprite = buttonSpriteArray [0];
			buttonAllImage.GetComponentInChildren<Text> ().color = Color.white;
			buttonAllImage.GetComponentInChildren<Shadow> ().effectColor = Color.black;
			buttonFriendImage.GetComponentInChildren<Text> ().color = new Color(111f/255f,111f/255f,111f/255f,255f/255f);
			buttonFriendImage.GetComponentInChildren<Shadow> ().effectColor = Color.white;;

            break;
        case TagUtil.RANKING_RANGE_FRIEND:

			buttonAllImage.sprite = buttonSpriteArray [0];
			buttonFriendImage.sprite = buttonSpriteArray [type];
			buttonFriendImage.GetComponentInChildren<Text> ().color = Color.white;
			buttonFriendImage.GetComponentInChildren<Shadow> ().effectColor = Color.black;
			buttonAllImage.GetComponentInChildren<Text> ().color = new Color(111f/255f,111f/255f,111f/255f,255f/255f);
			buttonAllImage.GetComponentInChildren<Shadow> ().effectColor = Color.white;;

            break;
        default:
            Debug.Log("no type:" + type);
            break;
        }
    }

    /// <summary>
    /// Same type-to-list mapping as the ALL branch of GetList but without the range check. Unknown
    /// types log a message and fall back to all1ModelList.
    /// </summary>
    private List<TGEventRankingModel> GetAllList()
    {
        switch (type)
        {
        case TagUtil.RANKING_TYPE_RENSHO:
            return all1ModelList;
        case TagUtil.RANKING_TYPE_RANK:
            return all2ModelList;
        case TagUtil.RANKING_TYPE_SHORI:
            return all3ModelList;
        case TagUtil.RANKING_TYPE_MONZETSU:
            return all4ModelList;
        default:
            Debug.Log("no type:" + type);
            return all1ModelList;
        }
    }

    /// <summary>
    /// The type buttons change only type and then redraw. Range is kept, so in the friend range the
    /// friend list is re-ranked by the new key.
    /// </summary>
    public void ButtonRensho()
    {
        type = TagUtil.RANKING_TYPE_RENSHO;
        UpdateListView();
    }

    public void ButtonRank()
    {
        type = TagUtil.RANKING_TYPE_RANK;
        UpdateListView();
    }

    public void ButtonShori()
    {
        type = TagUtil.RANKING_TYPE_SHORI;
        UpdateListView();
    }

    public void ButtonMonzetsu()
    {
        type = TagUtil.RANKING_TYPE_MONZETSU;
        UpdateListView();
    }

    /// <summary>
    /// Shows the friend panel and redraws. Type is kept, so the friend list is ranked by the last
    /// type chosen.
    /// </summary>
    public void ButtonFriend()
    {
        range = TagUtil.RANKING_RANGE_FRIEND;
        allPanel.SetActive(false);
        friendPanel.SetActive(true);
        UpdateListView();
    }

    public void ButtonAll()
    {
        range = TagUtil.RANKING_RANGE_ALL;
        allPanel.SetActive(true);
        friendPanel.SetActive(false);
        UpdateListView();
    }

	public void ButtonShare(){
		EasyShare.Tweet("#英語物語", true, "TGEventRank", string.Empty);
	}

    /// <summary>
    /// Re-enables clicks before destroying the screen, the same exit steps as Set's error branches.
    /// </summary>
    public void ButtonBack(){
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		Destroy(gameObject);
	}

}
