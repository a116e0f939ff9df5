/*
 * Shows study progress for one category and level: the category name, the level name, and
 * correct/total answer counts from QuestionStateDao. The category buttons cycle through the enum,
 * wrapping between All and the last value, so All must be the first value and the values must run
 * from 0 to count-1 with no gaps. The level buttons cycle from 0 to GetMaxLevel, and every
 * category change redraws at level 0.
 */
using UnityEngine;
using System;

/// <summary>
/// ステータスのグループ
/// </summary>
public class StudyStatusGroupController : MonoBehaviour
{
	public TextMesh categoryText;
	public TextMesh levelText;
	public TextMesh vocabularyText;
	public TextMesh masterSegmentAmountText;
	public TextMesh masterQuestionAmountText;
	public TextMesh vocabularyLabel;
	private EnumCategory nowCategory;
	public GameObject buttonNext;
	public GameObject buttonBack;
	public GameObject buttonLevelNext;
	public GameObject buttonLevelBack;

	private int nowLevel;

	void Start ()
	{
		nowCategory = EnumCategory.Word;
		UpdateView();
	}

	public void ButtonBack()
	{
		if(nowCategory == EnumCategory.All){
			// The last value is taken as the number of enum names minus one; for example, six
			// names make 5 the last.
			nowCategory = (EnumCategory)(Enum.GetNames(typeof(EnumCategory)).Length - 1);
		}else{
			nowCategory = nowCategory-1;
		}
		UpdateView();
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}
	
	public void ButtonNext()
	{
		if(nowCategory == (EnumCategory)(Enum.GetNames(typeof(EnumCategory)).Length - 1)){
			nowCategory = EnumCategory.All;
		}else{
			nowCategory = nowCategory+1;
		}
		UpdateView();	
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}

	public void ButtonLevelBack()
	{
		if(nowLevel == 0){
			// Going back from 0 wraps to GetMaxLevel itself, so the cycle covers 0 through
			// GetMaxLevel inclusive.
			nowLevel = StudyFactory.CreateFactory(nowCategory).GetMaxLevel();
		}else{
			nowLevel--;
		}

		UpdateView(nowLevel);
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}
	
	public void ButtonLevelNext()
	{
		if(nowLevel == StudyFactory.CreateFactory(nowCategory).GetMaxLevel()){
			nowLevel = 0;
		}else{
			nowLevel++;
		}

		UpdateView(nowLevel);
		
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
	}

	private void UpdateView(int level = 0)
	{
		// Stores the shown level so the level buttons step from it. Calls without an argument,
		// which includes every category change, reset it to 0.
		nowLevel = level;
		StudyAbstractFactory factory = StudyFactory.CreateFactory(nowCategory);

		categoryText.text = factory.GetCategoryName();
		levelText.text = factory.GetLevelName(level);
			int correctNum = QuestionStateDao.GetInst().GetCorrectCount(nowCategory, level, 0, EnumMark.All);
			int totalNum = QuestionStateDao.GetInst().GetTotalCount(nowCategory, level, 0, EnumMark.All);
			vocabularyText.text = correctNum+"/"+totalNum;

			// Level buttons are shown only for Word, Grammer and ToeicWord. Center and every other
			// category, All included, hide them.
			if(nowCategory == EnumCategory.Word){
				buttonLevelBack.SetActive(true);
				buttonLevelNext.SetActive(true);
			}else if(nowCategory == EnumCategory.Grammer){
				buttonLevelBack.SetActive(true);
				buttonLevelNext.SetActive(true);
			}else if(nowCategory == EnumCategory.Center){
				buttonLevelBack.SetActive(false);
				buttonLevelNext.SetActive(false);
			}else if(nowCategory == EnumCategory.ToeicWord){
				buttonLevelBack.SetActive(true);
				buttonLevelNext.SetActive(true);
			}else{
				buttonLevelBack.SetActive(false);
				buttonLevelNext.SetActive(false);
			}

	}

}
