/*
 * Pages through pronunciation items fetched once per Show call, filling a fixed set of row slots
 * per page; the navigator and OnReturn both just set nowPage and redraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreparationPronunciationGroupController : MonoBehaviour {
	public IxdaLixPart[] typeRecordArray;
	public SimplePageNavi navi;
	int nowPage;
	List<int> list;

	public void UpdateView() {
		for(int i=0;i<typeRecordArray.Length;i++) {
			int index = i + (nowPage-1)*typeRecordArray.Length;
			if(index<list.Count) {
				typeRecordArray[i].part.GetComponent<PartSegmentRecordController>().Show(EnumCategory.Pronunciation,index,list,OnReturn);
				typeRecordArray[i].part.SetActive(true);
			}else {
				typeRecordArray[i].part.SetActive(false);
			}
		}
	}

	public void Show(int levelSetting,int typeSetting,EnumMark markSetting,EnumSortType sortType,EnumSort enumSort) {
		list = SegmentStateDao.GetInst().Get(EnumCategory.Pronunciation,levelSetting,typeSetting,markSetting,sortType,enumSort);
		nowPage = 1;

		gameObject.SetActive(true);

		// The page count rounds up: 11 items in 5 slots give 10/5+1 = 3, and an empty list gives
		// -1/5 = 0, so 1 page.
		navi.Init(1,(list.Count-1)/typeRecordArray.Length + 1,(page)=> {
			nowPage = page;
			UpdateView();
		});
		UpdateView();
	}

	public void OnReturn(int index) {
		// Maps an item index back to its page, e.g. index 7 with 5 slots is page 2.
		nowPage = index / typeRecordArray.Length + 1;
		navi.UpdateNowPage(nowPage);
		UpdateView();
	}
}
