/*
 * The 3D counterpart of the 2D controller: a camera ray at most 10 world units long picks the
 * pressed object, which then receives OnPress, OnClick and OnDrag.
 */
using UnityEngine;

public class MyTouchEventController : MonoBehaviour {
	GameObject target;		//  ドラッグ中のオブジェクト

	void Update () {
		//  マウスのボタンを押し下げた時
		if (Input.GetMouseButtonDown(0))
		{
			target = null;
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			var hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit, 10f))
			{
				target = hit.collider.gameObject;      //  アタッチしたGameObjectを取得                
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);                // send message
			}
		}
		//  ボタンを押し上げた時
		else if (Input.GetMouseButtonUp(0))
		{              
			if ( target == null){
				return ;
			}
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			var hit = new RaycastHit();
			//  押し下げたオブジェクトと同じオブジェクトだった時
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			// OnClick needs the release ray to hit the same object within 10 units; OnPress(false)
			// is sent either way.
			if (Physics.Raycast(ray, out hit, 10f) &&target == hit.collider.gameObject){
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
			target.SendMessage("OnDrag", (Vector2)Input.mousePosition,SendMessageOptions.DontRequireReceiver);            
		}
	}

}
