/*
 * Turns this object toward a camera every frame, in the editor too. If no camera is assigned, it
 * uses the object named "Main Camera".
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffBillboardSc : MonoBehaviour {
	public Camera cameraToLookAt;

	public bool _x = true;
	public bool _y = true;
	public bool _z = true;

	void Start () {
		if (cameraToLookAt == null && GameObject.Find ("Main Camera") != null) {
			cameraToLookAt = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		}
	}

	void Update()
	{
		Billboar ();
	}

	void Billboar()
	{
		if (cameraToLookAt) {
			Vector3 camPos = cameraToLookAt.transform.position - this.transform.position;
			// A true flag keeps the camera's coordinate on that axis in the look target. A false
			// flag swaps in this object's coordinate, so _y false turns the object only around the
			// vertical axis.
			if (_x) {
				camPos.x = 0;
			}
			if (_y) {
				camPos.y = 0;
			}
			if (_z) {
				camPos.z = 0;
			}
			this.transform.LookAt (cameraToLookAt.transform.position - camPos);
		}
	}
}
