/*
 * Shows a paged list of segment ids for one category. Show copies the set into a list, and
 * UpdatePage fills each record slot with that list, its index and OnReturn, hiding any slot past
 * the end. The page changes either from the navigator callback or when a record calls OnReturn
 * with a list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupStagePreparationGroupController : MonoBehaviour
{

	public System.Action onStart;
	public IxdaLixPart[] recordArray;
	public SimplePageNavi navi;
	private int nowPage;
	private List<int> wordList;
	private EnumCategory category;

	public void Show(EnumCategory category, HashSet<int> wordSet)
	{
		this.category = category;
		
		gameObject.SetActive(true);

		nowPage = 1;
		
		wordList = new List<int>(wordSet);

		UpdatePage();
	
		// Page count is a ceiling division: with 7 ids and 3 slots, (7-1)/3+1 = 3.
		navi.Init(1, (wordSet.Count-1)/recordArray.Length+1, (int page)=>{
			nowPage = page;
			UpdatePage();
		});
	}

	private void UpdatePage()
	{
		navi.UpdateNowPage(nowPage);

		for (int i=0; i < recordArray.Length; i++) {
			int segmentNo = i + (nowPage - 1) * recordArray.Length;
			if(segmentNo < wordList.Count){
				recordArray[i].part.GetComponent<PartSegmentRecordController>().Show(category, segmentNo, wordList, OnReturn);
				recordArray[i].part.SetActive(true);
			}else{
				recordArray[i].part.SetActive(false);
			}
		}
	}

	public void OnReturn (int index) {
		// Maps a list index back to the page that holds it; for example, index 4 with 3 slots
		// gives page 2.
		nowPage = (index / recordArray.Length) + 1;
		UpdatePage();
	}

}
