/*
 * Drives the card library screen. Awake builds the ring of areas and each area's provinces. Show
 * or an arrow button picks the card list for an area or a province, and UpdateView spreads that
 * list over the fixed item slots. UpdateView also refreshes the complete mark, the owned/total
 * count and the sprite rings for neighbouring areas and provinces. Every Show path sets cardList,
 * nowArea and nowProvince before UpdateView runs, while the page navi and province arrows change
 * only nowPage or nowProvince and call back in. A tap on an owned item reaches ShowDetail through
 * PartLibraryItemController, which indexes the getCardList built by the last UpdateView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// スクリーン：カード図鑑
public class ScreenLibraryController : MonoBehaviour
{
	public Sprite[] areaSelectedSpriteWhite;
	public Sprite[] provincePage;

	public SpriteRenderer provinceSprite;
	public SpriteRenderer areaSelectedSpriteRenderer;
	public SpriteRenderer previousAreaSpriteRenderer;
	public SpriteRenderer nextAreaSpriteRenderer;
	public SpriteRenderer nextnextArea;
	public SpriteRenderer prevprevArea;
	public SpriteRenderer areaSelectedSpriteRendererCopy;
	public SpriteRenderer previousAreaSpriteRendererCopy;
	public SpriteRenderer nextAreaSpriteRendererCopy;
	public SpriteRenderer nextnextAreaCopy;
	public SpriteRenderer prevprevAreaCopy;

	public SpriteRenderer provinceSpriteRenderer;
	public SpriteRenderer previousProvinceSpriteRenderer;
	public SpriteRenderer nextProvinceSpriteRenderer;
	public SpriteRenderer nextnextProvince;
	public SpriteRenderer prevprevProvince;

	public SpriteRenderer provinceSpriteRendererCopy;
	public SpriteRenderer previousProvinceSpriteRendererCopy;
	public SpriteRenderer nextProvinceSpriteRendererCopy;
	public SpriteRenderer nextnextProvinceCopy;
	public SpriteRenderer prevprevProvinceCopy;

	public TextMesh amountText;

	/// <summary>
	/// One slot per visible card; its length is the page size used by InitNaviGroup and UpdateView.
	/// </summary>
	public IxdaLixPart[] partLibraryItemArray;
	public GameObject borderGroup;
	/// <summary>
	/// Row frames for the province layout; ShowProvince enables one per four cards and labels it
	/// through the entry of stageNameArray with the same index.
	/// </summary>
	public GameObject[] partLibraryBorder;
	public List<TextMesh> stageNameArray = new List<TextMesh>();
	public GameObject borderGroup2;
	public GameObject naviForProvince;

	// Navi
	public GameObject naviGroup;
	public SimplePageNavi navi;

	/// <summary>
	/// Holds every card of the current area or province, while getCardList holds only the owned
	/// cards of the current page in slot order and is rebuilt by each UpdateView.
	/// </summary>
	private List<Card> cardList;
	private List<Card> getCardList;
	private EnumArea nowArea;
	private EnumProvince nowProvince;
	/// <summary>
	/// Maps each area that has a library to its provinces with local gacha, in DAO order; the
	/// province arrows cycle through these lists.
	/// </summary>
	public Dictionary<EnumArea, List<EnumProvince>> dic = new Dictionary<EnumArea, List<EnumProvince>>();
	/// <summary>
	/// Ring order for the area arrows: the five special areas first, then the library areas in DAO
	/// order.
	/// </summary>
	public List<EnumArea> areaList = new List<EnumArea>();

	public Action onClose;

	public GameObject compleateObj;
	private EnumProvince provinceEnum;
	/// <summary>
	/// Set by Show and carried over by the area arrows, so CloseButton still knows whether to save
	/// the position.
	/// </summary>
	private bool isFromTeam;
	public Animator screenLibrary_animator;

	void Awake()
	{
		areaList.Add(EnumArea.Other);
		areaList.Add(EnumArea.Extra);
		areaList.Add(EnumArea.Event);
		areaList.Add(EnumArea.Fukubiki);
		areaList.Add(EnumArea.Color);
		// Every area returned here gets a dic entry, even when its province list is empty.
		List<Area> areaList2 = AreaDao.GetInst().GetHasLibrary();
		foreach (Area area in areaList2) {
			List<Province> provinceList = ProvinceDao.GetInst().GetHasLocalGachaByArea((EnumArea)area.id);
			List<EnumProvince> enumProvinceList = new List<EnumProvince>();
			foreach (Province province in provinceList) {
				enumProvinceList.Add((EnumProvince)province.id);
			}
			dic.Add((EnumArea)area.id, enumProvinceList);
			areaList.Add((EnumArea)area.id);
		}		
	}

	// 外部から呼ばれるメソッド
	public void Show(EnumProvince provinceEnum, int pageNo = 1, bool isFromTeam = false)
	{
		this.isFromTeam = isFromTeam;
		nowPage = pageNo;
		this.provinceEnum = provinceEnum;
		if (provinceEnum == EnumProvince.Extra) {
			ShowExtra();
		} else if (provinceEnum == EnumProvince.Other) {
			ShowOther();
		} else if (provinceEnum == EnumProvince.Event) {
			ShowEvent();
		} else if (provinceEnum == EnumProvince.Fukubiki) {
			ShowFukubiki();
		} else if (provinceEnum == EnumProvince.Color) {
			ShowColor();
		} else {
			// Provinces missing from the DAO or without local gacha fall back to the Other list.
			Province province = ProvinceDao.GetInst().Get(provinceEnum);
			if (province == null || province.hasLocalGacha == 0) {
				ShowOther();
			} else {
				ShowProvince(province);
			}
		}
	}

	// エキストラカードを表示
	private void ShowExtra()
	{
		// The special lists share one layout: a flat grid in borderGroup2, the complete mark at x
		// 115 and paging through InitNaviGroup. The province layout uses x 255 and the row borders
		// instead.
		compleateObj.transform.SetLocalPositionX(115f);
		nowArea = EnumArea.Extra;
		naviForProvince.SetActive(false);
		// Extra is the cards with stage id -2, and the Other, Fukubiki and Color lists are read
		// the same way with stage ids -1, -4 and -9.
		cardList = CardDao.GetInst().GetByStageId(-2);
		borderGroup.SetActive(false);
		borderGroup2.SetActive(true);
		InitNaviGroup();
		UpdateView();
	}

	// その他のカードを表示
	private void ShowOther()
	{
		compleateObj.transform.SetLocalPositionX(115f);
		nowArea = EnumArea.Other;
		nowProvince = EnumProvince.Dami;
		naviForProvince.SetActive(false);
		cardList = CardDao.GetInst().GetByStageId(-1);
		borderGroup.SetActive(false);
		borderGroup2.SetActive(true);
		InitNaviGroup();
		UpdateView();
	}

	private void ShowEvent()
	{
		compleateObj.transform.SetLocalPositionX(115f);
		nowArea = EnumArea.Event;
		nowProvince = EnumProvince.Dami;
		naviForProvince.SetActive(false);
		// Event is the only special list built from two queries: cards of area id 12, followed by
		// cards of stage id -8.
		cardList = CardDao.GetInst().GetByAreaId(12);
		cardList.AddRange(CardDao.GetInst().GetByStageId(-8));
		borderGroup.SetActive(false);
		borderGroup2.SetActive(true);
		InitNaviGroup();
		UpdateView();
	}

	private void ShowFukubiki()
	{
		compleateObj.transform.SetLocalPositionX(115f);
		nowArea = EnumArea.Fukubiki;
		nowProvince = EnumProvince.Dami;
		naviForProvince.SetActive(false);
		cardList = CardDao.GetInst().GetByStageId(-4);
		borderGroup.SetActive(false);
		borderGroup2.SetActive(true);
		InitNaviGroup();
		UpdateView();
	}

	private void ShowColor()
	{
		compleateObj.transform.SetLocalPositionX(115f);
		nowArea = EnumArea.Color;
		nowProvince = EnumProvince.Dami;
		naviForProvince.SetActive(false);
		cardList = CardDao.GetInst().GetByStageId(-9);
		borderGroup.SetActive(false);
		borderGroup2.SetActive(true);
		InitNaviGroup();
		UpdateView();
	}

	// 指定した県のカードリストを表示
	private void ShowProvince(Province province)
	{
		compleateObj.transform.SetLocalPositionX(255f);
		provinceEnum = (EnumProvince)province.id;
		nowArea = (EnumArea)province.area;
		nowProvince = (EnumProvince)province.id;
		// The page navi is hidden in this layout and the province arrows take its place.
		naviGroup.SetActive(false);
        naviForProvince.SetActive(true);
		cardList = CardDao.GetInst().GetByProvinceId(province.id);
		borderGroup.SetActive(true);
		borderGroup2.SetActive(false);

		for (int i =0; i < partLibraryBorder.Length; i++) {
			// One border row per four cards, named after the stage of the row's first card. For
			// example, 10 cards give (10-1)/4+1 = 3 rows labelled from cards 0, 4 and 8, and the
			// remaining borders are hidden.
			if (i < (cardList.Count - 1) / 4 + 1) {
				partLibraryBorder[i].SetActive(true);
				stageNameArray[i].text = StageDao.GetInst().Get(cardList[i * 4].stageId).nameJp;
			} else {
				partLibraryBorder[i].SetActive(false);
			}
		}
		UpdateView();
	}
    
	// ナビの初期化
	private void InitNaviGroup()
	{
		// Resetting nowProvince to Dami makes UpdateView skip the province sprite ring for every
		// special list.
		nowProvince = EnumProvince.Dami;
        // Paging appears only when the list overflows one page; for example, 25 cards in 12 slots
        // give (25-1)/12+1 = 3 pages. The callback stores the chosen page and redraws.
        if (cardList.Count > partLibraryItemArray.Length) {
		    naviGroup.SetActive(true);
		    navi.Init(
			        nowPage,
			        (cardList.Count - 1) / partLibraryItemArray.Length + 1,
			        delegate (int pageNo) {
				        nowPage = pageNo;
				        UpdateView();
			        }
		        );
        }
        else {
            naviGroup.SetActive(false);
        }
	}

	// カード詳細を表示
	public void ShowDetail(int index)
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
		// The screen stack is saved before the popup opens and popped in its onClose, which also
		// calls Hide on AdmobFacade.
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail");
		// index counts only owned cards, matching getCardList, so the popup starts at the tapped
		// card and browses only the owned cards of this page.
		popUp.GetComponent<PopUpCharactorDetailController>().SetCardList(index, getCardList);
		popUp.GetComponent<PopUpCharactorDetailController>().onClose = delegate(int a) {
			SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
			SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
		};
	}

	// 表示を更新
	private void UpdateView()
	{
		bool isComplete = true;
		getCardList = new List<Card>();
		int cnt = 0;
		for (int i = 0; i < partLibraryItemArray.Length; i++) {
			// Slot i shows card i + (nowPage-1) * slots; with 12 slots, page 2 starts at card 12.
			// Slots past the end of the list are hidden.
			int cardListIndex = i + (nowPage - 1) * partLibraryItemArray.Length;

			if (cardListIndex < cardList.Count) {
				partLibraryItemArray[i].part.SetActive(true);
				// cnt gives each item its position among the owned cards of this page, which is
				// the index ShowDetail later uses in getCardList.
				bool isGet = partLibraryItemArray[i].part.GetComponent<PartLibraryItemController>().DisplayCard(cnt, cardList[cardListIndex]);
				if (!isGet) {
					isComplete = false;
				} else {
					getCardList.Add(cardList[cardListIndex]);
					cnt++;
				}
			} else {
				partLibraryItemArray[i].part.SetActive(false);
			}
		}
		// The complete mark depends only on the cards of the current page, and a page with no
		// cards counts as complete.
		if (isComplete) {
			compleateObj.SetActive(true);
		} else {
			compleateObj.SetActive(false);
		}
		if (nowProvince != EnumProvince.Dami) {
			Province province = ProvinceDao.GetInst().Get(nowProvince);
			int index = province.provinceTurn - 1;
			int provinceAmount = ProvinceDao.GetInst().GetProvinceAmountHasLibrary(province.area);
			provinceSprite.sprite = provincePage[index];
			this.provinceSpriteRenderer.sprite = provincePage[index];
			if (province.turn != 1) {
				this.previousProvinceSpriteRenderer.sprite = provincePage[index - 1];
			} else {
				// On the first turn the ring wraps forward: with provinceAmount 4 and index 8,
				// previous is sprite 11 and prevprev is sprite 10.
				this.previousProvinceSpriteRenderer.sprite = provincePage[index + provinceAmount - 1];
			}
			if (province.turn == 1) {
				this.prevprevProvince.sprite = provincePage[index + Mathf.Max(provinceAmount - 2, 0)];
			} else if (province.turn == 2) {
				this.prevprevProvince.sprite = provincePage[index + provinceAmount - 2];
			} else {
				this.prevprevProvince.sprite = provincePage[index - 2];
			}
			if (province.turn < provinceAmount) {
				this.nextProvinceSpriteRenderer.sprite = provincePage[index + 1];
			} else {
				// On the last turn it wraps back: with turn 4 and index 11, next is sprite 8 and
				// nextnext is sprite 9.
				this.nextProvinceSpriteRenderer.sprite = provincePage[index - province.turn + 1];
			}
			if (province.turn == provinceAmount) {
				this.nextnextProvince.sprite = provincePage[index - province.turn + 2];
			} else if (province.turn == provinceAmount - 1) {
				this.nextnextProvince.sprite = provincePage[index - province.turn + 1];
			} else {
				this.nextnextProvince.sprite = provincePage[index + 2];
			}
		} else {
			this.provinceSprite.sprite = null;
		}

		// The area ring wraps after the last entry of areaList, so every area is reached by
		// single steps.
		areaIndex = areaList.IndexOf(nowArea);
		// For example, with 7 entries and areaIndex 6, next is entry 0, nextnext is entry 1,
		// previous is entry 5 and previousprivious is entry 4.
		if (areaIndex == areaList.Count - 1) {
			next = areaList[0];
		} else {
			next = areaList[areaIndex + 1];
		}
		if (areaIndex == areaList.Count - 2) {
			nextnext = areaList[0];
		} else if (areaIndex == areaList.Count - 1) {
			nextnext = areaList[1];
		} else {
			nextnext = areaList[areaIndex + 2];
		}
		if (areaIndex == 0) {
			previous = areaList[areaList.Count - 1];
		} else {
			previous = areaList[areaIndex - 1];
		}
		if (areaIndex == 1) {
			previousprivious = areaList[areaList.Count - 1];
		} else if (areaIndex == 0) {
			previousprivious = areaList[areaList.Count - 2];
		} else {
			previousprivious = areaList[areaIndex - 2];
		}

		areaSelectedSpriteRenderer.sprite = GetAreaWhiteSprite(nowArea);
		previousAreaSpriteRenderer.sprite = GetAreaWhiteSprite(previous);
		nextAreaSpriteRenderer.sprite = GetAreaWhiteSprite(next);
		nextnextArea.sprite = GetAreaWhiteSprite(nextnext);
		prevprevArea.sprite = GetAreaWhiteSprite(previousprivious);

		// Shows owned over total for the whole area, not only the current page.
		amountText.text = GetTotalHasCardInArea(nowArea) + "/" + GetTotalCardInArea(nowArea);
	}

	// 該当エリアのカード総数を取得
	private int GetTotalCardInArea(EnumArea area)
	{
		// Regional areas count by nowArea as an area id, and Extra and Other by nowArea as a stage
		// id. Any area not listed logs an error and counts as 0.
		switch (area) {
		case EnumArea.Kanto:
		case EnumArea.Kinki:
		case EnumArea.Chubu:
		case EnumArea.Tohoku:
		case EnumArea.Chugoku:
		case EnumArea.Shikoku:
		case EnumArea.Kyushu:
		case EnumArea.Okinawa:
		case EnumArea.Hokkaido:
		case EnumArea.Fonetic:
			return CardDao.GetInst().CountByAreaId((int)nowArea);
		case EnumArea.Extra:
		case EnumArea.Other:
			return CardDao.GetInst().CountByStageId((int)nowArea);
		case EnumArea.Event:
			return CardDao.GetInst().CountByAreaId2((int)nowArea) + CardDao.GetInst().CountByStageId(-8);
		case EnumArea.Fukubiki:
			return CardDao.GetInst().CountByStageId(-4);
		case EnumArea.Color:
			return CardDao.GetInst().CountByStageId(-9);
		default:
			Debug.LogError("area" + area);
			break;
		}
		return 0;
	}

	// 該当エリアのカード所持数を取得
	private int GetTotalHasCardInArea(EnumArea area)
	{
		// Matches GetTotalCardInArea case for case, but counts the records in GetCardRecordDao,
		// the same records that decide whether an item shows as owned.
		switch (area) {
		case EnumArea.Kanto:
		case EnumArea.Kinki:
		case EnumArea.Chubu:
		case EnumArea.Tohoku:
		case EnumArea.Chugoku:
		case EnumArea.Shikoku:
		case EnumArea.Kyushu:
		case EnumArea.Okinawa:
		case EnumArea.Hokkaido:
		case EnumArea.Fonetic:
			return GetCardRecordDao.GetInst().TotalCardByAreaId((int)nowArea);
		case EnumArea.Extra:
		case EnumArea.Other:
			return GetCardRecordDao.GetInst().TotalCardByStageId((int)nowArea);
		case EnumArea.Fukubiki:
			return GetCardRecordDao.GetInst().TotalCardByStageId(-4);
		case EnumArea.Event:
			return GetCardRecordDao.GetInst().TotalCardByAreaId2((int)nowArea) + GetCardRecordDao.GetInst().TotalCardByStageId(-8);
		case EnumArea.Color:
			return GetCardRecordDao.GetInst().TotalCardByStageId(-9);
		default:
			Debug.LogError("area" + area);
			break;
		}
		return 0;
	}

	// エリアの白いスプライトを取得
	private Sprite GetAreaWhiteSprite(EnumArea area)
	{
		// The five special areas use fixed slots 0, 1, 13, 14 and 15, and any other area uses slot
		// (int)area + 1.
		if (area == EnumArea.Other) {
			return areaSelectedSpriteWhite[1];
		} else if (area == EnumArea.Extra) {
			return areaSelectedSpriteWhite[0];
		} else if (area == EnumArea.Event) {
			return areaSelectedSpriteWhite[13];
		} else if (area == EnumArea.Fukubiki) {
			return areaSelectedSpriteWhite[14];
		} else if (area == EnumArea.Color) {
			return areaSelectedSpriteWhite[15];
		} else {
			return areaSelectedSpriteWhite[(int)area + 1];
		}
	}

	// 閉じるボタンが押された際の処理
	public void CloseButton()
	{
		// Releases every sprite loaded through SpriteFactoryFacade before leaving.
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		if (isFromTeam) {
			// The current province and page are saved under these keys only when the screen was
			// opened from the team view.
			IxdaLixPlayerPrefs.SetInt("PRE_KEY_LIBRARY_PROVINCE", (int)provinceEnum);
			IxdaLixPlayerPrefs.SetInt("PRE_KEY_LIBRARY_NOWPAGE", nowPage);
		}
		// Without a callback the game returns to ScreenQuest with PopUpTeam opened unanimated;
		// otherwise this screen dismisses itself first and then calls onClose.
		if (onClose == null) {
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
			SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTeam");
		} else {
			SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject);
			onClose();
		}
	}

	/// <summary>
	/// 1-based page within cardList; the area arrows reset it to 1, but the province arrows leave
	/// it unchanged.
	/// </summary>
	public int nowPage = 1;

	// 県ナビが右矢印が押された際の処理
	public void ButtonNextProvice()
	{
		// The visible ring is copied into the Copy renderers before ShowProvince overwrites it,
		// and the animation restarts at time 0.
		provinceSpriteRendererCopy.sprite = this.provinceSpriteRenderer.sprite;
		previousProvinceSpriteRendererCopy.sprite = this.previousProvinceSpriteRenderer.sprite;
		nextProvinceSpriteRendererCopy.sprite  = this.nextProvinceSpriteRenderer.sprite;
		nextnextProvinceCopy.sprite    = this.nextnextProvince.sprite;

		screenLibrary_animator.Play("NaviForProvince_Next", -1, 0.0f);
		// dic has entries only for library areas, so this arrow needs a regional province on
		// screen; the index wraps from the last province to the first.
		int index = dic[nowArea].IndexOf(nowProvince);
		index++;
		if (index == dic[nowArea].Count) {
			index = 0;
		}
		nowProvince = dic[nowArea][index];
		ShowProvince(ProvinceDao.GetInst().Get(nowProvince));
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}


	// 県ナビが左矢印が押された際の処理
	public void ButtonBackProvice()
	{
		provinceSpriteRendererCopy.sprite = this.provinceSpriteRenderer.sprite;
		nextProvinceSpriteRendererCopy.sprite       = this.nextProvinceSpriteRenderer.sprite;
		previousProvinceSpriteRendererCopy.sprite   = this.previousProvinceSpriteRenderer.sprite;
		prevprevProvinceCopy.sprite      = this.prevprevProvince.sprite;

		screenLibrary_animator.Play("NaviForProvince_Back", -1, 0.0f);
		// Steps back, wrapping from the first province to the last.
		int index = dic[nowArea].IndexOf(nowProvince);
		index--;
		if (index == -1) {
			index = dic[nowArea].Count - 1;
		}
		nowProvince = dic[nowArea][index];
		ShowProvince(ProvinceDao.GetInst().Get(nowProvince));
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}


	// エリアナビが右矢印が押された際の処理
	public void ButtonNextArea() {
		areaSelectedSpriteRendererCopy.sprite = this.areaSelectedSpriteRenderer.sprite;
		previousAreaSpriteRendererCopy.sprite = this.previousAreaSpriteRenderer.sprite;
		nextAreaSpriteRendererCopy.sprite     = this.nextAreaSpriteRenderer.sprite;
		nextnextAreaCopy.sprite = this.nextnextArea.sprite;

		screenLibrary_animator.Play("NaviForArea_Next", -1, 0.0f);

		// A special area maps to its matching province value, and a regional area opens its first
		// province in dic, whose list must not be empty. The page resets to 1 and isFromTeam is
		// carried over.
		var index = areaList.IndexOf(nowArea);
		EnumArea nextArea;
		if (index == areaList.Count - 1) {
			nextArea = areaList[0];
		} else {
			nextArea = areaList[index+1];
		}
		EnumProvince province;
		if (nextArea == EnumArea.Extra) {
			province = EnumProvince.Extra;
		} else if (nextArea == EnumArea.Other) {
			province = EnumProvince.Other;
		} else if (nextArea == EnumArea.Event) {
			province = EnumProvince.Event;
		} else if (nextArea == EnumArea.Fukubiki) {
			province = EnumProvince.Fukubiki;
		} else if (nextArea == EnumArea.Color) {
			province = EnumProvince.Color;
		} else {
			province = dic[nextArea][0];
		}
		nowPage = 1;
		Show(province, nowPage, isFromTeam);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}

	// エリアナビが左矢印が押された際の処理
	public void ButtonBackArea() {
		areaSelectedSpriteRendererCopy.sprite = this.areaSelectedSpriteRenderer.sprite;
		nextAreaSpriteRendererCopy.sprite     = this.nextAreaSpriteRenderer.sprite;
		previousAreaSpriteRendererCopy.sprite = this.previousAreaSpriteRenderer.sprite;
		prevprevAreaCopy.sprite     = this.prevprevArea.sprite;

		screenLibrary_animator.Play("NaviForArea_Back", -1, 0.0f);

		// Uses the same mapping as ButtonNextArea, stepping backwards and wrapping from the first
		// entry to the last.
		var index = areaList.IndexOf(nowArea);
		EnumArea previousArea;
		if (index == 0) {
			previousArea = areaList[areaList.Count - 1];
		} else {
			previousArea = areaList[index-1];
		}
		EnumProvince province;
		if (previousArea == EnumArea.Extra) {
			province = EnumProvince.Extra;
		} else if (previousArea == EnumArea.Other) {
			province = EnumProvince.Other;
		} else if (previousArea == EnumArea.Event) {
			province = EnumProvince.Event;
		} else if (previousArea == EnumArea.Fukubiki) {
			province = EnumProvince.Fukubiki;
		} else if (previousArea == EnumArea.Color) {
			province = EnumProvince.Color;
		} else {
			province = dic[previousArea][0];
		}
		nowPage = 1;
		Show(province, nowPage, isFromTeam);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}


	/// <summary>
	/// Neighbouring areas, recomputed by every UpdateView for the area ring sprites.
	/// </summary>
	public int areaIndex;
	public EnumArea next;
	public EnumArea previous;
	public EnumArea nextnext;
	public EnumArea previousprivious;
	public void ButtonTwitter () {
		// Shares the owned/total text currently in amountText together with fixed text.
		EasyShare.Tweet("ゆるキャラGet数 " + amountText.text + " #英語物語 ", true, "ScreenLibrary", string.Empty);
	}
}
