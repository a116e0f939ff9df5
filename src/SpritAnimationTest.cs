/*
 * Shows three on-screen buttons that broadcast Stop, ReStart and SkipStart(skipFlame) to this
 * object and its children, for testing AnimationTimer.
 */
using UnityEngine;


public class SpritAnimationTest : MonoBehaviour {

	[SerializeField]
	private float skipFlame = 3f;

	void OnGUI(){

		GUILayout.Space (30f);

		if (GUILayout.Button ("Stop")) {
			BroadcastMessage("Stop");
		}

		if (GUILayout.Button ("RiStart")) {
			BroadcastMessage("ReStart");
		}

		if (GUILayout.Button ("SkipStart")) {
			BroadcastMessage("SkipStart",skipFlame);
		}
	}
}
