/*
 * GetPart returns the GameObject this component is attached to.
 */
using UnityEngine;

public class IxdaLixPartBase : MonoBehaviour{
	public GameObject GetPart(){
		return this.gameObject;
	}
}
