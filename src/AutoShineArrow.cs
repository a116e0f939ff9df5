/*
 * Runs the same looping sprite flash as a standalone component, started automatically from Start.
 */
using UnityEngine;

public class AutoShineArrow : MonoBehaviour {
	SpriteRenderer spriteRenderer;

	void Start () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		// _EndTime is fixed at 1 before the loop begins; Flush then sweeps _NowTime from 0 to 0.8
		// each cycle.
		spriteRenderer.material.SetFloat("_EndTime", 1);
		FlashSprite();
	}

	public void FlashSprite() {
		iTween.ValueTo(gameObject,iTween.Hash("from", 0f, "to", 0.8f, "time", 0.6f,
		                                      "looptype", "loop", "onupdate", "Flush",
		                                      "oncomplete", "EndFlush"));
	}
	
	private void Flush(float value){
		spriteRenderer.material.SetFloat("_NowTime", value);
	}
	
	private void EndFlush(){
		spriteRenderer.material.SetFloat("_NowTime", 1);
	}
}
