/*
 * Popup telling the player that a study category and level changed, with buttons that open the
 * category or level settings screens.
 */
using UnityEngine;

public class ConfirmChangeStudyLevelController : MonoBehaviour
{
	public TextMesh titleText;
	public TextMesh noteText;

	public void Set (string categoryName, string levelName)
	{
		// The existing texts act as format templates, {0} for the category and {1} for the level
		// in the title, so placeholders are consumed and Set fills them once per instance.
		titleText.text = string.Format (titleText.text, categoryName, levelName);
		noteText.text = string.Format (noteText.text, categoryName);
	}

	public void ButtonOk ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowQueuedConfirm ();

	}

	public void ButtonSelectCategory ()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenSelectCategory");
	}

	public void ButtonSelectLevel ()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenStudyLevelSetting");
	}
}
