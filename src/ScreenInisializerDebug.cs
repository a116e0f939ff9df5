/*
 * Calls PerformanceManager.Init, then ends the loading animation at once and opens the top screen.
 */
using UnityEngine;

public class ScreenInisializerDebug : MonoBehaviour
{
	private void Start()
	{
		PerformanceManager.Init();
		SingletonMonoBehaviour<EffectManager>.Instance.loadingController.FinishAnim();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTop", null, false);
	}
}
