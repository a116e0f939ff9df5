/*
 * Shows a tutorial speech box with an optional pointing finger and reports back when it closes. A
 * Set method fills the text, sizes the backdrop and grows and fades in the box and finger over 0.3
 * s, and only then marks the box as shown, so Tap and the OK buttons do nothing before that.
 * Closing runs Hide, which shrinks the box and after 0.3 s calls OnFinish, which stops the finger
 * tween and invokes the caller's callback.
 */
using UnityEngine;

public class EffectTutorialController : MonoBehaviour {
	Animation anim;
	public TextMesh textMesh;
	System.Action onFinish;
	public GameObject textback;
	public GameObject tutorialGroup;
	public GameObject box;
	public GameObject okButton;
	public GameObject finger;
	public GameObject fingerImage;
	public GameObject tapLimmiter;
	public GameObject clickLimitter;
	public GameObject oko1;
	public GameObject oko2;
	/// <summary>
	/// While true, Hide leaves the finger image and its tween untouched, so the finger stays across
	/// boxes.
	/// </summary>
	private bool lockFinger = false;

	bool isShown = false;

	public void LockFinger(bool islock) {
		lockFinger = islock;
	}

	public void ChangeOko1() {
		oko1.SetActive(true);
		oko2.SetActive(false);
	}

	public void ChangeOko2() {
		oko1.SetActive(false);
		oko2.SetActive(true);
	}

	public void SetY(float localPosition) {
		textMesh.transform.SetLocalPositionY(localPosition);
	}

	public void ButtonOk() {
		if (!isShown) {
			return;
		}
		// Restores normal time flow before closing.
		Time.timeScale = 1.0f;
		isShown = false;
		Hide();
	}

	void OnFinish() {
		isShown = false;
		TweenFacade.Stop(finger);
		onFinish();
	}

	/// <summary>
	/// Delegates to ButtonOk, so it also resets Time.timeScale.
	/// </summary>
	public void OkButton() {
		if (!isShown) {
			return;
		}
		ButtonOk();
	}

	void Awake() {
		anim = GetComponent<Animation>();
		// Box and finger start at zero scale, which the Set tweens grow back to 1.
		box.transform.localScale = new Vector3(0, 0, 0);
		IxdaLixUtil.FadeZelo(box);
		fingerImage.transform.localScale = new Vector3(0, 0, 0);
		IxdaLixUtil.FadeZelo(fingerImage);
	}

	public void Set(Tutorial tutorial, System.Action onFinish) {
		string animId = tutorial.animationId;
		// An animation id of "0" plays the default clip t1_def instead.
		if (animId != "0") {
			anim.Play(tutorial.animationId);
		} else {
			anim.Play("t1_def");
		}
		textMesh.text = tutorial.text;
		this.onFinish = onFinish;
		// Backdrop height follows the line count: 3 lines give y scale 1.66 + 3 × 0.315 = 2.605
		// and y position 30.
		int lineLength = tutorial.text.Split('\n').Length;
		textback.transform.SetLocalScaleY(1.66f + lineLength * 0.315f);
		textback.transform.SetLocalPositionY(lineLength * 10);
		// tutorial.position is offset by 640.
		tutorialGroup.transform.SetLocalPositionY(tutorial.position + 640);
		
		iTween.ScaleTo(box, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutBack));
		iTween.FadeTo(box, 1, 0.3f);
		iTween.ScaleTo(fingerImage, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutBack, "ignoretimescale", true));
		iTween.FadeTo(fingerImage, iTween.Hash("alpha", 1, "time", 0.3f, "ignoretimescale", true));
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
		Invoke("DoneShown", 0.3f);
	}

	void DoneShown() {
		isShown = true;
	}

	public void EnableTap() {
		tapLimmiter.SetActive(true);
		clickLimitter.SetActive(false);
	}

	public void DisableTap() {
		tapLimmiter.SetActive(false);
		clickLimitter.SetActive(false);
	}

	public void Tap() {
		if (!isShown) {
			return;
		}
		isShown = false;
		Hide();
	}

	public void Hide() {
		iTween.ScaleTo(box, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeInCirc));
		// OnFinish is timed to the 0.3 s shrink, so the callback runs once the box has closed.
		Invoke("OnFinish", 0.3f);
		iTween.FadeTo(box, 0, 0.3f);

		if (!lockFinger) {
			iTween.Stop(finger);
			iTween.ScaleTo(fingerImage, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutBack, "ignoretimescale", true));
			iTween.FadeTo(fingerImage, iTween.Hash("alpha", 0, "time", 0.3f, "ignoretimescale", true));
		}
	}

	/// <summary>
	/// Unlike the Tutorial overload, this takes the layout values directly, toggles the OK button
	/// and runs the box tweens with ignoretimescale, so they play even when Time.timeScale is 0.
	/// </summary>
	public void Set(string text, float yScale, float yPosition, float tutorialGroupY, System.Action onFinish, bool needOkButton) {
		okButton.SetActive(needOkButton);
		textMesh.text = text;
		this.onFinish = onFinish;
		textback.transform.SetLocalScaleY(yScale);
		textback.transform.SetLocalPositionY(yPosition);
		tutorialGroup.transform.SetLocalPositionY(tutorialGroupY);
		
		iTween.ScaleTo(box, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutBack, "ignoretimescale", true));
		iTween.FadeTo(box, iTween.Hash("alpha", 1, "time", 0.3f, "ignoretimescale", true));
		iTween.ScaleTo(fingerImage, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.3f, "islocal", true, "easeType", iTween.EaseType.easeOutBack, "ignoretimescale", true));
		iTween.FadeTo(fingerImage, iTween.Hash("alpha", 1, "time", 0.3f, "ignoretimescale", true));
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxCommentMessage");
		Invoke("DoneShown", 0.3f);
	}

	/// <summary>
	/// Rotation goes to the image and position to the finger object; the finger is shown here but
	/// not animated.
	/// </summary>
	public void SetFinger(float rotation, float x, float y) {
		fingerImage.transform.localRotation = Quaternion.Euler(0, 0, rotation);
		finger.transform.SetLocalPositionX(x);
		finger.transform.SetLocalPositionY(y);
		finger.SetActive(true);
	}

	public void HideFinger() {
		iTween.Stop(finger);
		finger.SetActive(false);
	}
}
