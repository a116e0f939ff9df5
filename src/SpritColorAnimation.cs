/*
 * Tints a sprite from a gradient as its AnimationTimer advances, taking the time from
 * timer.setTimer on each running frame or from SendUpdate. Init runs from Reset, OnValidate and
 * Start, so editor changes apply at once.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationTimer))]
[RequireComponent(typeof(SpriteRenderer))]
public class SpritColorAnimation : MonoBehaviour {

	private AnimationTimer timer;
	private SpriteRenderer renderer;
	private Material mat;

	private float setTimer;
	private float colorTime;

	public Gradient gradientColor;

	public enum MODE{
		Clamp,
		Loop,
		PingPong,
	}
	public MODE mode = MODE.Clamp;

	public enum SET_MATERIAL{
		SpriteDefault,
		SpriteAdd,
	}
	public SET_MATERIAL setMat = SET_MATERIAL.SpriteDefault;
	private SET_MATERIAL saveMat;

	public float mColorSpeed = 1f/4f;

	void Reset(){
		Init ();
	}

	void OnValidate(){

		Init ();
	}

	// Use this for initialization
	void Start () {

		Init ();
	}
	
	void Init(){
		if (!renderer) {
			renderer = GetComponent<SpriteRenderer> ();
			renderer.color = new Color (0.5f, 0.5f, 0.5f, 1f);
		}
		if (!timer) {
			timer = GetComponent<AnimationTimer> ();
		}
		// saveMat starts as SpriteDefault, so no material is assigned until setMat differs from
		// the last applied one.
		if (setMat != saveMat) {
			SetMaterial ();
		}
	}

	// Update is called once per frame
	void Update () {

		if (!timer.chackUpdate) {
			return;
		}

		setTimer = timer.setTimer;
		SetColor ();
	}

	// AnimationTimerから呼ばれる
	public void SendUpdate(float flame){
		setTimer = flame;
		SetColor ();
	}

	void SetMaterial(){
		
		switch (setMat) {
		case SET_MATERIAL.SpriteDefault:
			renderer.sharedMaterial = Resources.GetBuiltinResource<Material>("Sprites-Default.mat");
			DeleatMaterial();
			break;
		case SET_MATERIAL.SpriteAdd:
			// The additive material is an owned instance; the previous one is destroyed before mat
			// takes the new one, and OnDestroy frees it.
			Material add = new Material (Shader.Find ("Sprites/Sprites-BrendAdd"));
			renderer.material = add;
			DeleatMaterial();
			mat = add;
			break;
		}
		saveMat = setMat;
	}

	void OnDestroy(){
		DeleatMaterial ();
	}


	void DeleatMaterial(){
		if (!mat) {
			return;
		}

		Destroy(mat);
	}

	void SetColor(){
		switch (mode) {
		case MODE.Clamp:
			// mColorSpeed is seconds per pass: at 0.25, time 0.1 gives 0.4, and any time from 0.25
			// on holds at 1.
			colorTime = setTimer*(1f/mColorSpeed);
			if (colorTime >= 1f) {
				colorTime = 1f;
			}
			break;
		case MODE.Loop:
			// Keeps the fractional part: time 0.3 at speed 0.25 gives 1.2, so 0.2.
			colorTime = setTimer/mColorSpeed - Mathf.FloorToInt( setTimer/mColorSpeed );
			if (colorTime >= 1f) {
				colorTime = 0f;
			}
			break;
		case MODE.PingPong:
			// Sine keeps the value between 0 and 1, with a period of 2π times mColorSpeed, about
			// 1.57 s at 0.25.
			colorTime = Mathf.Sin (setTimer*(1f / mColorSpeed)) * 0.5f + 0.5f;
      break;
		}
		renderer.color = gradientColor.Evaluate (colorTime);
	}
}
