/*
 * Starts the system build and reacts as each named system reports in: after SystemSound it pools
 * every persistent sound, after SystemWebView it opens the top screen.
 */
using UnityEngine;

public class SceneBuilder : MonoBehaviour
{
	private GameObject loading;

	private void Start()
	{
		SingletonMonoBehaviour<SystemBuilder>.Instance.Build(new SystemBuilder.OnBuildSysten(this.OnBuildSysten));
	}

	private void OnBuildSysten(string systemName)
	{
		if (systemName == "SystemSound")
		{
			foreach (string sfxName in MyConst.persistentPoolAudioList)
			{
				SingletonMonoBehaviour<EasySoundManager>.Instance.PoolPersistent(sfxName);
			}
		}
		if (systemName == "SystemWebView")
		{
			ScreenInisializer.InitScreen();
		}
	}
}
