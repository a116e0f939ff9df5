/*
 * Spawns copies of obj at the mouse position, placed zPos units in front of mainCamera. mode picks
 * one of three behaviors: spawning on each click, spawning repeatedly while the button is held, or
 * spawning one copy that follows the cursor until release. With deleatFlag set, copies are
 * destroyed after deleatTime.
 */
using UnityEngine;

public class TuchObjectScript : MonoBehaviour {

	public Camera mainCamera;

	public GameObject obj;

	public enum MODE {
		Tuch,
		Loop,
		Drag,
	}

	public MODE mode;

	public bool deleatFlag = true;
	public float deleatTime = 2f;

	public float zPos = 5f;

	public float delayTime = 0.1f;

	private Vector3 pos;
	private GameObject dragObj;

	private float delTimer = 0;

	// Use this for initialization
	void Start () {

		if (!mainCamera) {
			mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		}
	
	}
	
	// Update is called once per frame
	void Update () {

		switch (mode) {
		case MODE.Tuch:
			Tuch();
			break;
		case MODE.Loop:
			Loop ();
			break;
		case MODE.Drag:
			Drag ();
			break;
		}
	}

	void Creat(){

		if (!obj) {
			Debug.Log("No object");
			return;
		}
		
		pos = Input.mousePosition;
		// ScreenToWorldPoint takes z as the distance from the camera, so this sets how far ahead
		// copies appear.
		pos.z = zPos;
		GameObject obj_clone = (GameObject)Instantiate (obj,
		                                                mainCamera.ScreenToWorldPoint (pos),
		                                                Quaternion.identity);

		if (deleatFlag) {
			Destroy (obj_clone,deleatTime);
		}
	}

	void Tuch(){
		if (Input.GetMouseButtonDown (0)) {
			Creat();
		}
	}

	void Loop(){
		Tuch ();

		if (Input.GetMouseButton (0)) {
			// The timer grows only while the button is held and is not cleared on release; with
			// delayTime 0.1, about ten copies a second follow the copy made on the click.
			if( delTimer >= delayTime ){
				Creat ();
				delTimer = 0;
			}
			delTimer += Time.deltaTime;
		}

	}

	void Drag(){

		if (Input.GetMouseButtonDown (0)) {
			if (!obj) {
				Debug.Log("No object");
				return;
			}
			pos = Input.mousePosition;
			pos.z = zPos;
			dragObj = (GameObject)Instantiate (obj,
			                                   mainCamera.ScreenToWorldPoint (pos),
			                                   Quaternion.identity);
		}
		if (Input.GetMouseButton (0) && dragObj) {

			pos = Input.mousePosition;
			pos.z = zPos;

			dragObj.transform.position = mainCamera.ScreenToWorldPoint (pos);
		}

		// Dragged copies are destroyed only on release, after deleatTime.
		if (Input.GetMouseButtonUp (0) && dragObj && deleatFlag) {
			Destroy (dragObj,deleatTime);
		}

	}
}
