/*
 * Awake sets owner to the T component on target's GameObject, and logs an error when target is not
 * a T.
 */
using UnityEngine;

public class IxdaLixGroupableBehaviour<T> : MonoBehaviour where T :class{

	public MonoBehaviour target;

	protected T owner;

	protected virtual void Awake(){
		if (target is T) {
			owner = (target as MonoBehaviour).GetComponent(typeof(T)) as T;
		} else {
			Debug.LogError (target.name + "should implement " + typeof(T).Name);
		}
	}


}
