/*
 * Lists the available text-to-speech engine names in pages of slots, one slot per TextMesh in
 * recordList, and saves the engine the user picks. Start sizes the page navigator and shows page
 * 1, and each page change stores the new page and redraws the slots. Record1 to Record4 turn a
 * slot number into an index in the whole name list before saving. Both picking an engine and
 * closing run onFinish first and then dismiss the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConfirmSelectTTSEngineController : MonoBehaviour {
	
	public SimplePageNavi simplePageNavi;

	public List<TextMesh> recordList;
	
	/// <summary>
	/// 1-based page number, shared by UpdateRecord and SaveEngine to turn slot numbers into list
	/// indices.
	/// </summary>
	private int nowPage = 1;

	public System.Action onFinish;

	void Start() {
		string[] nameArray = EasyTTSUtil.GetEngineNameArray();

		UpdateRecord();

		// Page count is the ceiling of names divided by slots: 9 names and 4 slots give 8 / 4 + 1
		// = 3. With no names, integer division truncates -1 / 4 to 0, so one page still exists.
		simplePageNavi.Init(1, (nameArray.Length - 1) / recordList.Count + 1, delegate(int nowPage){
			this.nowPage = nowPage;
			UpdateRecord();
		});

	}

	private void UpdateRecord() {
		string[] nameArray = EasyTTSUtil.GetEngineNameArray();

		for (int i = 0; i < recordList.Count; i++) {
			// Slot i on page p holds name i + (p - 1) * slots; with 4 slots, page 3 slot 0 shows
			// name 8.
			int nameIndex = i + (nowPage - 1) * recordList.Count;
			if (nameIndex < nameArray.Length) {
				recordList[i].text = nameArray[nameIndex];
				recordList[i].transform.parent.gameObject.SetActive(true);
			} else {
				// The slot's parent object is hidden when the index runs past the list, so the
				// last page can show fewer rows.
				recordList[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}
	
	private void Record1() {
		SaveEngine(0);
	}
	
	private void Record2() {
		SaveEngine(1);
	}
	
	private void Record3() {
		SaveEngine(2);
	}
	
	private void Record4() {
		SaveEngine(3);
	}

	private void CloseButton() {
		if (onFinish != null) {
			onFinish();
		}
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
	}

	
	private void SaveEngine(int index) {
		// Uses the same formula as UpdateRecord, so the saved index matches the name shown: page
		// 2, slot 1, 4 slots gives 5.
		int realIndex = index + (nowPage -1) * recordList.Count;
		TTSManager.SaveEngine(realIndex);

		if (onFinish != null) {
			onFinish();
		}
		
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
	}

	public void ButtonSearch() {
		Application.OpenURL("http://play.google.com/store/search?q=TextToSpeech");
	}
}
