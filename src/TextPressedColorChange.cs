/*
 * Tints a set of text meshes with the press color while pressed and, on release, restores the
 * color each had when Start ran, matched by array index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextPressedColorChange : MonoBehaviour
{
	public TextMesh[] textMeshes;//押したときに色を変えたいオブジェクトをいれてください
	public Color press = new Color (0.2f, 0.2f, 0.2f, 1.0f);
	public List<Color> defaultCols = new List<Color> ();

	void Start ()
	{
		for (int i = 0; i < textMeshes.Length; i++) {
			defaultCols.Add (textMeshes [i].color);
		}
	}

	/// <summary>
	/// 押した際と離した際の処理
	/// </summary>
	/// <param name="pressed">処理名（押した：true、離した：false）</param>
	void OnPress (bool pressed)
	{
		if (pressed) {
			//押したとき
			foreach (var obj in textMeshes) {
				obj.color = press;
			}
		} else {
			//離したとき
			for (int i = 0; i < textMeshes.Length; i++) {
				// Assumes textMeshes still has the length it had at Start.
				textMeshes [i].color = defaultCols [i];
			}
		}
	}
}
