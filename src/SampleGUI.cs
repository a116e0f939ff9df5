/*
 * Draws an immediate-mode panel that edits a CircularSectorMeshRenderer's fields live. It shows a
 * label and a slider for each of four fields: degree (0 to 360), interval degree (0.1 to 90),
 * begin offset degree (0 to 360) and radius (1 to 100). The slider ranges keep each value within
 * these bounds.
 */
using UnityEngine;

public class SampleGUI : MonoBehaviour {

	public CircularSectorMeshRenderer target;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnGUI()
	{
		GUILayout.BeginVertical(GUILayout.Width(Screen.width));
		GUILayout.Label("DEGREE: " + target.degree.ToString());
		target.degree = GUILayout.HorizontalSlider(target.degree, 0, 360);

		GUILayout.Label("INTERVAL DEGREE " + target.intervalDegree.ToString());
		target.intervalDegree = GUILayout.HorizontalSlider(target.intervalDegree, 0.1f, 90f);

		GUILayout.Label("BEGIN OFFSET DEGREE: " + target.beginOffsetDegree.ToString());
		target.beginOffsetDegree = GUILayout.HorizontalSlider(target.beginOffsetDegree, 0, 360);

		GUILayout.Label("RADIUS: " + target.radius.ToString());
		target.radius = GUILayout.HorizontalSlider(target.radius, 1f, 100f);
		GUILayout.EndVertical();
	}
}
