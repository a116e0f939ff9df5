/*
 * Flips a stored on/off flag on click, swaps the sprite to match and tells a single listener; the
 * flag defaults to on.
 */
using UnityEngine;

public class IxdaLixViewToggleButton : MonoBehaviour {
	public Sprite onSprite;
	public Sprite offSprite;

	public string keyString;

	public SpriteRenderer spriteRenderer;
	
	public delegate void OnChangeToggleListner(bool isOn);
	
	private OnChangeToggleListner onChangeToggleListner;
	
	private bool isOn = true;

	public void Start()
	{
		this.isOn = GameFlagDao.GetInst ().GetFlag (keyString, true);
		UpdateToggleButton ();
	}

	public void AddOnChangeToggleListner(OnChangeToggleListner onChangeToggleListner)
	{
		this.onChangeToggleListner = onChangeToggleListner;
	}

	/// <summary>
	/// Does not redraw; call UpdateToggleButton afterwards to change the sprite.
	/// </summary>
	public void SetOn(bool isOn)
	{
		this.isOn = isOn;
	}

	public void UpdateToggleButton()
	{
		if(isOn)
		{
			spriteRenderer.sprite = onSprite;
		}
		else
		{
			spriteRenderer.sprite = offSprite;
		}
	}

	/// <summary>
	/// Saving comes before the redraw and before the listener is told.
	/// </summary>
	public void OnClick()
	{
		isOn = !isOn;
		GameFlagDao.GetInst ().SetFlag (keyString, isOn);
		UpdateToggleButton ();
		if (onChangeToggleListner != null) {
			onChangeToggleListner(isOn);
		}
	}
}
