/*
 * Turns left-button input into SendMessage calls on 2D colliders. A press picks the collider under
 * the pointer as target and sends OnPress(true). A release sends OnPress(false), plus OnClick if
 * the pointer is still over that object. Holding sends OnDrag with the screen position.
 */
using UnityEngine;

public class My2DTouchEventController : MonoBehaviour {
	GameObject target;        //  ドラッグ中のオブジェクト

	void Update() {
		//  マウスのボタンを押し下げた時
		if (Input.GetMouseButtonDown(0))
		{

			Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);
			target = null;
			if (collition2d)
			{
				target = collition2d.transform.gameObject;      //  アタッチしたGameObjectを取得                
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);                // send message
			}
		}
		//  ボタンを押し上げた時
		else if (Input.GetMouseButtonUp(0))
		{              
			if ( target == null){
				return ;
			}

			//  押し下げたオブジェクトと同じオブジェクトだった時
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collition2d = Physics2D.OverlapPoint(tapPoint); 
			// The release point is tested again, so letting go after dragging off the object sends
			// no OnClick.
			if (collition2d && target == collition2d.transform.gameObject){
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); 
			}
		}
		//  ドラッグした時
		else if (Input.GetMouseButton(0))
		{
			if ( target == null){
				return;
			}
			//  クリックしたオブジェクトに対してメッセージを送る
			Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);
			// OnDrag is sent only while the pointer is over some 2D collider, which need not be
			// target.
			if (collition2d)
			{
				target.SendMessage("OnDrag", (Vector2)Input.mousePosition,
					SendMessageOptions.DontRequireReceiver);
			}
		}
	}


}
