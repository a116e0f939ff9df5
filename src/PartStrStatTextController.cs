/*
 * Holds one stat row's text meshes, its new marker and its arrow.
 */
using UnityEngine;

public class PartStrStatTextController : MonoBehaviour {
	public GameObject	objNew;
	public GameObject	objArrow;
	public TextMesh		prevStatText;
	public TextMesh		nowStatText;
	public TextMesh		startNameText;
}
