/*
 * Builds the app's system objects at startup. Build stores a callback and starts BuildCoroutine,
 * which launches one AddSystemCoroutine per system prefab in a fixed order, one frame apart. Each
 * loads Prefab/<name> from Resources, parents the new instance under this object, waits a frame
 * and reports the name through the callback. The sub-coroutines are started, not awaited, so the
 * fixed order only sets when each one starts.
 */
using UnityEngine;
using System.Collections;

public class SystemBuilder : SingletonMonoBehaviour<SystemBuilder> {

	public delegate void OnBuildSysten(string systemName);
	/// <summary>
	/// A single callback shared by all pending coroutines; calling Build again replaces it for
	/// every one of them.
	/// </summary>
	private OnBuildSysten onBuildSysten;
	public void Build(OnBuildSysten onBuildSysten){
		this.onBuildSysten = onBuildSysten;
		StartCoroutine ( BuildCoroutine() );
	}
    /// <summary>
    /// システム作成コルーチン
    /// 最重要なことを一番はじめに
    /// 描画関係とかは一番最後に描いた方がスムーズ
    /// </summary>
    /// <returns>The coroutine.</returns>
	public IEnumerator BuildCoroutine(){
        //performance manger
        //リゾルーション
        PerformanceManager.Init();
        // Each yield gives one frame between steps.
        yield return null;

        //セーブ関係
        StartCoroutine ( AddSystemCoroutine("SystemStorage") );
        yield return null;
        //セーブ関係からリゾルーションを変更
        StartCoroutine(PerformanceManager.ChangeResolution(false));
        yield return null;

        // An extra frame before the view systems start.
        yield return null;

        //画面
        StartCoroutine ( AddSystemCoroutine("SystemView") );
        yield return null;

        //UI
        StartCoroutine ( AddSystemCoroutine("SystemFactory") );
        yield return null;

        //TTS
        StartCoroutine( AddSystemCoroutine("SystemTextToSpeechManager"));
        yield return null;

        //サウンド
        StartCoroutine ( AddSystemCoroutine("SystemSound") );
        yield return null;

        // Loadingエフェクト
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.StartWard();

        //通信
        StartCoroutine ( AddSystemCoroutine("SystemNetwork") );
        yield return null;
        //解析
        StartCoroutine ( AddSystemCoroutine("SystemAnalytics") );
        yield return null;
        //Ad
        StartCoroutine ( AddSystemCoroutine("SystemAd") );
        yield return null;

        //状態遷移
        StartCoroutine ( AddSystemCoroutine("SystemProsess") );
        yield return null;
        //コンテナ
        StartCoroutine ( AddSystemCoroutine("SystemContainer") );
        yield return null;
        //キーハンドラー
        StartCoroutine ( AddSystemCoroutine("SystemKey") );
        yield return null;
        StartCoroutine ( AddSystemCoroutine("SystemWebView") );
    }
    /// <summary>
    /// システム作成コルーチン
    /// </summary>
    /// <returns>The system coroutine.</returns>
    /// <param name="prefabName">Prefab name.</param>
	public IEnumerator AddSystemCoroutine(string prefabName){
        // プレハブをロード
		GameObject prefabObject = Resources.Load<GameObject> ( "Prefab/" + prefabName );
        yield return null;
		// A missing prefab is logged and the coroutine ends without invoking the callback for that
		// name.
		if (prefabObject == null) {
			Debug.LogError ( "failed to load prefab:" + prefabName );
			yield break;
		}

        // シーンに読み込んで、子オブジェクトにする
		GameObject inst = (GameObject)Instantiate ( prefabObject );
		inst.transform.parent = this.gameObject.transform;
        // 挿入できるまで待つ
        yield return null;

        // コールバック呼んで、どれを読み込んだか知らせる
		onBuildSysten.Invoke(prefabName);
        
    }




}
