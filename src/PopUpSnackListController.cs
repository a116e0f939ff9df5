/*
 * Shows the snack catalogue page by page. Start loads all snacks and sets the page count and a
 * page-change callback. UpdateView fills the fixed record slots for the current page and unlocks
 * snacks whose index is below the count read from the stored snack level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpSnackListController : MonoBehaviour
{
	public IxdaLixPart[] recordArray;

	public IxdaLixPart tweet;

	public SimplePageNavi navi;

	private List<Snack> snackList;

	private int nowPage = 1;

	private void Start()
	{
		snackList = Snack.GetSnackList();
		// The page count rounds up: 13 snacks in 5 slots gives 12/5+1 = 3, and an empty list still
		// gives one page.
		navi.Init(nowPage, (snackList.Count - 1) / recordArray.Length + 1, delegate(int page)
		{
			nowPage = page;
			UpdateView();
		});
		tweet.part.GetComponent<TweetController>().SetRandomeTweet("common", 10f, 0.07f);
		UpdateView();
	}

	private void UpdateView()
	{
		for (int i = 0; i < recordArray.Length; i++)
		{
			// num is the snack's index in the whole list; num2 is how many snacks the stored snack
			// level unlocks.
			int num = i + (nowPage - 1) * recordArray.Length;
			int num2 = Snack.snackLevelArray[IxdaLixPlayerPrefs.GetInt("PRF_KEY_FOCTORY_SNACK_TYPE", 0)];
			if (num < snackList.Count)
			{
				if (num < num2)
				{
					recordArray[i].part.GetComponent<PartSnackRecordController>().Show(snackList[num], isEnable: true, UpdateView);
				}
				else
				{
					// Locked snacks show "???" as the name but keep their real id, effect and
					// detail.
					Snack snack = new Snack(snackList[num].snackId, "???", snackList[num].snackEffect, snackList[num].snackDetail);
					recordArray[i].part.GetComponent<PartSnackRecordController>().Show(snack, isEnable: false, UpdateView);
				}
				recordArray[i].part.SetActive(value: true);
			}
			else
			{
				// Slots past the end of the list are hidden, which matters on the last page.
				recordArray[i].part.SetActive(value: false);
			}
		}
	}

	public void CloseButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(base.gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
	}
}
