/*
 * Spins this transform each frame about courseVec3 at courseVec3/roundTimeF degrees per second, so
 * (90,0,0) with roundTimeF 1 gives 90°/s. With needStop set, it halts after animTime seconds of
 * spinning, and Play restarts it.
 */
using UnityEngine;

// 回転させるためだけのプログラム
// 回転開始、回転軸、速さを指定できる
// ループの可、不可を指定可能

[ExecuteInEditMode]
public class EasyTweenLotate : MonoBehaviour {
	public bool autoLotate = true;

	public float roundTimeF = 1f;		// １周するのにかかる時間（数値が多いほど遅い）

	public Vector3 courseVec3 = new Vector3(90f,0f,0f);		// 回す方向軸
	public float animTime = 1f;		//動作時間
	public bool needStop;

	private float startTime;

	public void Play() {
		autoLotate = true;
		startTime = 0f;
	}

	void Update() {
		if (autoLotate) {
			float deltaTime = Time.deltaTime;
			this.transform.Rotate (courseVec3 * deltaTime / roundTimeF);

			if (needStop) {
				startTime += deltaTime;
				if (startTime > animTime) {
					autoLotate = false;
					startTime = 0f;
				}
			}
		}
	}
}
