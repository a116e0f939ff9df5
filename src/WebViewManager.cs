/*
 * Shows a URL in a UniWebView overlay above a hidden base page, with a close button drawn by
 * OnGUI. Show wraps setup in a loading effect, deactivates the base page and schedules AfterOne.
 * AfterOne reveals the view with a black backdrop only if it was not closed meanwhile. Hide
 * restores the base page and runs the finish callback once, and Disable destroys the web view
 * component.
 */
using System;
using UnityEngine;

public class WebViewManager : SingletonMonoBehaviour<WebViewManager>
{
	private UniWebView uniWebView;

	private bool isVisible;

	public GUIStyle buttonStyle;

	public Texture2D closeOff;

	private GameObject basePage;

	public float closeSize;

	public DelegateList.OnFinish onFinish;

	private GameObject blackEffect;

	private float flameSize;

	private float screenRate = 1f;

	/// <summary>
	/// Fits a 720 by 1280 reference. A 1440 by 1920 screen is limited by height, giving closeSize
	/// 180 and flameSize 7.5; 1080 by 1920 is limited by width, also giving 180 and 7.5. screenRate
	/// converts to the original size.
	/// </summary>
	private void Cal()
	{
		float num = (float)Screen.width;
		float num2 = (float)Screen.height;
		if (num * 1280f / 720f > num2)
		{
			this.closeSize = (float)((int)(num2 / 1280f * 120f));
			this.flameSize = num2 / 256f;
			this.screenRate = PerformanceManager.originalHeight / num2;
		}
		else
		{
			this.closeSize = (float)((int)(num / 720f * 120f));
			this.flameSize = num / 144f;
			this.screenRate = PerformanceManager.originalWidth / num;
		}
	}

	public void Enable()
	{
		if (this.uniWebView == null)
		{
			UniWebView component = base.gameObject.GetComponent<UniWebView>();
			if (component != null)
			{
				this.uniWebView = component;
			}
			else
			{
				this.uniWebView = base.gameObject.AddComponent<UniWebView>();
			}
			this.InVisible();
		}
	}

	public void Show(string url, GameObject basePage, DelegateList.OnFinish onFinish = null)
	{
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(delegate
		{
			if (this.uniWebView == null)
			{
				UniWebView component = base.gameObject.GetComponent<UniWebView>();
				if (component != null)
				{
					this.uniWebView = component;
				}
				else
				{
					this.uniWebView = base.gameObject.AddComponent<UniWebView>();
				}
			}
			this.onFinish = onFinish;
			this.uniWebView.SetShowSpinnerWhenLoading(false);
			this.uniWebView.SetUseWideViewPort(true);
			this.uniWebView.backButtonEnable = false;
			this.uniWebView.HideToolBar(false);
			this.Cal();
			float num = (float)((int)((float)this.flameSize * this.screenRate));
			float num2 = this.closeSize * this.screenRate;
			if (IxdaLixUtil.GetOs() == "android")
			{
				// On android the close area grows by about 37 percent. The top inset leaves room
				// for three frame widths plus the close area, and the other sides one frame width
				// each.
				num2 += num2 * 1.1f / 3f;
			}
			this.uniWebView.insets = new UniWebViewEdgeInsets((int)(num * 3f + num2), (int)num, (int)num, (int)num);
			this.uniWebView.Load(url);
			this.isVisible = true;
			SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
			this.basePage = basePage;
			basePage.SetActive(false);
			// Invoke finds AfterOne by name after 1.5 seconds, so renaming that method stops the
			// view from appearing.
			base.Invoke("AfterOne", 1.5f);
		});
	}

	public void AfterOne()
	{
		if (this.isVisible)
		{
			this.Show();
		}
	}

	private void Show()
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
		this.blackEffect = SingletonMonoBehaviour<EffectManager>.Instance.ShowEffect("PartBlack", null);
		this.blackEffect.transform.SetLocalPositionZ(-300f);
		this.uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	public void Hide()
	{
		this.InVisible();
		this.isVisible = false;
		// basePage is dereferenced directly, so Hide must follow a Show that set it.
		this.basePage.SetActive(true);
		this.basePage = null;
		if (this.onFinish != null)
		{
			this.onFinish();
			this.onFinish = null;
		}
		if (this.blackEffect != null)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(this.blackEffect);
			this.blackEffect = null;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
	}

	public void InVisible()
	{
		// Needs uniWebView to exist, which Enable and Show ensure.
		this.uniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	public void Disable()
	{
		if (this.basePage != null)
		{
			this.basePage.SetActive(true);
		}
		if (this.uniWebView != null)
		{
			this.uniWebView.CleanCache();
		}
		UnityEngine.Object.Destroy(this.uniWebView);
		this.uniWebView = null;
		this.isVisible = false;
		SingletonMonoBehaviour<AdmobFacade>.Instance.Show();
	}

	private void OnGUI()
	{
		// The button rect uses the unscaled closeSize at the frame offset. Hide clears isVisible
		// before Stop, so the button is gone on the next GUI pass.
		if (this.isVisible && GUI.Button(new Rect(0f, this.flameSize, this.closeSize, this.closeSize), this.closeOff, this.buttonStyle))
		{
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayClick();
			this.Hide();
			this.uniWebView.Stop();
		}
	}

	private void Update()
	{
		// As OnGUI's close button, the back key closes the page only while it is visible.
		if (this.isVisible && Application.platform == RuntimePlatform.Android && (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu)))
		{
			this.Hide();
			this.uniWebView.Stop();
		}
	}
}
