/*
 * PartOf sets owner to the T component on the given GameObject, logging when the object is null or
 * lacks T; subclasses use owner afterwards.
 */
using UnityEngine;

public class IxdaLixPartableBehaviour<T> : IxdaLixPartBase ,IIxdaLixPartable where T : class  {

	/// <summary>
	/// オーナー
	/// </summary>

	protected T owner;


	//最初にオーナーに設定してもらう
	public void PartOf(GameObject owner){

		if (owner == null) {
			Debug.Log (gameObject.name + " 's owner is null");
		}

		this.owner = owner.GetComponent (typeof(T)) as T;

		if (this.owner == null) {
			Debug.LogError (owner.name + " should have " + typeof(T).Name + "by" + gameObject.name);
		}
	}
}
