/*
 * Holds the inner icon part that an animated sacrifice slot displays.
 */
using UnityEngine;

public class PartStrAnimIconTransformController : MonoBehaviour {
	public IxdaLixPart	partIcon;
}
