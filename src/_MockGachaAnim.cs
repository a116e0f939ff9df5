/*
 * Holds a card gacha controller and a card id set in the editor, and its Start does nothing.
 */
using UnityEngine;

public class _MockGachaAnim : MonoBehaviour {

	public CardGachaController target;
	public int cardId;

	void Start () {
	}
	

}
