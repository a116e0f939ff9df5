/*
 * Shows the type choices for a category, one row per type id from 0 up to the category's max type
 * count inclusive, each with its counts; picking a row reports the type id and hides the picker.
 */
using UnityEngine;

public class PreparationTypeGroupController : MonoBehaviour {
	public IxdaLixPart[] typeRecordArray;
	public System.Action<EnumCategory> onSelectType;
	public SimplePageNavi navi;

	int nowPage;

	public void UpdateView(EnumCategory category,int level,EnumMark mark,System.Action<int> onSelectLevel) {
		for(int i=0;i<typeRecordArray.Length;i++) {
			int typeId = i + (nowPage-1)*typeRecordArray.Length;
			// Ids above the max count hide their slot, so a max of 5 allows ids 0 to 5.
			if(typeId>StudyFactory.GetMaxTypeCount(category)) {
				typeRecordArray[i].gameObject.SetActive(false);
			}else {
				typeRecordArray[i].gameObject.SetActive(true);
				PartPreparationSelectRecordController controller = typeRecordArray[i].part.GetComponent<PartPreparationSelectRecordController>();

				string name = StudyFactory.GetTypeName(category,typeId);
				// The total always queries level 0 with All, while the current count uses the
				// selected level and mark.
				int allCount = SegmentStateDao.GetInst().GetCount(category,0,typeId,EnumMark.All);
				int nowCount = SegmentStateDao.GetInst().GetCount(category,level,typeId,mark);
				controller.Show(name,nowCount,allCount,()=> {
					onSelectLevel.Invoke(typeId);
					gameObject.SetActive(false);
				},false);
			}

		}
	}

	public void Show(EnumCategory category,int levelId,EnumMark mark,System.Action<int> onSelectLevel) {
		nowPage = 1;
		if(StudyFactory.GetMaxTypeCount(category)>3) {
			navi.gameObject.SetActive(true);
		}else {
			navi.gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
		// The page count uses a fixed divisor of 4, not the slot count, so a max of 9 gives 3
		// pages.
		navi.Init(1,StudyFactory.GetMaxTypeCount(category)/4 + 1,(page)=> {
			nowPage = page;
			UpdateView(category,levelId,mark,onSelectLevel);
		});
		UpdateView(category,levelId,mark,onSelectLevel);
	}
}
