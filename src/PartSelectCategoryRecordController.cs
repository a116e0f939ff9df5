/*
 * Drives one row of the category selection screen. Show reads the saved enable flag for the
 * category and sets the name, the credit text and the toggle sprite, and ToggleButton flips that
 * flag and saves it. Pronunciation and ToeicWord can only be toggled once their purchase flag is
 * set; until then the detail popup opens instead. Turning Word on also sets all five word
 * sub-settings back to true if every one of them was off, so enabling Word from here never leaves
 * all its question types off.
 */
using UnityEngine;

public class PartSelectCategoryRecordController : MonoBehaviour
{
	private EnumCategory category;
	public SpriteRenderer toggleButton;
	public Sprite toggleOn;
	public Sprite toggleOff;
	private bool isEnableCategory;
	public TextMesh longName;
	public TextMesh madeBy;

	public void Show(EnumCategory category)
	{
		this.category = category;
		// Flag keys end in the enum's integer value. A category with no stored flag counts as
		// disabled.
		isEnableCategory = GameFlagDao.GetInst().GetFlag("CategoryEnable"+((int)category), false);

		longName.text = StudyFactory.CreateFactory(category).GetCategoryLongName();
		if(category == EnumCategory.Pronunciation){
			madeBy.text = "by Sample Phonics Lab";			
		}else{
			madeBy.text = "by IxdaLix";			
		}
		if(isEnableCategory){
			toggleButton.sprite = toggleOn;
		}else{
			toggleButton.sprite = toggleOff;
		}
	}

	public void ToggleButton()
	{
		// The purchase flag defaults to false, so a category with no stored value counts as not
		// bought. Only Pronunciation and ToeicWord are checked here.
		bool flg = GameFlagDao.GetInst().GetFlag("CategoryPurChase"+((int)category), false);
		if(category == EnumCategory.Pronunciation && !flg){
			DetailButton();
			return;
		}else if(category == EnumCategory.ToeicWord && !flg){
			DetailButton();
			return;
		}
		
		isEnableCategory = !isEnableCategory;

		if(category == EnumCategory.Word && isEnableCategory){
			bool anto = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ANTO", true);
			bool ende = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENDE", true);
			bool enjp = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENJP", true);
			bool jpen = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_JPEN", true);
			bool syno = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_SYNO", true);
			
			if(!anto && !ende && !enjp && !jpen && !syno){
				GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ANTO", true);
				GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ENDE", true);
				GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ENJP", true);
				GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_JPEN", true);
				GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_SYNO", true);
			}
		}
		
		GameFlagDao.GetInst().SetFlag("CategoryEnable"+((int)category), isEnableCategory);
		if(isEnableCategory){
			toggleButton.sprite = toggleOn;
		}else{
			toggleButton.sprite = toggleOff;
		}

	}

	public void DetailButton()
	{
		GameObject popUp = StudyFactory.CreateFactory(category).ShowCategoryDetail();
		// Only the pronunciation popup is told which screen opened it. Popups for other categories
		// get no extra setup.
		if(category == EnumCategory.Pronunciation){
			popUp.GetComponent<PopUpCategoryDetailPronunciationController>().SetFromInfo("SelectCategory");
		}
	}

}
