/*
 * Scrolls the textures of the side and top walls to suggest walking forward. MoveAnim plays a
 * sound effect and the camera's animation, turns scrolling on, and schedules FinishOffset to turn
 * it off after scrollDuration seconds. While scrolling is on, Update advances the offsets each
 * frame.
 */
using UnityEngine;

public class DangeonBackController : MonoBehaviour
{

	public Renderer left;
	public Renderer right;
	public Renderer top;
	public Renderer down;
	public GameObject cameraObj;
	public bool offsetFlag;

	public float scrollSpeed = 1.0F;
	public float scrollDuration = 2.0F;
	private Vector2 offsetLeftRight = new Vector2 (0, 0);
	private Vector2 offsetTopBottom = new Vector2 (0, 0);

	void Awake ()
	{
		left.material.SetTextureOffset ("_MainTex", offsetLeftRight);
		right.material.SetTextureOffset ("_MainTex", offsetLeftRight);
		top.material.SetTextureOffset ("_MainTex", offsetTopBottom);
	}
		
	void Update ()
	{
		if (offsetFlag) {
			// The left and right walls scroll along x and the top along y; at scrollSpeed 1 and
			// scrollDuration 2, each offset grows by about 2 per move.
			offsetLeftRight.x += Time.deltaTime * scrollSpeed;
			offsetTopBottom.y += Time.deltaTime * scrollSpeed;
			left.material.SetTextureOffset ("_MainTex", offsetLeftRight);
			right.material.SetTextureOffset ("_MainTex", offsetLeftRight);
			top.material.SetTextureOffset ("_MainTex", offsetTopBottom);
		}
	}

	public void MoveAnim ()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("ashioto");
		cameraObj.GetComponent<Animation> ().Play ();
		offsetFlag = true;
		Invoke ("FinishOffset", scrollDuration);
	}

	private void FinishOffset ()
	{
		offsetFlag = false;
	}
}
