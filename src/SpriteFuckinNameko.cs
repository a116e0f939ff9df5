using UnityEngine;
using System.Collections;

public class SpriteFuckinNameko : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
	
  
	/// <summary>
	/// 右スタンプ押した際の処理
	/// </summary>
	void OnClick ()
	{
		// Squashes the stamp wide and flat, stretches it tall, then returns it to normal size.
		gameObject.transform.localScale = new Vector3 (2.0f, 0.5f, transform.position.z);

		iTween.ScaleTo (gameObject, new Hashtable { { "x", 1 },
			{ "y", 2 },
			{ "z", 1 },
			{ "time", 1.1f },
		});

		// The 1.1 delay starts this scale exactly when the stretch ends.
		iTween.ScaleTo (gameObject, new Hashtable { { "x", 1 },
			{ "y", 1 },
			{ "z", 1 },
			{ "time", 1.1f },
			{ "delay", 1.1f },
		});
	}
}
