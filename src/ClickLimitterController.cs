/*
 * Keeps four box colliders covering the screen around the clickable object's rectangle, so input
 * is caught everywhere except inside it. The rectangle runs from localPosition to localPosition
 * plus localScale, and Update rebuilds the colliders only when either value has changed since the
 * last rebuild.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class ClickLimitterController : MonoBehaviour {
	public GameObject clickable;
	public BoxCollider top;
	public BoxCollider bottom;
	public BoxCollider right;
	public BoxCollider lett;
	public int screenWidth;
	public int screenHeight;
	/// <summary>
	/// Starting at -1 on every axis makes the first Update always see a change and build the
	/// colliders.
	/// </summary>
	private Vector3 beforeLocalPosition = new Vector3(-1, -1, -1);
	private Vector3 beforeLocalScale = new Vector3(-1, -1, -1);


	void Start () {
	}

	void Update () {
		if (beforeLocalPosition == clickable.transform.localPosition && beforeLocalScale == clickable.transform.localScale) {
			return;
		}
		beforeLocalPosition = clickable.transform.localPosition;
		beforeLocalScale = clickable.transform.localScale;

		// top
		top.size = new Vector3(screenWidth, screenHeight - beforeLocalPosition.y - beforeLocalScale.y, 1);
		// Example: screenHeight 1280, y 200 and scale y 60 give height 1020 centred at 770,
		// spanning 260 to 1280.
		top.center = new Vector3(screenWidth / 2, (screenHeight + beforeLocalPosition.y + beforeLocalScale.y) / 2, 1);

		// bottom
		bottom.size = new Vector3(screenWidth, beforeLocalPosition.y, 1);
		bottom.center = new Vector3(screenWidth / 2, beforeLocalPosition.y / 2, 1);

		// right
		right.size = new Vector3(beforeLocalPosition.x, screenHeight);
		right.center = new Vector3((beforeLocalPosition.x) / 2, screenHeight / 2);

		// lett
		lett.size = new Vector3(screenWidth - beforeLocalPosition.x - beforeLocalScale.x, screenHeight, 1);
		lett.center = new Vector3((screenWidth + beforeLocalPosition.x + beforeLocalScale.x) / 2, screenHeight / 2);
	}

}
