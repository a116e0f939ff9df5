/*
 * Drives the study preparation screen, where four selector buttons open pickers for category,
 * level, type and mark, and three sort buttons choose the sort key and direction. Each picker
 * callback stores its choice, clears the selecting flag and calls UpdatePage, which refreshes the
 * header labels and then shows the record list group for the current category. HideAll runs before
 * a picker opens and sets selecting, so UpdatePage stops after the labels and does not reopen a
 * list under the picker.
 */
using UnityEngine;

public class ScreenStudyPreparationController : MonoBehaviour {
	public SimplePageNavi navi;

	public TextMesh sort1Text;
	public TextMesh sort2Text;
	public TextMesh sort3Text;

	public TextMesh select1Text;
	public TextMesh select2Text;
	public TextMesh select3Text;
	public TextMesh select4Text;

	public GameObject abcSortGroup;

	/// <summary>
	/// These are the current filter settings, passed to whichever list group UpdatePage shows.
	/// </summary>
	EnumCategory categorySetting;
	int levelSetting;
	int typeSetting;
	EnumMark markSetting;
	/// <summary>
	/// Each sort key keeps its own direction, so switching to another key and back restores the
	/// earlier direction.
	/// </summary>
	EnumSort timeSort;
	EnumSort showCountSort;
	EnumSort abcSort;
	EnumSortType sortType;

	public PreparationCategoryGroupController categoryGroup;
	public PreparationLevelGroupController levelGroup;
	public PreparationTypeGroupController typeGroup;
	public PreparationMarkGroupController markGroup;
	public PreparationWordGroupController wordRecordGroup;
	public PreparationWordGroupController toeicRecordGroup;
	public PreparationGrammerGroupController grammerRecordGroup;
	public PreparationPronunciationGroupController pronunciationRecordGroup;

	public GameObject sortGroup;

	public SpriteRenderer select1Back;
	public SpriteRenderer select2Back;
	public SpriteRenderer select3Back;
	public SpriteRenderer select4Back;

	/// <summary>
	/// Start ends by opening the category picker, and because Select1Back sets selecting, the
	/// UpdatePage call that follows only fills the labels.
	/// </summary>
	void Start() {
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseView("rk_pronunciation", "ScreenStudyPreparation");

		levelSetting = 0;
		typeSetting = 0;
		markSetting = EnumMark.All;
		sortType = EnumSortType.TimeSort;
		timeSort = EnumSort.Desc;
		showCountSort = EnumSort.Desc;
		abcSort = EnumSort.Desc;

		categorySetting = EnumCategory.Word;
		Select1Back();
		UpdatePage();
	}

