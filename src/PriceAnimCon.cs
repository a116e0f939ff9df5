using UnityEngine;

/// <summary>
/// Fires the Animator's "Bounce" trigger each time more than interval seconds have passed.
/// </summary>
public class PriceAnimCon : MonoBehaviour
{

	private float t;
	public float interval = 2.0f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		t += Time.deltaTime;

		if (interval < t) {
			transform.GetComponent<Animator> ().SetTrigger ("Bounce");
			// The timer resets to zero, so leftover time is dropped and each gap is slightly over
			// interval.
			t = 0;
		}
	}
}
