/*
 * Pages the levels of one category into record slots. Each slot is labelled with the category's
 * level name for ToeicWord or a type long name otherwise. Counts come from QuestionStateDao for
 * the given type and mark. Selecting a row passes the level to the callback and hides the group,
 * and Show wires the navigator to redraw on page change.
 */
using UnityEngine;

public class LogLevelGroupController : MonoBehaviour {
	public IxdaLixPart[] levelRecordArray;
	public System.Action<EnumCategory> onSelectLevel;
	public SimplePageNavi navi;
	int nowPage;

	public void UpdateView(EnumCategory category, int typeId,EnumMark mark, System.Action<int> onSelectLevel){
		for (int i=0;i<levelRecordArray.Length;i++) {
            // Levels start at 0 on the first slot and run through GetMaxLevel inclusive, so a max
            // of 5 fills levels 0 to 5 and hides later slots.
            int level = i + (nowPage - 1) * levelRecordArray.Length;

			if(level > StudyFactory.CreateFactory(category).GetMaxLevel()){
				levelRecordArray[i].gameObject.SetActive(false);
				continue;
			}

			levelRecordArray[i].gameObject.SetActive(true);

			PartPreparationSelectRecordController controller = levelRecordArray[i].part.GetComponent<PartPreparationSelectRecordController>();

			string name;

			if(category == EnumCategory.ToeicWord){
				name = StudyFactory.CreateFactory(category).GetLevelName(level);
			}else{
				name = MyConst.GetTypeLongName(level);
			}

            int answerdCount = QuestionStateDao.GetInst().GetAnsweredCount(category, level, typeId, mark);
            int goalCount = QuestionStateDao.GetInst().GetTotalCount(category, level, typeId, mark);

			controller.Show(name, answerdCount, goalCount, delegate(){
				onSelectLevel(level);
				gameObject.SetActive(false);
			}, true);
		}
	}

	public void Show(EnumCategory category, int typeId, EnumMark mark, System.Action<int> onSelectLevel){
		nowPage = 1;
		gameObject.SetActive(true);
        // The page count treats levels as 0 through max: max 7 with 4 slots gives 7/4+1 = 2 pages
        // for 8 levels.
        navi.Init(1, StudyFactory.CreateFactory(category).GetMaxLevel() / levelRecordArray.Length + 1, delegate(int page) {
            nowPage = page;
            UpdateView(category, typeId, mark, onSelectLevel);
        });
		UpdateView(category, typeId, mark, onSelectLevel);
	}
}
