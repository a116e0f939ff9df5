/*
 * OK handler that dismisses its own popup through the shared popup manager.
 */
using UnityEngine;

public class PopUpCategoryDetailGrammerController : MonoBehaviour
{
			
	public void ButtonOk()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
	}
		
}
