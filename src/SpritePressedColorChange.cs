/*
 * Darkens a set of sprites while the object is pressed: Start records each sprite's color in
 * order, a press sets all of them to the press color, and a release restores each one by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpritePressedColorChange : MonoBehaviour
{
	public SpriteRenderer[] objectList;//押したときに色を変えたいオブジェクトをいれてください
	public Color press = new Color (0.2f, 0.2f, 0.2f, 1.0f);
	public List<Color> defaultCols = new List<Color> ();

	void Start ()
	{
		for (int i = 0; i < objectList.Length; i++) {
			defaultCols.Add (objectList [i].color);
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
			foreach (var obj in objectList) {
				obj.color = press;
			}
		} else {
			//離したとき
			for (int i = 0; i < objectList.Length; i++) {
				// Relies on objectList keeping the size and order it had when Start ran.
				objectList [i].color = defaultCols [i];
			}
		}
	}
}
