/*
 * Builds a per-object effect material from one of nine Effect/ shaders and animates its parameters
 * over time, in play and, through ExecuteInEditMode, in the editor. Start finds the sibling
 * EffAnimationScript. InitShader then picks the shader from shaderName, CreatMaterial sets
 * textures, color and render queue, and the Init helpers capture starting UV offsets and set the
 * flags that Update reads. On each Update that the component's ChackUpdate allows, the enabled
 * curves are evaluated at its setTimer and written into mat, and a sprite-sheet offset can also
 * step on a timer.
 */
using UnityEngine;

//! シェーダーアニメーション
[ExecuteInEditMode]
public class EffShaderAnmScript : MonoBehaviour
{
	public bool setTextureFlag;
	public bool setAddTexFlag;
	public bool setCubeTexFlag;

	/// <summary>
	/// Holds the copy made by CreatMaterial. When mat equals it, the copy already exists, so a
	/// second InitShader call reuses it instead of copying again.
	/// </summary>
	private Material ownMat;

	//! 定義 : シェーダー列挙
	public enum SHADER_NAME
	{
		BLAND,		//!< 通常シェーダー
		ADD,		//!< 加算シェーダー
		SUB,		//!< 減算シェーダー
		ADDLIGHT,	//!< 特殊加算ライティングシェーダー
		RIM,		//!< リムシェーダー
		CUBE,		//!< キューブシェーダー
		BLANDOFF,   //!< カシゲブレンドシェーダー
		ADDLIGHTOFF,//!< カシゲ特殊加算ライティングシェーダー
		CUBE_ALPHA, //!< カシゲキューブシェーダー
	}

	//! スクリプト参照
	private EffAnimationScript aSc;							

	//! マテリアル
	public Material mat;						

	//! テクスチャ
	public Texture tex;
	public Cubemap cubeTex;
	public Texture addTex;
	public bool renderQueueFlag;
	public int renderQueue;
	public Color matColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public float offsetUV_x;
	public float offsetUV_y;
	public float addOffsetUV_x;
	public float addOffsetUV_y;
	public bool alphaFlag=true;

	//トグル切替表示（カーブ使用変更）
	public bool addStr_Toggle;					//!< 加算するかどうか（エディタUI表示用）
	public float addStr_Editor;					//!< 加算量（エディタUI表示用）
	public bool addWhite_Toggle;				//!< 白光り合成
	public float addWhite_Editor;				//!< 白光り量

