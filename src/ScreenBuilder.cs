/*
 * On Start, asks ScreenManager to show the screen named in screenName.
 */
using UnityEngine;

public class ScreenBuilder : MonoBehaviour
{
	public string screenName;

	private void Start()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen(this.screenName, null, false);
	}

	private void Update()
	{
	}
}
