/*
 * On Start, asks the sprite factory singleton for the sprite matching type and id, and puts it on
 * this object's Image when the callback returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardLoader : MonoBehaviour {

	public EnumSpriteType type;
	public string id;

	// Use this for initialization
	void Start () {
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite (type, id, (UnityEngine.Sprite sprite) => {
			GetComponent<Image> ().sprite = sprite;
		});
	}
	
}
