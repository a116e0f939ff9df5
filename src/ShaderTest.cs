/*
 * Flashes the sprite's shader: on enable it sets fixed parameters and tweens _NowTime from 0 to
 * 0.9 over half a second, then sets it to 2 when done.
 */
using UnityEngine;

public class ShaderTest : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;

	private void OnEnable()
	{
		this.spriteRenderer = base.gameObject.GetComponent<SpriteRenderer>();
		this.FlashSprite(true);
		this.spriteRenderer.material.SetFloat("_EndTime", 1f);
		this.spriteRenderer.GetComponent<Renderer>().material.SetFloat("_EffectAmount", 0.5f);
	}

	public void FlashSprite(bool critical)
	{
		// iTween calls Flush and EndFlush by method name, so renaming them breaks the flash.
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			0.9f,
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.easeInOutCubic,
			"onupdate",
			"Flush",
			"oncomplete",
			"EndFlush"
		}));
	}

	private void Flush(float value)
	{
		this.spriteRenderer.material.SetFloat("_NowTime", value);
	}

	private void EndFlush()
	{
		this.spriteRenderer.material.SetFloat("_NowTime", 2f);
	}
}
