/*
 * Starts one iTween MoveAdd on Start that moves the object by (x, y) given in the parent's local
 * space, using the chosen easing and loop type.
 */
using UnityEngine;

// 任意のオブジェクトを位置移動させるためだけのプログラム。
public class EasyTweenMove : MonoBehaviour
{
	public iTween.EaseType easeType;
	public iTween.LoopType loopTYpe;
	public float x;		//x方向への到着地
	public float y;		//y方向への到着地
	public float time;		//移動にかかる時間


	public void Start() {
		// The difference of two parent TransformPoint results turns the local offset into a
		// world-space vector that includes the parent's rotation and scale but not its position.
		Vector3 diffVec3 = transform.parent.TransformPoint(x,y,0) - transform.parent.TransformPoint(0,0,0);

		iTween.MoveAdd(gameObject,
		               iTween.Hash("x", diffVec3.x, "y", diffVec3.y, "time", time, "easeType", easeType, "loopType", loopTYpe, "isLocal", true)
		);
	}
}
