/*
 * Swaps the sprite for press and hover and plays a click sound, with "none" silencing it and an
 * empty name using the default click.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SpriteRenderer))]
public class SpritePressedImageButton : MonoBehaviour {

	private SpriteRenderer spriteRenderer;
	private Sprite nomal;
	public Sprite pressed;
	public Sprite hovered;
	
	public string soundEffectName = string.Empty;
	
	private void Awake()
	{
		this.spriteRenderer = this.GetComponent<SpriteRenderer>();
		
		// The sprite shown at Awake becomes the rest sprite restored after press or hover.
		if(nomal == null)
		{
			nomal = this.spriteRenderer.sprite;
		}
	}
	
	private void OnClick()
	{
		if(this.soundEffectName == "none")
		{
			return;
		}
		
		if(this.soundEffectName == string.Empty)
		{
			SoundManagerFacede.Instance.PlayClick();
		}
		else
		{
			SoundManagerFacede.Instance.PlayEffect(this.soundEffectName);
		}
	}

	/// <summary>
	/// Leaving press or hover always returns to the rest sprite.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			this.spriteRenderer.sprite = this.pressed;
		}
		else
		{
			this.spriteRenderer.sprite = this.nomal;
		}
	}
	
	private void OnHover(bool isOver)
	{
		if(isOver)
		{
			this.spriteRenderer.sprite = this.hovered;
		}
		else
		{
			this.spriteRenderer.sprite = this.nomal;
		}
	}

}
