/*
 * Component whose Start and Update are both empty, so it adds no behaviour to its object.
 */
using UnityEngine;

public class ScreenStageWordGroupController : MonoBehaviour
{


	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

}
