/*
 * Closes the popup it is attached to through the shared popup manager when OK is pressed.
 */
using UnityEngine;

public class PopUpCategoryCenterGrammerController : MonoBehaviour
{
	
	public void OkButton()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
	}

}
