/*
 * Pages the five question marks into record slots. Each slot shows how many questions with that
 * mark were answered against the total for all marks in the chosen category, type and level.
 * Selecting a row calls the onSelect field that Show stores, then hides the group.
 */
using UnityEngine;

public class LogMarkGroupController : MonoBehaviour {
	public IxdaLixPart[] recordArray;
	public System.Action<EnumMark> onSelect;
	public SimplePageNavi navi;
	int nowPage;

	public void UpdateView(EnumCategory category, int typeId,int level, System.Action<EnumMark> onSelectLevel){
		EnumMark[] marks = new EnumMark[] { EnumMark.All, EnumMark.Review, EnumMark.Master, EnumMark.Star, EnumMark.UnMaster };
		
		for (int i=0;i<recordArray.Length;i++) {
			int j = i + (nowPage-1) * recordArray.Length;
			if(j >= marks.Length){
				recordArray[i].gameObject.SetActive(false);
				continue;
			}

			recordArray[i].gameObject.SetActive(true);
			EnumMark mark = marks[j];

			PartPreparationSelectRecordController controller = recordArray[i].part.GetComponent<PartPreparationSelectRecordController>();
			
			string name = MyConst.GetMarkName(mark);
			int answerdCount = QuestionStateDao.GetInst().GetAnsweredCount(category, level, typeId, mark);
			// The goal always uses EnumMark.All, so every row is measured against the same total
			// for the level and type.
			int goalCount = QuestionStateDao.GetInst().GetTotalCount(category, level, typeId, EnumMark.All);
			
			controller.Show(name, answerdCount, goalCount, delegate(){
				onSelect(mark);
				gameObject.SetActive(false);
			}, true);
		}
	}

	public void Show(EnumCategory category, int typeId, int levelId, System.Action<EnumMark> onSelect){
		nowPage = 1;
		navi.gameObject.SetActive(true);
		// The page count is based on the five marks split over recordArray.Length slots.
		navi.Init(1, (5 + recordArray.Length - 1) / recordArray.Length, delegate(int page) {
			nowPage = page;
			UpdateView(category, typeId, levelId, onSelect);
		});

		// Set before UpdateView runs because the row click handlers read this field, not the
		// callback parameter.
		this.onSelect = onSelect;
		gameObject.SetActive(true);
		UpdateView(category, typeId, levelId, onSelect);
	}
}
