/*
 * Uses the same paging as the pronunciation list, but for whichever category Show receives;
 * ToeicWord rows use a different row component than the other categories.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreparationWordGroupController : MonoBehaviour {
	public IxdaLixPart[] typeRecordArray;
	public SimplePageNavi navi;
	int nowPage;
	List<int> list;
	EnumCategory category;

	public void UpdateView() {
		for(int i=0;i<typeRecordArray.Length;i++) {
			int index = i + (nowPage-1)*typeRecordArray.Length;
			if(index<list.Count) {
				if(category==EnumCategory.ToeicWord) {
					typeRecordArray[i].part.GetComponent<PartPreparationWordRecordController>().Show(category,index,list,OnReturn);
				}else {
					typeRecordArray[i].part.GetComponent<PartSegmentRecordController>().Show(category,index,list,OnReturn);
				}
				typeRecordArray[i].part.SetActive(true);
			}else {
				typeRecordArray[i].part.SetActive(false);
			}
		}
	}

	public void Show(EnumCategory category,int levelSetting,int typeSetting,EnumMark markSetting,EnumSortType sortType,EnumSort enumSort) {
		// The category is stored because UpdateView reads it again on every page change, and it
		// takes no arguments.
		this.category = category;
		list = SegmentStateDao.GetInst().Get(category,levelSetting,typeSetting,markSetting,sortType,enumSort);
		nowPage = 1;

		gameObject.SetActive(true);

		navi.Init(1,(list.Count-1)/typeRecordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}

	public void OnReturn(int index) {
		// For example, returning from item 9 with 4 slots selects page 3 and syncs the navigator
		// before the redraw.
		nowPage = index / typeRecordArray.Length + 1;
		navi.UpdateNowPage(nowPage);
		UpdateView();
	}
}
