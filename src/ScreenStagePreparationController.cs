/*
 * Takes the player through up to three segment lists before a stage, in the order word, grammar,
 * pronunciation, skipping any category with no segments. Show opens the first group that is not
 * yet done and has segments. ButtonOk marks the visible group done, hides it and calls Show again;
 * once nothing is left to show, it runs onStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenStagePreparationController : MonoBehaviour
{

	public GroupStagePreparationGroupController word; 
	public GroupStagePreparationGroupController grammer; 
	public GroupStagePreparationGroupController pronunciation; 
	public System.Action onStart;
	private bool doneWord;
	private bool doneGrammer;
	private bool donePronunciation;

	void Start()
	{
		Show();
	}

	public void Show()
	{
		if(!doneWord){
			HashSet<int> wordSegmentList = QuestionHolder.GetWordSegmentIdList();
			if(0 < wordSegmentList.Count){
				word.Show(EnumCategory.Word, wordSegmentList);
				return;
			}
		}
		
		if(!doneGrammer){
			HashSet<int> grammerSegmentList = QuestionHolder.GetGrammerSengmentIdList();
			if(0 < grammerSegmentList.Count){
				grammer.Show(EnumCategory.Grammer, grammerSegmentList);
				return;
			}
		}
		
		if(!donePronunciation){
			HashSet<int> pronunciationSegmentList = QuestionHolder.GetPronunciationSengmentIdList();
			if(0 < pronunciationSegmentList.Count){
				pronunciation.Show(EnumCategory.Pronunciation, pronunciationSegmentList);
				return;
			}
		}
			
		// Reached when no remaining category has segments to show, handing control to ButtonOk.
		ButtonOk();
	}

	public void ButtonOk()
	{
		// A group counts as the current one only while it is still active, and the checks run in
		// the same order that Show opens the groups.
		if(!doneWord && word.gameObject.activeSelf){
			doneWord = true;
			word.gameObject.SetActive(false);
			Show();
		}else if(!doneGrammer && grammer.gameObject.activeSelf){
			doneGrammer = true;
			grammer.gameObject.SetActive(false);
			Show();
		}else if(!donePronunciation && pronunciation.gameObject.activeSelf){
			donePronunciation = true;
			Show();
		}else{
			onStart();
		}
	}
	

}
