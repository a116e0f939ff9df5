/*
 * At Start, sets the NGUI UIRoot to a fixed-size layout whose virtual height fits the manualWidth
 * by manualHeight design on the current screen. ratio is the screen height divided by the root's
 * virtual height, or 1 when there is no UIRoot.
 */
using UnityEngine;

/// <summary>
/// UIRootの自動設定を再現するスクリプト
/// </summary>
[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour
{
    private UIRoot uiRoot_;
    public int manualWidth = 720;
    public int manualHeight = 1280;
	/// <summary>
	/// 縦に対する拡大比率を返します。
	/// </summary>
	public float ratio{
		get{
			if (!uiRoot_){
				return 1f;
			}
			return Screen.height / (float)uiRoot_.manualHeight;
		}
	}

    void Awake()
    {
        uiRoot_ = GetComponent<UIRoot>();
    }

    void Start()
    {
        Calculate();
    }

    void Calculate()
    {
        if (!uiRoot_ || manualWidth <= 0 || manualHeight <= 0) return;
        int height = manualHeight;
        // On a screen narrower than the design, the height grows so the full width still fits. For
        // example, 1080x2400 gives 2400*720/(1080*1280)=1.25, so the height becomes 1600; wider
        // screens keep 1280.
        float ratio = (Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
        if (ratio > 1f) height = (int)(height * ratio);

        if (uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize) uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
        if (uiRoot_.manualHeight != height) uiRoot_.manualHeight = height;
        if (uiRoot_.minimumHeight > 1) uiRoot_.minimumHeight = 1;
        if (uiRoot_.maximumHeight < int.MaxValue) uiRoot_.maximumHeight = int.MaxValue;
    }
}
