/*
 * Holds Inspector-assigned sprites; Get returns one by index and throws when out of range.
 */
using UnityEngine;

public class SpriteContainerController : MonoBehaviour {

    public Sprite[] spriteContainerController;
    
	public Sprite Get(int index)
	{
		return spriteContainerController[index];
	}

}
