/*
 * Pages the question types of a category into record slots with answered and total counts for the
 * chosen level and mark. For Grammer, index 0 is a combined entry with typeId 0, and later indexes
 * map to the types loaded from GrammerTypeDao. Other categories use the index itself as the typeId
 * up to GetMaxTypeCount. Selecting a row passes the typeId to the callback and hides the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogTypeGroupController : MonoBehaviour {
	public IxdaLixPart[] typeRecordArray;
	public SimplePageNavi navi;
	int nowPage;

	public void UpdateView(EnumCategory category,int level, EnumMark mark, System.Action<int> onSelectLevel){

		// Loaded only for Grammer; the other branch never reads the list.
		List<GrammerType> grammerTypeList = null;
		if (category == EnumCategory.Grammer) {
			grammerTypeList = GrammerTypeDao.GetInst().GetAll();
		}

		for (int i=0;i<typeRecordArray.Length;i++) {
			int typeId = 1;
			if(category == EnumCategory.Grammer){
				int j = i + (nowPage - 1) * typeRecordArray.Length;
				
				//一時的な措置。すべてのセットを作る 
				if(j == 0){
					typeId = 0;
					typeRecordArray[i].gameObject.SetActive(true);
				}else if(grammerTypeList.Count >= j){
					typeRecordArray[i].gameObject.SetActive(true);
					typeId = grammerTypeList[j - 1].typeId;
				}else{
					typeRecordArray[i].gameObject.SetActive(false);
					continue;
				}
			}else{
				// Non-Grammer types start at 0 and run through GetMaxTypeCount inclusive.
				typeId = i + (nowPage - 1) * typeRecordArray.Length;
				if(typeId > StudyFactory.GetMaxTypeCount(category)){
					typeRecordArray[i].gameObject.SetActive(false);
					continue;
				}
				typeRecordArray[i].gameObject.SetActive(true);
			}

			PartPreparationSelectRecordController controller = typeRecordArray[i].part.GetComponent<PartPreparationSelectRecordController>();
		
			string name = StudyFactory.GetTypeName(category, typeId);
			int answerdCount = QuestionStateDao.GetInst().GetAnsweredCount(category, level, typeId, mark);
			int goalCount = QuestionStateDao.GetInst().GetTotalCount(category, level, typeId, mark);
			
			controller.Show(name, answerdCount, goalCount, delegate(){
				onSelectLevel(typeId);
				gameObject.SetActive(false);
			}, true);
		}
	}

	public void Show(EnumCategory category, int levelId, EnumMark mark, System.Action<int> onSelectLevel){
		nowPage = 1;

		// The navigator appears only for more than three types. Its page count uses a fixed
		// divisor of 4, so a max of 9 gives 9/4+1 = 3 pages.
		if(StudyFactory.GetMaxTypeCount(category) > 3){
			navi.gameObject.SetActive(true);
			navi.Init(1,StudyFactory.GetMaxTypeCount(category) / 4 + 1, delegate(int page) {
				nowPage = page;
				UpdateView(category, levelId, mark, onSelectLevel);
			});
		}else{
			navi.gameObject.SetActive(false);
		}
		gameObject.SetActive(true);
		UpdateView(category, levelId, mark, onSelectLevel);
	}
}
