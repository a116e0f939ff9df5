/*
 * Plays an entrance animation each time the object is enabled, using DOTween: the object's
 * transform turns on Z from 180 to 20 degrees, its own Image and a background Image fade from
 * transparent to opaque, and a force field slides downward. Each property is reset before its
 * tween starts, so enabling the object again replays the same animation from the same starting
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Fugaku;

[RequireComponent(typeof(Image))]
public class BattleButton : MonoBehaviour
{
    [SerializeField]
    private CircleForceField m_ForceField = null;
    [SerializeField]
    private Image m_Background = null;

    /// <summary>
    /// Duration.
    /// アニメーションにかける総時間
    /// </summary>
    private float m_Duration = 5.0f;

    /// <summary>
    /// Raises the enable event.
    /// 表示されたときに呼ばれる
    /// </summary>
    void OnEnable()
    {
        Image myImage = this.GetComponent<Image>();

        //エフェクトの星を回転させる
        this.transform.localEulerAngles = new Vector3(0, 0, 180);
        this.transform.DOLocalRotate(new Vector3(0, 0, 20), m_Duration, RotateMode.Fast)
                      .SetEase(Ease.OutQuart);

        //画像をフェードイン
        myImage.color = new Color(1, 1, 1, 0);
        // Both fades take half of m_Duration, 2.5 s with the default 5, while the rotation and the
        // slide take the full time.
        myImage.DOFade(1, m_Duration * 0.5f).SetEase(Ease.InQuad);

        //フォースフィールドを移動させる
        m_ForceField.transform.localPosition = new Vector3(0, 0, 0);
        // The true argument snaps the position to whole units, and the slide ends 800 units below
        // the parent's origin.
        m_ForceField.transform.DOLocalMoveY(-800, m_Duration, true).SetEase(Ease.OutQuad);

        //背景をフェードイン
        m_Background.color = new Color(1, 1, 1, 0);
        m_Background.DOFade(1, m_Duration * 0.5f).SetEase(Ease.InQuad);
    }

}
