/*
 * Pages through a fixed list of five study categories. Each row slot is filled through
 * PartSelectCategoryRecordController.Show, and slots past the end of the list are hidden. The
 * navigator is set to two pages and its callback redraws the rows; closing returns to the study
 * screen and then runs onClose if it is set.
 */
using UnityEngine;

public class ScreenSelectCategory : MonoBehaviour
{
	public SimplePageNavi navi;
	
	public IxdaLixPart[] array;
	private int nowPage;
	private EnumCategory[] category = new EnumCategory[5]{
		EnumCategory.ToeicWord,
		EnumCategory.Word,
		EnumCategory.Grammer,
		EnumCategory.Center,
		EnumCategory.Pronunciation,
	};


	//ポップアップを閉じた時にも処理が必要なケースがあるので
	public System.Action onClose;

	void Start ()
	{
		nowPage = 1;
		navi.Init(1, 2, (pageNo)=>{
			nowPage = pageNo;
			UpdateView();
		});

		UpdateView();

	}

	private void UpdateView()
	{
		for (int i=0; i < array.Length; i++) {
			// The category index is the slot plus the page offset. For example, with 3 slots, page
			// 2 shows entries 3 and 4 and hides the third slot.
			int categoryNo = i + (nowPage - 1) * array.Length;
			if(categoryNo < category.Length){
				array[i].part.GetComponent<PartSelectCategoryRecordController>().Show(category[categoryNo]);
				array[i].gameObject.SetActive(true);
			}else{
				array[i].gameObject.SetActive(false);
			}
		}
	}

	public void CloseButton()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudy");
		if(onClose != null)
			onClose();
	}

	public void ReccomendButton()
	{
		StudyLogic.OpenReccomendPage("englishstory_category", gameObject);
	}

}
