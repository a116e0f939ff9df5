/*
 * Calls PerformanceManager.Init, then opens the top screen without a system build.
 */
using UnityEngine;

public class SceneBuilderDebug : MonoBehaviour
{
	private GameObject loading;

	private void Start()
	{
		PerformanceManager.Init();
		ScreenInisializer.InitScreen();
	}
}
