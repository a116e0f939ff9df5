/*
 * Forwards a button press to the owning IClosable's Close method.
 */
using UnityEngine;

public class PartClose : IxdaLixPartableBehaviour<IClosable> {

	public void Button(){
		this.owner.Close ();
	}
}
