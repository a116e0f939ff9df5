/*
 * On each frame that EffBase's ChackUpdate allows, picks a gradient color from the sibling
 * EffBase's setTimer and writes it to _Color on the EffShaderAnmation material. It runs in the
 * editor too and re-applies on inspector edits through OnValidate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffShaderColor : MonoBehaviour {
	public enum VCOLOR_LOOPMODE
	{
		クランプ,
		ループ,
		往復,
	}
	
	[HideInInspector]
	public EffBase              effBase;				//!< エフェクトベース取得
	[HideInInspector]
	public EffShaderAnmation    shaderSc;				//!< シェーダー取得
	public bool                 updateColorFlag;		//!< マテリアルカラー更新の有無

	public Gradient             gradientColor;			//!< グラデーションカラー
	private float               colorTime;				//!< グラデーション毎のカーブで区切られる時間
	public VCOLOR_LOOPMODE      vColorLoopMode;			//!< カーブの演算タイプ
	public float                mColorSpeed = (1f/4f);	//!< カーブの読みとりスピード


	void OnEnable()
	{
		if(!effBase) {
			effBase = this.gameObject.GetComponent<EffBase>();
			colorTime = 0;
		}
	}

	//! 初期化
	void Start () {
		// shaderSc is looked up only when updateColorFlag is on at Start, and Update returns while
		// it is missing.
		if(updateColorFlag) {
			shaderSc = this.gameObject.GetComponent<EffShaderAnmation>();
			colorTime = 0;
		}

	}
	// リアルタイム更新
	void Update () {
		if(!updateColorFlag) {
			return;
		}
		if(!effBase) {
			return;
		}
		if(!shaderSc) {
			return;
		}
		if(!effBase.ChackUpdate()) {
			return;
		}

		SetColor();
	}

	//! カラー操作
	public void SetColor()
	{
		if(!shaderSc.mat) {
			return;
		}

		// With mColorSpeed 0.25 and setTimer 0.3: the first mode gives 1.2, clamped to 1; the
		// second keeps the fraction 0.2; the third gives sin(1.2)*0.5+0.5, which always stays
		// within 0 to 1.
		switch(this.vColorLoopMode) {
		case VCOLOR_LOOPMODE.クランプ:
			colorTime = (effBase.setTimer*(1f/mColorSpeed));
			if(colorTime >= 1) {
				colorTime = 1;
			}
			break;
		case VCOLOR_LOOPMODE.ループ:
			colorTime = (effBase.setTimer/mColorSpeed) - (Mathf.FloorToInt(effBase.setTimer/mColorSpeed));
			if(colorTime >= 1) {
				colorTime = 0;
			}
			break;
		case VCOLOR_LOOPMODE.往復:
			colorTime = (Mathf.Sin(effBase.setTimer*(1f/mColorSpeed))*0.5f)+0.5f;
			break;
		}
		Color col = gradientColor.Evaluate(colorTime);
		if(shaderSc.mat) shaderSc.mat.SetColor("_Color", col);

	}

	private void OnValidate()
	{
		if(!shaderSc) {
			Start();
		}
		Update();
	}
}
