/*
 * Tweens a target's scale with iTween to fixed hover sizes on press and back to the original sizes
 * on release, unless scaleEnable is off.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Scale")]

public class UIButtonScale : MonoBehaviour
{
	public GameObject tweenTarget;

	public float hoverSizeX;        // Size when the button is clicked
	public float hoverSizeY;
	public float hoverSizeZ;

	/// <summary>
	/// These are absolute scale values, not multipliers of the current scale.
	/// </summary>
	public float originalSizeX;
	public float originalSizeY;
	public float originalSizeZ;

	[HideInInspector]
    public bool scaleEnable = true;
	
    private void Start()
    {
    }

    void OnEnable() 
    {
    }
    
	void OnDisable()
    {
    }

    void OnPress (bool isPressed)
    {
		if (!scaleEnable)
			return;

        if (isPressed)
            iTween.ScaleTo (tweenTarget, iTween.Hash ("x", hoverSizeX, "y", hoverSizeY, "z", hoverSizeZ, "time", 0.3));
        else
            iTween.ScaleTo (tweenTarget, iTween.Hash ("x", originalSizeX, "y", originalSizeY, "z", originalSizeZ, "time", 0.3));
    }

    /// <summary>
    /// The public hover effects use a 0.01 second tween instead of 0.3; OffHoverEffect runs even
    /// when scaleEnable is false.
    /// </summary>
    public void OnHoverEffect()
    {
		if (!this.scaleEnable)
			return;

		iTween.ScaleTo (tweenTarget, iTween.Hash ("x", hoverSizeX, "y", hoverSizeY, "z", hoverSizeZ, "time", 0.01));
    }

    public void OffHoverEffect()
    {
        iTween.ScaleTo(tweenTarget, iTween.Hash("x", originalSizeX, "y", originalSizeY, "z", originalSizeZ, "time", 0.01));
    }

    void OnHover(bool isOver)
    {
    }

    void OnSelect(bool isSelected)
    {
    }
}