	//! カーブ
	public AnimationCurve curveAddStr = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));	//!< 加算カーブ
	public AnimationCurve curveAddWhite = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));	//!< 白光りカーブ
	public AnimationCurve curveUVOffset_x = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));	//!< UV_xカーブ
	public AnimationCurve curveUVOffset_y = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));	//!< UV_yカーブ
	public AnimationCurve curveAddLightUVOffset_x = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));	//!< 点光源UV_xカーブ
	public AnimationCurve curveAddLightUVOffset_y = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));	//!< 点光源UV_yカーブ
	public AnimationCurve curveRimRange = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));	//!< Rim範囲カーブ
	public AnimationCurve curveRimPow = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));		//!< Rim強さカーブ


	//! UV系(外部取込)
	public SHADER_NAME shaderName;					//!< シェーダー列挙ステート

	private float addStr;							//!< 加算量
	public bool addStr_flag;						//!< 加算する

	private float addWhite;							//!< 強発光
	public bool addWhite_flag;						//!< 加算する

	/// <summary>
	/// Offset captured from the material at init. An axis whose u/v flag is off keeps this value
	/// while the other axis follows its curve.
	/// </summary>
	public Vector2 getMatOffsetUV;					//!< マテリアル：現在UV取得バッファ
	private float matOffsetUV_x;					//!< マテリアル：取得
	private float matOffsetUV_y;					//!< マテリアル：取得
	public bool matuvOffset_Flag;					//!< マテリアル：UV計算開始フラグ
	public bool matOffsetUV_u_Flag;					//!< マテリアル：UV_U計算
	public bool matOffsetUV_v_Flag;					//!< マテリアル：UV_V計算

	public bool changeUVFlag;						//!< コマ撮りアニメ用：スイッチ
	public int _textuerNum_x;						//!< コマ撮りアニメ用：X個数
	public int _textuerNum_y;						//!< コマ撮りアニメ用：Y個数
	public float _uvMove_x;							//!< コマ撮りアニメ用：X移動量
	public float _uvMove_y;							//!< コマ撮りアニメ用：Y移動量
	public float _startUV_x;						//!< コマ撮りアニメ用：init_X座標
	public float _startUV_y;						//!< コマ撮りアニメ用：init_Y座標
	private Vector2 saveUVOffset;					//!< コマ撮りアニメ用：UV計算
	/// <summary>
	/// Current cell, counted from 1 along x and then y. Reaching _textuerNum_x moves on to the next
	/// row.
	/// </summary>
	private int count_x = 1;						//!< コマ撮りアニメ用：コマ撮りカウント_X（永遠ループさせない事）
	private int count_y = 1;						//!< コマ撮りアニメ用：コマ撮りカウント_Y（永遠ループさせない事）
	/// <summary>
	/// Seconds that must be exceeded between sheet steps, checked with a strict compare against
	/// delTimer.
	/// </summary>
	public float uvChangeSpeed=1;					//!< コマ撮りアニメ用：UV切替スピード
	private float delTimer;							//!< コマ撮りアニメ用：	カウントタイマー
	public bool loopUVNumFlag;						//!< コマ撮りアニメ用：ループフラグ


	public Vector2 getAddLightOffsetUV;		//!< 点光源：現在UV取得バッファ
	private float addLightOffsetUV_x;		//!< 点光源：UV_x
	private float addLightOffsetUV_y;		//!< 点光源：UV_y
	public bool   addLightuvOffset_Flag;	//!< 点光源：開始フラグ
	public bool   addLightOffsetUV_u_Flag;	//!< 点光源：UV_x計算
	public bool   addLightOffsetUV_v_Flag;	//!< 点光源：UV_y計算

	public bool rimRange_Flag;				//!< Rim範囲計算開始
	public bool rimPow_Flag;				//!< Rim強さ計算開始
	public float rimRange;					//!< Rim範囲
	public float rimPow;					//!< Rim強さ

	public void OnEnable()
	{

	}

	public void Awake()
	{

	}

	//! 初期化
	public void Start() 
	{
		// Without this sibling component, Update returns at once and no curve or sheet animation
		// runs, though the material is still built.
		aSc = this.gameObject.GetComponent<EffAnimationScript>();
		InitShader();
	}

	//! シェーダー生成：マテリアル生成＋パラメータ初期化
	public void InitShader()
	{
		// Every case builds the material first, because the Init helpers read offsets from mat.
		// RIM captures no UV offsets, and the two ADDLIGHT variants also capture the _AddTex
		// offset. The shader path only matters when no mat exists yet: an existing mat keeps its
		// own shader and just gets the texture and parameters.
		switch(this.shaderName) 
		{
		case SHADER_NAME.BLAND:
			CreatMaterial("Effect/eff_BlendShader");
			InitShader_MaterialOffsetUV();
			break;
		case SHADER_NAME.ADD:
			CreatMaterial("Effect/eff_AddShader");
			InitShader_MaterialOffsetUV();
			break;
		case SHADER_NAME.SUB:
			CreatMaterial("Effect/eff_SubShader");
			InitShader_MaterialOffsetUV();
			break;
		case SHADER_NAME.ADDLIGHT:
			CreatMaterial("Effect/eff_AddLightShader");
			InitShader_MaterialOffsetUV();
			InitShader_AddLight();
			break;
		case SHADER_NAME.RIM:
			CreatMaterial ("Effect/eff_RimShader");
			break;
		case SHADER_NAME.CUBE:
			CreatMaterial ("Effect/eff_CubeShader");
			InitShader_MaterialOffsetUV ();
			break;
		case SHADER_NAME.BLANDOFF:
			CreatMaterial("Effect/eff_BlendOffShader");
			InitShader_MaterialOffsetUV();
			break;
		case SHADER_NAME.ADDLIGHTOFF:
			CreatMaterial("Effect/eff_AddLightOffShader");
			InitShader_MaterialOffsetUV();
			InitShader_AddLight();
			break;
		case SHADER_NAME.CUBE_ALPHA:
			CreatMaterial ("Effect/eff_CubeAlphaShader");
			InitShader_MaterialOffsetUV ();
			break;

		default :
			break;
		}
	}
	//! マテリアル生成
	private void CreatMaterial(string shaderName)
	{
		// With no tex assigned no material is built, and the later material calls in Update depend
		// on mat being set by this step or assigned in the inspector. An inspector mat is replaced
		// on the renderer by a private copy, so the shared asset is never changed or destroyed.
		if(mat && mat != ownMat) {
			mat = new Material(mat);
			ownMat = mat;
			GetComponent<Renderer>().material = mat;
		}
		if(tex) {
			if(!mat) {
				// An existing mat is used through the private copy made above rather than replaced.
				mat = ownMat = new Material(Shader.Find(shaderName));
			}
			// _offsetUV_x and _offsetUV_y are shader floats set once here. The curve animations
			// move mainTextureOffset and the _AddTex offset instead.
			mat.mainTexture = tex;
			mat.SetColor("_Color", matColor);
			mat.SetFloat("_offsetUV_x", this.offsetUV_x);
			mat.SetFloat("_offsetUV_y", this.offsetUV_y);
			SubShaderParam();
			if(renderQueueFlag) {
				mat.renderQueue = renderQueue;
			}

			GetComponent<Renderer>().material = mat;
		}
	}

	//! シェーダー初期化処理
	private void SubShaderParam()
	{
		// Adds only the texture the chosen shader family uses: _AddTex for the ADDLIGHT pair, and
		// the cubemap as _EnvTex for the CUBE pair. Other shaders need nothing extra, and an unset
		// texture is skipped, leaving the material's current value.
		switch(this.shaderName) 
		{
		case SHADER_NAME.ADDLIGHT:
		case SHADER_NAME.ADDLIGHTOFF:
			if(addTex) {
				mat.SetTexture("_AddTex", addTex);
			}
			break;
		case SHADER_NAME.RIM:
			break;
		case SHADER_NAME.CUBE:
		case SHADER_NAME.CUBE_ALPHA:
			if(cubeTex) {
				mat.SetTexture("_EnvTex", cubeTex);
			}
			break;

		default :
			break;
		}
	}

	//!< マテリアル削除
	private void OnDestroy()
	{
		DeleatMaterial();
	}

	//!< マテリアル削除
	private void DeleatMaterial()
	{
		if(!mat) {
			return;
		}
		Destroy(mat);
	}

	//! マテリアル：UVパラメータ初期化
	private void InitShader_MaterialOffsetUV()
	{
		// Runs only if at least one axis is animated. It stores the material's current offset for
		// the other axis and turns on matuvOffset_Flag, which Update checks. mat must exist here.
		if(matOffsetUV_u_Flag || matOffsetUV_v_Flag) {
			getMatOffsetUV = mat.mainTextureOffset;
			getMatOffsetUV = mat.mainTextureOffset;
			matuvOffset_Flag = true;
		}
	}

	//! 点光源：UVパラメータ初期化
	private void InitShader_AddLight()
	{
		if(addLightOffsetUV_u_Flag || addLightOffsetUV_v_Flag) {
			getAddLightOffsetUV = mat.GetTextureOffset("_AddTex");
			addLightuvOffset_Flag = true;
		}
	}

	//! シェーダーコントロール
	void Update()
	{

		// Either guard skips the whole frame, leaving the material as last written.
		if(!aSc) {
			return;
		}
		if(!aSc.ChackUpdate()) {
			return;
		}

		// The blend, add, sub and BLANDOFF shaders get UV curves and sheet steps. The ADDLIGHT
		// pair also gets strength, white and _AddTex offset. RIM gets only rim curves, and the
		// CUBE pair gets sheet steps and rim curves. Each part runs only while its flag is set.
		switch(this.shaderName) 
		{
		case SHADER_NAME.BLAND:
		case SHADER_NAME.ADD:
		case SHADER_NAME.SUB:
		case SHADER_NAME.BLANDOFF:
			if(matuvOffset_Flag) {
				SetMatCurveOffsetUV();
			}
			if(changeUVFlag) {
				ChangeUV();
			}
			break;
			
		case SHADER_NAME.ADDLIGHT:
		case SHADER_NAME.ADDLIGHTOFF:
			if(matuvOffset_Flag) {
				SetMatCurveOffsetUV();
			}
			if(addStr_flag) {
				  Set_AddStrength();
			}
			if(addWhite_flag) {
				SetAddWhite();
			}
			if(addLightuvOffset_Flag) {
				SetAddLightCurveOffsetUV();
			}
			if(changeUVFlag) {
				ChangeUV();
			}
			break;
			
		case SHADER_NAME.RIM:
			if(rimRange_Flag) {
				SetRimRange();
			}
			if(rimPow_Flag) {
				SetRimPow();
			}
			break;
		case SHADER_NAME.CUBE:
		case SHADER_NAME.CUBE_ALPHA:
			if(changeUVFlag) {
				ChangeUV();
			}
			if(rimRange_Flag) {
				SetRimRange();
			}
			if(rimPow_Flag) {
				SetRimPow();
			}
			break;

		default :
			// Reached only by an int cast outside the enum, since all nine values have cases.
			Debug.Log("default");
			break;
		}

	}

	//! 加算
	private void Set_AddStrength () 
	{
		// The default curve runs from 0 at time 0 to 1 at time 1 and holds after that, so setTimer
		// 0.5 gives 0.5 and any time past 1 gives 1.
		this.addStr = this.curveAddStr.Evaluate(aSc.setTimer); 
		mat.SetFloat ("_AddStr", this.addStr);
	}

	//! 強発光
	private void SetAddWhite()
	{
		this.addWhite = this.curveAddWhite.Evaluate(aSc.setTimer); 
		mat.SetFloat ("_AddWhite", this.addWhite);
	}

	//! マテリアル：UVアニメ
	private void SetMatCurveOffsetUV()
	{
		// Example: u flag on, v flag off, curve x gives 0.25 and the captured offset is (0, 0.5),
		// so the offset becomes (0.25, 0.5). The default UV curves stay flat at 0.
		if(this.matOffsetUV_u_Flag) {			//UV_U計算開始
			this.matOffsetUV_x = this.curveUVOffset_x.Evaluate(aSc.setTimer);
		}
		else {									//UV_U計算しない
			this.matOffsetUV_x = this.getMatOffsetUV.x;
		}

		if(this.matOffsetUV_v_Flag) {			//UV_V計算開始
			this.matOffsetUV_y = this.curveUVOffset_y.Evaluate(aSc.setTimer);
		}
		else {									//UV_V計算しない
			this.matOffsetUV_y = this.getMatOffsetUV.y;
		}

		mat.mainTextureOffset = new Vector2(this.matOffsetUV_x, this.matOffsetUV_y);

	}

	//! 点光源：UVアニメ
	private void SetAddLightCurveOffsetUV()
	{
		if(this.addLightOffsetUV_u_Flag) {		//UV_U計算開始
			this.addLightOffsetUV_x = this.curveAddLightUVOffset_x.Evaluate(aSc.setTimer);
		}
		else {									//UV_U計算しない
			this.addLightOffsetUV_x = this.getAddLightOffsetUV.x;
		}

		if(this.addLightOffsetUV_v_Flag) {		//UV_V計算開始
			this.addLightOffsetUV_y = this.curveAddLightUVOffset_y.Evaluate(aSc.setTimer);
		}
		else {									//UV_V計算しない
			this.addLightOffsetUV_y = this.getAddLightOffsetUV.y;
		}

		mat.SetTextureOffset("_AddTex" , new Vector2(this.addLightOffsetUV_x, this.addLightOffsetUV_y));
	}

	//! Rim範囲
	private void SetRimRange()
	{
		this.rimRange = this.curveRimRange.Evaluate(aSc.setTimer); 
		mat.SetFloat ("_RimRange", this.rimRange);
	}

	//! Rim強さ
	private void SetRimPow()
	{
		this.rimPow = this.curveRimPow.Evaluate(aSc.setTimer); 
		mat.SetFloat ("_RimPow", this.rimPow);
	}

	//! コマ撮りアニメ
	private void ChangeUV()
	{
		// Trace for a 4 by 2 sheet: steps 1 to 3 move x by _uvMove_x (count_x goes 2, 3, 4). Step
		// 4 returns x to _startUV_x and lowers y by _uvMove_y for row 2. Steps 5 to 7 reach count
		// 4,2, the last cell. The first steps build on the offset the material already has, not on
		// _startUV.
		delTimer += Time.deltaTime;
		if(uvChangeSpeed < delTimer) {
			// The loop reset is checked before stepping, so with loopUVNumFlag the last cell stays
			// shown for one full interval and step 8 returns to the start cell.
			if(loopUVNumFlag && count_x * count_y == _textuerNum_x * _textuerNum_y) {
				// On loop the offset goes back to the first cell, shifted by 1 - _uvMove_y.
				saveUVOffset = new Vector2(_startUV_x, _startUV_y + (1 - _uvMove_y));
				count_x = 1;
				count_y = 1;
			} else if(count_x >= _textuerNum_x) {
				saveUVOffset = new Vector2(_startUV_x, mat.mainTextureOffset.y - _uvMove_y);
				count_x = 1;
				count_y++;
			} else {
				saveUVOffset = new Vector2(mat.mainTextureOffset.x + _uvMove_x, mat.mainTextureOffset.y);
				count_x++;
			}
			// Checked after the step, so the step that lands on the last cell is still applied
			// below, and the counters are not reset.
			if(count_x * count_y == _textuerNum_x * _textuerNum_y) {
				if(!loopUVNumFlag) {
					// Without loop, changeUVFlag is cleared and the frame stays as it is.
					changeUVFlag = false;
				}
			}
			mat.mainTextureOffset = saveUVOffset;
			// Leftover time is dropped, so with uvChangeSpeed 1 and frames of 0.3 s each step
			// comes after 1.2 s.
			delTimer = 0;
		}
	}
}
