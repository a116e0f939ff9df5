/*
 * Owns the effect layers: the "Effect" and "EffectHight" roots, found by name, plus a loading
 * overlay and a full-screen black panel, both built in Awake from Resources prefabs. Effects are
 * created through PrefabFactoryFacade under a root and tracked in nowShownEffect until Dismiss or
 * DismissAllEffect releases them. Loading display is handed to EffectLoadingController, and
 * lockLoading can block DismissLoading. AddFade starts a timed fade that FixedUpdate drives: the
 * black panel fades in, the callback runs, then it fades out over the same time and is
 * deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : SingletonMonoBehaviour<EffectManager> {

    /// <summary>
    /// エフェクトルート(表示第１階層)
    /// </summary>
    [HideInInspector]
    public GameObject effect;
    /// <summary>
    /// ハイエフェクトルート(表示第２階層)
    /// </summary>
    [HideInInspector]
    public GameObject effectHight;
    /// <summary>
    /// ローディングルート(表示第３階層)
    /// </summary>
    private GameObject loading;
    /// <summary>
    /// エフェクト全体のクリック判定のオンオフ
    /// </summary>
    public BoxCollider boxCollider;
    /// <summary>
    /// ローディング停止
    /// </summary>
    public bool lockLoading;

    
    /// <summary>
    /// Every effect created through the Show overloads is added here.
    /// </summary>
    public List<GameObject> nowShownEffect = new List<GameObject>();
    public EffectLoadingController loadingController;

	protected override void Awake(){
        // Both prefabs below are parented to this root, so a scene without "Effect" fails here in
        // Awake.
        effect = GameObject.Find ("Effect");
        effectHight = GameObject.Find("EffectHight");
        #region Load loading
        if (loading == null) {
	        GameObject loadingBase = Resources.Load<GameObject> ( "Prefab/EffectLoading" );
	        this.loading = (GameObject)Instantiate ( loadingBase);
	        this.loading.transform.parent = effect.transform;
	        this.loading.transform.localPosition = new Vector3 ( 0 , 0 , -300);
	        this.loading.transform.localRotation = Quaternion.identity;
	        this.loading.transform.localScale = new Vector3 ( 1,1,1);

	        this.loadingController = this.loading.GetComponent<EffectLoadingController>();
            // Started as soon as it is created; SystemBuilder later calls StartWard on this same
            // controller.
            this.loadingController.StartLoadingWithoutWord();
        }
        #endregion
        #region Load black
        if (this.black == null) {
			GameObject prefab = Resources.Load<GameObject> ( "Prefab/PartBlack" );
			this.black = (GameObject)Instantiate ( prefab );
			this.black.transform.parent = this.effect.transform;
			// Placed at local z -900 under the effect root, while the loading overlay sits at
			// -300.
			this.black.transform.localPosition = new Vector3 ( 0 , 0 , -900);
			this.black.transform.localRotation = Quaternion.identity;
			this.black.transform.localScale = new Vector3 (1,1,1);
			IxdaLixUtil.FadeZelo ( this.black );
			// The panel starts faded and hidden; only AddFade activates it.
			this.black.SetActive ( false );
		}
		#endregion
	}

    /// <summary>
    /// 指定したPrefabを表示する
    /// </summary>
    /// <param name="prefabName">エフェクトのPrefab名</param>
    /// <param name="onFinish">Auto削除する場合は終了時に呼び出されるメソッドを追加</param>
    /// <returns>表示したエフェクトのインスタンス</returns>
    public GameObject ShowEffect(string prefabName , DelegateList.OnFinish onFinish = null) {
        // prefabを読み込む
        GameObject effect = this.Show(prefabName);
        // 終了時の挙動があれば追加する
        if (onFinish != null)
        {
            // The prefab must carry an EffectController; otherwise GetComponent returns null and
            // this line throws.
            effect.GetComponent<EffectController>().SetOnFinish(onFinish);
        }
        return effect;
    }

    /// <summary>
    /// エフェクトを全ておいて無効に出来る
    /// 選択肢の時に使っている
    /// </summary>
    public void DisableClick()
    {
        // The collider is looked up on the effect root on every call. If there is none, one of
        // size 720x1280x1 is added. Enabling it is how clicks are disabled, and EnableClick turns
        // it off again.
        this.boxCollider = effect.GetComponent<BoxCollider>();
        if( this.boxCollider == null )
        {
            this.boxCollider = effect.AddComponent<BoxCollider>();
            this.boxCollider.size = new Vector3(720,1280f,1);    
        }
        this.boxCollider.enabled = true;
    }
    /// <summary>
    /// エフェクトを全ておいて有効に出来る
    /// 選択肢の時に使っている
    /// </summary>
    public void EnableClick()
    {
        // If DisableClick has never run and nothing was assigned in the inspector, this does
        // nothing.
        if (this.boxCollider != null)
        {
            this.boxCollider.enabled = false;
        }
    }
    /// <summary>
    /// ローディング表示開始
    /// ローディング中にアクセスしても大丈夫
    /// </summary>
    /// <param name="callBack">呼び出す関数</param>
    public GameObject ShowLoadingWithAnim(System.Action callBack ) {
        // When loading is already shown the callback runs at once, so a second request never
        // restarts the animation; one that is closing is shown again.
        if (this.loading.activeSelf && this.loadingController.showing) {
            callBack.Invoke();
            return this.loading;
        }

        this.loading.SetActive (true);
        this.loadingController.StartLoadingWithAnim (callBack);
		return this.loading;
	}
    /// <summary>
    /// ローディング表示開始
    /// ローディングを直ぐ終了しても大丈夫
    /// </summary>
    /// <param name="callBack"></param>
    public GameObject ShowLoadingWithoutAnim(System.Action callBack) {
        // Same guard as ShowLoadingWithAnim. callBack is invoked directly, so it must not be null
        // on this path.
        if (this.loading.activeSelf && this.loadingController.showing)
        {
            callBack.Invoke();
            return this.loading;
        }

        this.loading.SetActive(true);
        this.loadingController.StartLoadingWithoutAnim(callBack);
        return this.loading;
    }

	/// <summary>
	/// ローディング終了
	/// </summary>
	public void DismissLoading(){
		// While lockLoading is true, any number of DismissLoading calls leave the loading overlay
		// in place.
		if (this.lockLoading) {
			return;
		}
		this.loadingController.DismissLoading ();
	}

	public void Dismiss( GameObject prefab) {
		if (this.nowShownEffect.Contains ( prefab)) {
			this.nowShownEffect.Remove ( prefab);
		}
        // The instance is released even if it was not in nowShownEffect.
        SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release(prefab);
    }

	public void DismissAllEffect() {
		foreach (GameObject inst in this.nowShownEffect) {
			if (inst != null) {
				SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Release (inst);
			}
		}
		// Cleared after the loop because removing items during foreach would throw.
		this.nowShownEffect.Clear ();
	}

    /// <summary>
    /// specified effect
    /// 指定したPrefabを表示する(suffixなし）Goodなど
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="depth"></param>
    /// <returns></returns>
    public GameObject Show(string prefabName, int depth = 1){
		var inst = this.Show( prefabName , this.effect );
		// Each depth step moves the instance 10 units toward negative z: depth 1 gives z 0 and
		// depth 3 gives z -20.
		inst.transform.SetLocalPositionZ ( -10 * (depth - 1));
		return inst;
	}

	public GameObject ShowHight( string prefab) {
		return this.Show (prefab, this.effectHight);
	}

    /// <summary>
    /// エフェクトを表示する
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
	public GameObject Show(string prefabName, GameObject parent){

        // Every Show overload and ShowHight pass through here, so all of them are tracked.
        var inst = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(prefabName, parent);
        nowShownEffect.Add(inst);
			return inst;
	}

	private GameObject black;
	private float eTime = 0f;
	/// <summary>
	/// Length in seconds of each half of the fade; the full cycle lasts twice this.
	/// </summary>
	private float blackTime;
	private System.Action blackCallBack;

	/// <summary>
	/// Non-null only while a fade is running; FixedUpdate does nothing otherwise.
	/// </summary>
	private GameObject target;
	public bool isShownLoading(){
		if (loading.activeSelf) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// With time 1.0: at eTime 0.5 alpha is 0.5. The first step at or past 1.0 sets alpha to 1 and
	/// runs the callback once. After that, eTime 1.5 gives alpha 0.5, and past 2.0 the panel hides.
	/// With time 0 the fade-out ratio divides by zero to infinity, so the panel hides at once. With
	/// a null callback, the fade-out follows the fade-in directly.
	/// </summary>
	void FixedUpdate() {
		if (this.target != null) {
			this.eTime += Time.deltaTime;
			if (this.eTime < blackTime) {
				float alfa = this.eTime / this.blackTime;
				SetAlfa ( alfa );
			} else if (this.blackCallBack != null) {
				SetAlfa (1.0f);
				blackCallBack.Invoke ();
				this.blackCallBack = null;
			}else {
				float alfa = ( this.eTime - this.blackTime ) / this.blackTime;
				if (alfa > 1.0f ) {
					SetAlfa (0f);
					this.target.SetActive ( false );
					this.target = null;
				} else {
					SetAlfa (1.0f - alfa);
				}
			}
		}
	}

	public void SetAlfa(float alfa ) {

		Color alfaColor = new Color(1, 1, 1, alfa);
		// Sets the _Color alpha on every material of every renderer under the black panel, leaving
		// RGB white.
		foreach ( Renderer rend in this.black.GetComponentsInChildren<Renderer> () ) {
			for (int j = 0; j < rend.materials.Length; j++) {
				rend.materials[j].SetColor (iTween.NamedValueColor._Color.ToString(), alfaColor);
			}
		}
	}

	public void AddFade(float time , System.Action callBack) {
		this.blackTime = time;
		// Starting a new fade overwrites a callback that has not run yet, so that earlier callback
		// is never invoked.
		this.blackCallBack = callBack;
		this.target = black;
		this.eTime = 0.0f;
		target.SetActive (true);
	}
}
