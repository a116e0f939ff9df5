/*
 * Turns this object to face the target every frame, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffCamLoolAtSc : MonoBehaviour
{

	public GameObject target;
	private void Update()
	{
		if (target)
		{
			transform.LookAt(target.transform.position);
		}
	}
}
