/*
 * Closes the word-category detail popup. Then, if all five word sub-settings are off, it disables
 * the Word category and, if the category screen is shown, refreshes the Word row there. onClose
 * runs last in every case.
 */
using UnityEngine;

public class PopUpCategoryDetailWordController : MonoBehaviour
{
	//ポップアップを閉じた時にも処理が必要なケースがあるので
	public System.Action onClose;
		
	public void ButtonOk()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		
		bool anto = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ANTO", true);
		bool ende = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENDE", true);
		bool enjp = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENJP", true);
		bool jpen = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_JPEN", true);
		bool syno = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_SYNO", true);

		if(!anto && !ende && !enjp && !jpen && !syno){
			GameFlagDao.GetInst().SetFlag("CategoryEnable"+((int)EnumCategory.Word), false);
				if(SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenSelectCategory(Clone)")){
				// The row is found by its object name, so the Word row must be named Record1.
				GameObject.Find("Record1").GetComponentInChildren<PartSelectCategoryRecordController>().Show(EnumCategory.Word);
			}
		}
		if(onClose != null)
			onClose();
	}
		
}
