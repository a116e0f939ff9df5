/*
 * Moves two arrow objects apart in a loop: each fixed step moves the next arrow 0.5 to the right
 * and the previous arrow 0.5 to the left, and both snap back to their start positions together.
 */
using UnityEngine;

public class FuckinArrowAnimation : MonoBehaviour
{
	public GameObject nextAnimTarget;
	public GameObject prevAnimTarget;
	private Vector3 initPosNext;
	private Vector3 initPosPrev;
	private Vector3 newPosNext;
	private Vector3 newPosPrev;

	void Start ()
	{
		initPosNext = nextAnimTarget.transform.localPosition;
		initPosPrev = prevAnimTarget.transform.localPosition;
	
	}
	
	void FixedUpdate ()
	{
		newPosNext = nextAnimTarget.transform.localPosition;
		newPosPrev = prevAnimTarget.transform.localPosition;

		newPosNext.x += 0.5f;
		newPosPrev.x -= 0.5f;

		// Only the next arrow's distance is checked: after 30 steps it is 15 past its start, and
		// the 31st step would pass that, so both arrows reset.
		if (initPosNext.x + 15.0f < newPosNext.x) {
			newPosNext = initPosNext;
			newPosPrev = initPosPrev;
		}

		nextAnimTarget.transform.localPosition = newPosNext;
		prevAnimTarget.transform.localPosition = newPosPrev;
	}
}
