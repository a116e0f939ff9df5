/*
 * Turns the pointer position into a 0 to 1 ratio along a slider of width local units. It moves the
 * knob and scales an overlay to match, and saves the ratio under keyString when the press ends.
 */
using UnityEngine;

public class IxdaLixViewSlider : MonoBehaviour
{
	public delegate void OnChangeSliderListner(float ratio);
	
	public GameObject sriderPitchView;
	public GameObject overrideView;
	public float width;
	public int overrideWith;

	public string keyString;

	private float ratio;
	public float defRatio;

	private OnChangeSliderListner onChangeSliderListner;

	public void AddOnChangeSliderListner(OnChangeSliderListner onChangeSliderListner)
	{
		this.onChangeSliderListner = onChangeSliderListner;
	}

	// Use this for initialization
	void Start () {
		ratio = IxdaLixPlayerPrefs.GetFloat (keyString, defRatio);
		UpdateSlider ();
	}

	private void OnDrag(Vector2 delta)
	{
		UpdateRatio ();
		UpdateSlider ();
	}

	private void OnPress(bool pressed)
	{
		UpdateRatio ();
		UpdateSlider ();
		if (!pressed) {
			GameFlagDao.GetInst ().SetFloat(keyString, ratio);
		}
	}

	private void UpdateSlider()
	{
		sriderPitchView.transform.SetLocalPositionX(ratio * width);
		// With ratio 0.25, width 200 and overrideWith 100, the overlay's x scale is -1.5.
		overrideView.transform.SetLocalScaleX(-(1f - ratio) * width / overrideWith);
	}

	private void UpdateRatio()
	{
		Vector2 touchPos = Input.mousePosition;
		Vector2 touchPosWorld = Camera.main.ScreenToWorldPoint(touchPos);
		var sliderPos = gameObject.transform.worldToLocalMatrix.MultiplyPoint(touchPosWorld);


		// Positions left of the origin clamp to 0 and positions beyond width clamp to 1; the
		// listener runs on every drag and press update.
		if (sliderPos.x < 0)
		{
			this.ratio = 0;
		}
		else if (width < sliderPos.x)
		{
			this.ratio = 1;
		}
		else
		{
			this.ratio = sliderPos.x / width;
		}
		
		if(this.onChangeSliderListner != null)
		{
			this.onChangeSliderListner(this.ratio);
		}
	}
}
