using UnityEngine;

/// <summary>
/// 処理に使うDelegateをまとめたファイル
/// </summary>
public class DelegateList : MonoBehaviour
{
    /// <summary>
    /// 取得されるタイミングが遅い場合にコールバック
    /// </summary>
    public delegate GameObject GetTargetAnchor();

    /// <summary>
    /// 画面遷移などの影響を受けた場合、すぐに行う処理
    /// </summary>
    public delegate void OnFinish();

    /// <summary>
    /// Receives the loading object once it is ready.
    /// </summary>
    public delegate void OnFinishLoad(GameObject loading);

    /// <summary>
    /// いいえ処理
    /// </summary>
    public delegate void OnNo();

    /// <summary>
    /// はい処理
    /// </summary>
    public delegate void OnYes();

    /// <summary>
    /// 情報が取れた時のコールバック
    /// </summary>
    /// <param name="success"></param>
    /// <param name="result"></param>
    public delegate void OnFinishNetwork(bool success, string result);

    /// <summary>
    /// ダメージが入った際の処理
    /// </summary>
    /// <param name="damage">入っている値</param>
    /// <param name="attribute">属性</param>
    public delegate void OnDamage(float damage, EnumAttribute attribute);

    /// <summary>
    /// ダメージが入った際の処理
    /// </summary>
    /// <param name="damage">入っている値</param>
    /// <param name="attribute">属性</param>
    /// <param name="target">ダメージを受けた対象</param>
    public delegate void OnDamage2(float damage, EnumAttribute attribute, CharactorBaseModel target);

    /// <summary>
    /// キャラが死んだ時に行う処理
    /// </summary>
    public delegate void OnDie();

    /// <summary>
    /// アプリ内課金で購入した際のコールバック
    /// </summary>
    /// <param name="purchaseId">商品ID</param>
    public delegate void OnPurchase(string purchaseId);

    /// <summary>
    /// 復活時などに行う処理
    /// </summary>
    public delegate void OnRecovery();

    /// <summary>
    /// 次に移動先が決まった際の処理
    /// </summary>
    public delegate void OnNext();

    /// <summary>
    /// 閉じるの時の処理
    /// </summary>
    public delegate void OnClose();
}