	public void CloseButton() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudy");
	}

	void UpdatePage() {
		switch(sortType) {
		case EnumSortType.TimeSort:
			sort1Text.text = MyConst.GetSortNameByType(sortType,timeSort);
			sort2Text.text = "-";
			sort3Text.text = "-";
			break;
		case EnumSortType.ShowCountSort:
			sort1Text.text = "-";
			sort2Text.text = MyConst.GetSortNameByType(sortType,showCountSort);
			sort3Text.text = "-";
			break;
		case EnumSortType.ABCSort:
			sort1Text.text = "-";
			sort2Text.text = "-";
			sort3Text.text = MyConst.GetSortNameByType(sortType,abcSort);
			break;
		}
		string cateName = StudyFactory.GetCategoryName(categorySetting);
		// One category name gets a smaller font size tag, and every other name is shown as is.
		if(cateName=="ネイティブ発音") {
			select1Text.text = string.Format("<size=28>{0}</size>",cateName);
		}else {
			select1Text.text = cateName;
		}

		select2Text.text = StudyFactory.CreateFactory(categorySetting).GetLevelName(levelSetting);
		select3Text.text = StudyFactory.GetTypeName(categorySetting,typeSetting);
		select4Text.text = MyConst.GetMarkName(markSetting);

		if(selecting) {
			return;
		}

		sortGroup.SetActive(true);

		switch(categorySetting) {
		case EnumCategory.Word:
			wordRecordGroup.Show(categorySetting,levelSetting,typeSetting,markSetting,sortType,GetSort(sortType));
			abcSortGroup.SetActive(true);
			ChangeToABC();
			break;
		case EnumCategory.ToeicWord:
			toeicRecordGroup.Show(categorySetting,levelSetting,typeSetting,markSetting,sortType,GetSort(sortType));
			abcSortGroup.SetActive(true);
			ChangeToABC();
			break;
		case EnumCategory.Grammer:
			abcSortGroup.SetActive(true);
			ChangeToID();
			grammerRecordGroup.Show(levelSetting,typeSetting,markSetting,sortType,GetSort(sortType));
			break;
		case EnumCategory.Pronunciation:
			abcSortGroup.SetActive(false);
			// Pronunciation has no third sort button, so a stored ABCSort is switched to time
			// sort. Sort1Back sees a different key, sets TimeSort without toggling and runs
			// UpdatePage again, after which this branch shows the group once more with TimeSort.
			if(sortType==EnumSortType.ABCSort) {
				Sort1Back();
			}
			pronunciationRecordGroup.Show(levelSetting,typeSetting,markSetting,sortType,GetSort(sortType));
			break;
		}
		select1Back.color = Color.white;
		select2Back.color = Color.white;
		select3Back.color = Color.white;
		select4Back.color = Color.white;
	}
	/// <summary>
	/// Relabels the third sort button by finding its child named Sort3Label; only the button text
	/// depends on the category, and the sort itself is unchanged.
	/// </summary>
	void ChangeToABC() {
		abcSortGroup.transform.FindChild("Sort3Label").GetComponent<TextMesh>().text = "ABC";
	}
	void ChangeToID() {
		abcSortGroup.transform.FindChild("Sort3Label").GetComponent<TextMesh>().text = "項目(id)順";
	}

	/// <summary>
	/// Tapping the active key flips its direction between Asc and Desc, while tapping another key
	/// only switches to it and keeps that key's stored direction.
	/// </summary>
	public void Sort1Back() {
		if(sortType==EnumSortType.TimeSort) {
			switch(timeSort) {
			case EnumSort.Asc:
				timeSort = EnumSort.Desc;
				break;
			case EnumSort.Desc:
				timeSort = EnumSort.Asc;
				break;
			}
		}else {
			sortType = EnumSortType.TimeSort;
		}
		UpdatePage();
	}
	public void Sort2Back() {
		if(sortType==EnumSortType.ShowCountSort) {
			switch(showCountSort) {
			case EnumSort.Asc:
				showCountSort = EnumSort.Desc;
				break;
			case EnumSort.Desc:
				showCountSort = EnumSort.Asc;
				break;
			}
		}else {
			sortType = EnumSortType.ShowCountSort;
		}
		UpdatePage();
	}
	public void Sort3Back() {
		if(sortType==EnumSortType.ABCSort) {
			switch(abcSort) {
			case EnumSort.Asc:
				abcSort = EnumSort.Desc;
				break;
			case EnumSort.Desc:
				abcSort = EnumSort.Asc;
				break;
			}
		}else {
			sortType = EnumSortType.ABCSort;
		}
		UpdatePage();
	}

	EnumSort GetSort(EnumSortType sortType) {
		switch(sortType) {
		case EnumSortType.TimeSort:
			return timeSort;
		case EnumSortType.ShowCountSort:
			return showCountSort;
		case EnumSortType.ABCSort:
			return abcSort;
		}
		// This is reached only for a sort type outside the three cases.
		return EnumSort.Asc;
	}

	public void Select1Back() {
		HideAll();
		select1Back.color = new Color(1,0.7f,0.5f);

		// Pronunciation and ToeicWord need a purchase flag keyed by the category number. Without
		// it, the detail popup opens, the picker is set active again and the settings stay as they
		// were.
		categoryGroup.Show(levelSetting,typeSetting,markSetting,(category)=> {
			if(category == EnumCategory.Pronunciation) {
				bool purChase = GameFlagDao.GetInst().GetFlag("CategoryPurChase"+(int)category,false);
				if(!purChase) {
					StudyFactory.CreateFactory(category).ShowCategoryDetail().GetComponent<PopUpCategoryDetailPronunciationController>().SetFromInfo("ScreenStudyPreparation");
					categoryGroup.gameObject.SetActive(true);
					return;
				}
			}
			if(category == EnumCategory.ToeicWord) {
				bool purChase = GameFlagDao.GetInst().GetFlag("CategoryPurChase"+(int)category,false);
				if(!purChase) {
					StudyFactory.CreateFactory(category).ShowCategoryDetail().GetComponent<PopUpCategoryDetailToeicWordController>().SetFromInfo("ScreenStudyPreparation");
					categoryGroup.gameObject.SetActive(true);
					return;
				}
			}
			// A new category resets level and type to 0, while the mark filter is kept.
			categorySetting = category;
			levelSetting = 0;
			typeSetting = 0;
			selecting = false;
			UpdatePage();
		});
	}
	public void Select2Back() {
		HideAll();
		select2Back.color = new Color(1,0.7f,0.5f);

		levelGroup.Show(categorySetting,typeSetting,markSetting,(level)=> {
			levelSetting = level;
			selecting = false;
			UpdatePage();
		});
	}
	public void Select3Back() {
		HideAll();
		select3Back.color = new Color(1,0.7f,0.5f);

		typeGroup.Show(categorySetting,levelSetting,markSetting,(typeId)=> {
			typeSetting = typeId;
			selecting = false;
			UpdatePage();
		});
	}
	public void Select4Back() {
		HideAll();
		select4Back.color = new Color(1,0.7f,0.5f);

		// The arguments follow markGroup.Show's order: category, type, then level.
		markGroup.Show(categorySetting,typeSetting,levelSetting,(mark)=> {
			markSetting = mark;
			selecting = false;
			UpdatePage();
		});
	}

	/// <summary>
	/// This flag is true from HideAll until a picker callback clears it.
	/// </summary>
	bool selecting;

	/// <summary>
	/// Hides every list group, every picker and the sort bar, and clears all highlights, so the
	/// caller can show one picker with its own button highlighted.
	/// </summary>
	void HideAll() {
		selecting = true;
		grammerRecordGroup.gameObject.SetActive(false);
		pronunciationRecordGroup.gameObject.SetActive(false);
		wordRecordGroup.gameObject.SetActive(false);
		toeicRecordGroup.gameObject.SetActive(false);
		levelGroup.gameObject.SetActive(false);
		categoryGroup.gameObject.SetActive(false);
		typeGroup.gameObject.SetActive(false);
		markGroup.gameObject.SetActive(false);
		sortGroup.SetActive(false);
		select1Back.color = Color.white;
		select2Back.color = Color.white;
		select3Back.color = Color.white;
		select4Back.color = Color.white;
	}
}
