/// <summary>
/// Opens the top screen immediately and ends the loading animation one frame later.
/// </summary>
public static class ScreenInisializer
{
	public static void InitScreen()
	{
		CoroutineCommon.CallWaitForOneFrame(delegate
		{
			SingletonMonoBehaviour<EffectManager>.Instance.loadingController.FinishAnim();
		});
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTop", null, false);
	}
}
