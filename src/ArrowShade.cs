/*
 * Drives a looping shader flash on this object's sprite. It feeds tweened values into the
 * material's _NowTime property.
 */
using UnityEngine;

public class ArrowShade : MonoBehaviour {
	SpriteRenderer spriteRenderer;

	void OnEnable() {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		spriteRenderer.material.SetFloat("_EndTime", 1);
	}

	public void FlashSprite(bool critical) {
		// iTween calls Flush by name with each value from 0 to 0.8, restarting every 0.6 seconds.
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
