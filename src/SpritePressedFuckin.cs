/*
 * Swaps two objects on press: showOnPressed is active only while pressed, and the optional
 * deleteOnPressed only while released.
 */
using UnityEngine;

public class SpritePressedFuckin : MonoBehaviour
{
	public GameObject showOnPressed;
	public GameObject deleteOnPressed;

	/// <summary>
	/// 押した際と離した際の処理
	/// </summary>
	/// <param name="pressed">処理名（押した：true、離した：false）</param>
	void OnPress (bool pressed)
	{
		showOnPressed.SetActive (pressed);
		if (deleteOnPressed != null) {
			deleteOnPressed.SetActive (!pressed);
		}
	}
}
