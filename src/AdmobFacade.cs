/*
 * Decides from purchase flags, tutorial state and days since a saved start moment whether ads are
 * wanted, and drives one Google Mobile Ads bottom banner and one interstitial. The banner is built
 * lazily: the first allowed Show runs Init, which creates, loads and hides it, and later Show
 * calls make it visible. Interstitials go through LoadInterstitial, then IsLoaded, then
 * ShowInterstitial. The close handler destroys the shown ad, and the next LoadInterstitial makes a
 * new one.
 */
using System;

using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobFacade : SingletonMonoBehaviour<AdmobFacade>
{
    public bool disableAd = false;

    /// <summary>
    /// Set only after Init builds the banner; while it is false, Hide does nothing and each Show
    /// retries Init.
    /// </summary>
    private bool init = false;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private AdRequest request;

    private bool is_close_interstitial = false;

    public static bool isIPad
    {
        get
        {
            return SystemInfo.deviceModel.Contains("iPad");
        }
    }

    public void Disable()
    {
        disableAd = true;
        Hide();
    }

    public void Enable()
    {
        disableAd = false;
    }

    /// <summary>
    /// Reads a start moment saved as DateTime ticks and returns true once the given days have
    /// passed, or at once when nothing is saved. With days = 5 it is false for five days after the
    /// saved moment. A non-numeric saved value makes long.Parse throw.
    /// </summary>
    public bool IsOver(int days)
    {
        string startData = IxdaLixPlayerPrefs.GetString("PRE_KEY_STORT_DAY", string.Empty);
        if (startData == string.Empty)
        {
            return true;
        }

        DateTime baseData = new DateTime(long.Parse(startData));

        if (DateTime.Now.CompareTo(baseData.AddDays(days)) < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike NeedInterstitial, this does not check PurchaseManager.didPurchase.
    /// </summary>
    public bool NeedBanner()
    {
        if (GameFlagDao.GetInst().boughtShrineDeleteAd)
        {
            return false;
        }

        if (GameFlagDao.GetInst().needTutorial)
        {
            //最初はAdを表示しないように
            return false;
        }
        

        return IsOver(5);
    }

    public bool NeedShowVideo()
    {
        return IsOver(15);
    }

    public bool NeedShowInterstitial()
    {
        return IsOver(10);
    }

    public bool NeedInterstitial()
    {
        if (GameFlagDao.GetInst().boughtShrineDeleteAd)
        {
            return false;
        }

        if (GameFlagDao.GetInst().needTutorial)
        {
            //最初はAdを表示しないように
            return false;
        }

        if (PurchaseManager.didPurchase)
        {
            return false;
        }

        return IsOver(10);
    }

    /// <summary>
    /// Picks the banner unit id by platform, with a separate iPad id on iOS; the banner is loaded
    /// and then hidden at once.
    /// </summary>
    void Init()
    {
        if (!NeedBanner())
        {
            return;
        }

        string adID = string.Empty;
        switch (IxdaLixUtil.GetOs())
        {
            case "android":
                adID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
                break;
            case "ios":
                if(isIPad)
                {
                    adID = "YOUR_IPAD_BANNER_AD_UNIT_ID";
                }
                else
                {
                    adID = "YOUR_IOS_BANNER_AD_UNIT_ID";
                }
                break;
            case "amazon":
                adID = "YOUR_AMAZON_BANNER_AD_UNIT_ID";
                break;
        }
        // Create a 320x50 banner at the bottom of the screen.

        this.bannerView = new BannerView(adID, AdSize.Banner, AdPosition.Bottom);

        request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		this.bannerView.LoadAd(this.request);
        this.bannerView.Hide();
        init = true;
    }

    public void LoadInterstitial()
    {
        if (!NeedInterstitial())
        {
            return;
        }

        string adID = string.Empty;
        switch (IxdaLixUtil.GetOs())
        {
            case "android":
                adID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
                break;
            case "ios":
                adID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
                break;
            case "amazon":
                adID = "YOUR_AMAZON_INTERSTITIAL_AD_UNIT_ID";
                break;
        }
        //まだ読み込まれて残ってたら破棄しない
        if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            return;
        }

        //読み込まれていないけど、閉じられたらいったん破棄NULLで毎回呼べるように
        if (this.interstitial != null && is_close_interstitial)
        {
            this.interstitial.Destroy();
        }

        // The close handler is attached to this new object only.
        this.interstitial = new InterstitialAd(adID);
        request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(this.request);
        this.interstitial.OnAdClosed += HandleAdClosed;
        is_close_interstitial = false;
    }

    /// <summary>
    /// The field keeps referring to the destroyed ad until LoadInterstitial replaces it.
    /// </summary>
    void HandleAdClosed(object sender, EventArgs e)
    {
        Debug.Log("Gong_HandleAdClosed");
        is_close_interstitial = true;
        this.interstitial.Destroy();
        is_close_interstitial = false;
    }

    public bool IsLoaded()
    {
        if(interstitial == null)
        {
            return false;
        }

        return interstitial.IsLoaded();
    }

    /// <summary>
    /// Nothing is queued: a call made before loading finishes, or after the ad stops being wanted,
    /// is dropped.
    /// </summary>
    public void ShowInterstitial()
    {
        //読き込んでいない場合は、
        if (this.interstitial == null)
        {
            return;
        }

        if (!NeedInterstitial())
        {
            return;
        }

        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
    }

    /// <summary>
    /// Either NeedBanner being false or disableAd being set stops the call before Init, so neither
    /// path builds the banner.
    /// </summary>
    public void Show()
    {
        if (!NeedBanner())
        {
            return;
        }

		if(this.disableAd)
		{
			return;
		}

        if (!init)
        {
            Init();
            return;
        }

        if (this.bannerView != null)
        {
            this.bannerView.Show();
        }
    }

    public void Hide()
    {
        if (!init)
        {
            return;
        }
        if (this.bannerView != null)
        {
            this.bannerView.Hide();
        }
    }
}
