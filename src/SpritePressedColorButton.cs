/*
 * Tints a sprite for press and hover and plays a click sound; all of this is ignored while
 * disabled.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider))]
public class SpritePressedColorButton : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;

	public Color nomal = new Color(1, 1, 1, 1);
	public Color press = new Color(0.2f, 0.2f, 0.2f, 1);
	public Color hover = new Color(0.6f, 1f, 0.2f, 1);
	
	/// <summary>
	/// "none" silences the click, an empty name plays the default click sound, and any other name
	/// plays that effect.
	/// </summary>
	public string soundEffectName = string.Empty;

	private bool isEnable = true;

	public void Enable()
	{
		this.isEnable = true;
	}

	/// <summary>
	/// Disabling leaves the current tint in place.
	/// </summary>
	public void Disable()
	{
		this.isEnable = false;
	}

	/// <summary>
	/// Caches the renderer that RequireComponent guarantees.
	/// </summary>
	private void Awake()
	{
		this.spriteRenderer = this.GetComponent<SpriteRenderer>();
	}

	private void OnClick()
	{
		if(!this.isEnable)
		{
			return;
		}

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

	private void OnPress(bool pressed)
	{
		if(!this.isEnable)
		{
			return;
		}

		// Releasing a press restores the normal color even while the pointer still hovers.
		if(pressed)
		{
			this.spriteRenderer.color = this.press;
		}
		else
		{
			this.spriteRenderer.color = this.nomal;
		}
	}

	private void OnHover(bool isOver)
	{
		if(!this.isEnable)
		{
			return;
		}

		if(isOver)
		{
			this.spriteRenderer.color = this.hover;
		}
		else
		{
			this.spriteRenderer.color = this.nomal;
		}
	}
}
