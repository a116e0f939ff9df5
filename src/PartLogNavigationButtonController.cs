/*
 * Shows one log navigation button's selected or unselected sprite; a disabled button is the
 * current choice and stays on the selected sprite.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class PartLogNavigationButtonController : MonoBehaviour {

	public Sprite selected;
	public Sprite unSelected;
	private SpriteRenderer spriteRenderer;
	public bool isEnable = true;

	private void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Enable() {
		isEnable = true;
		spriteRenderer.sprite = unSelected;
	}

	public void Disable() {
		isEnable = false;
		spriteRenderer.sprite = selected;
	}

	/// <summary>
	/// Press and hover swap sprites only while the button is enabled, so they cannot overwrite the
	/// selected look; a press also plays the click sound.
	/// </summary>
	private void OnPress(bool pressed) {
		if(! isEnable) return;
		if(pressed) {
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
			spriteRenderer.sprite = selected;
		} else {
			spriteRenderer.sprite = unSelected;
		}
	}

	private void OnHover(bool isOver) {
		if(! isEnable) return;
		if(isOver) {
			spriteRenderer.sprite = selected;
		} else {
			spriteRenderer.sprite = unSelected;
		}
	}
}
