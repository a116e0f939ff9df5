/*
 * Plays a full-screen interstitial ad as a rewarded video and reports the result through a bool
 * callback. PlayVideo checks the connection and shows a loading overlay. It then loads the ad and
 * starts CheckLoading, which shows the ad once it is loaded and waits for the close event handled
 * in CloseInterstitial. Each result reaches the caller through a confirm dialog, only after the
 * player presses Yes, which also unmutes music and effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyVideoManager : SingletonMonoBehaviour<MyVideoManager>
{
    /// <summary>
    /// Set by CheckLoading and cleared when the ad is shown, so still being true after the first
    /// wait means the ad never appeared.
    /// </summary>
    private bool isStart = false;
    private bool isComplete = false;
    private bool rewardBasedEventHandlersSet = false;

    /// <summary>
    /// Set by CloseInterstitial and polled by CheckLoading's second wait.
    /// </summary>
    private bool isClosed = false;
    private bool isFailed = false;

    private Action<bool> resultCallBack;

    private GoogleMobileAds.Api.InterstitialAd rewardInterstitial;
    /// <summary>
    /// Set true then reset around Destroy in CloseInterstitial; LoadRewardInterstitial destroys the
    /// previous ad only when it finds this set.
    /// </summary>
    private bool is_close_rewardInterstitial = false;
    private GoogleMobileAds.Api.AdRequest request;
    
    private Action onRewardFinish;

    void Complete() {
        ConfirmCommon v = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        v.SetTitle("ご視聴ありがとうございます！");
        v.SetNote("大変助かります！");

        // The callback is cleared after firing so it runs once.
        v.onYes = () => {
            resultCallBack(true);
            resultCallBack = null;

            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(false);
            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteSfx(false);
        };

        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }

    void Skip() {
        ConfirmCommon v = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        v.SetTitle("動画が中断されました。");
        v.SetNote("視聴完了しないと報酬はもらえません。");

        v.onYes = () => {
            resultCallBack(false);
            resultCallBack = null;

            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(false);
            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteSfx(false);
        };

        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }

    void Failed() {
        ConfirmCommon v = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        v.SetTitle("動画の読み込みに失敗しました。");
        v.SetNote("通信環境の良い場所で再度お試しください。");

        v.onYes = () => {
            resultCallBack(false);

            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(false);
            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteSfx(false);
        };

        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }

    public void PlayVideo(Action<bool> resultCallBack) {

        this.resultCallBack = resultCallBack;

        // NetWork Error
        if (!IxdaLixUtil.IsOnline()) {
            // Without a connection no ad is requested and the failure dialog reports false.
            Failed();
            return;
        }

        // Loading begins only when the overlay animation finishes, and CheckLoading treats a
        // visible overlay as still waiting.
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {

            // Load Video
            LoadRewardInterstitial();

            StartCoroutine(CheckLoading());
        });
    }

    IEnumerator CheckLoading() {

        // Realtime clock, so both 20-second limits hold even if Time.timeScale is zero.
        float start = Time.realtimeSinceStartup;

        isStart = true;
        isClosed = false;

        // Wait Loading
        while (SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()) {

            // timeout 
            if (Time.realtimeSinceStartup - start > 20.0f) {

                break;
            }
                
            // If the ad reports loaded after 3 s, the overlay is dismissed, the loop ends on its
            // next check, and the ad is shown once because isStart is cleared.
            yield return null;

            // Success the Video
            if (IsRewardLoaded()) {

                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

                if (isStart) {
                    // Start Playing video
                    isStart = false;
                    rewardInterstitial.Show();
                }
            }
        }

        // Reached with isStart true when 20 s passed without a loaded ad, or the overlay was
        // dismissed elsewhere first.
        if (isStart) {
            // Failed
            Failed();
            yield break;
        }

        // A fresh 20-second window for the player to close the ad; Complete runs whether the close
        // arrived or the window expired.
        start = Time.realtimeSinceStartup;

        while (true) {

            // timeout
            if (Time.realtimeSinceStartup - start > 20.0f) {

                break;
            }

            if (isClosed) {

                break;
            }
                
            yield return null;
        }

        // Complete
        Complete();
    }

    public void LoadRewardInterstitial() {

        string ad_unit_id = string.Empty;

        // An unrecognised OS string leaves the unit id empty.
        switch (IxdaLixUtil.GetOs()) {

        case "android":
            {
                ad_unit_id = "YOUR_ANDROID_AD_UNIT_ID";
            }
            break;
        case "ios":
            {
                ad_unit_id = "YOUR_IOS_AD_UNIT_ID";
            }
            break;    

        case "amazon":
            {
                ad_unit_id = "YOUR_AMAZON_AD_UNIT_ID";
            }
            break;
        }

        // An ad that is already loaded is reused rather than requested again.
        if (rewardInterstitial != null) {
            if (rewardInterstitial.IsLoaded()) {
                return;
            }
        }

        if (rewardInterstitial != null) {
            if (is_close_rewardInterstitial) {
                rewardInterstitial.Destroy();
            }
        }

        rewardInterstitial = new GoogleMobileAds.Api.InterstitialAd(ad_unit_id);
        request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        rewardInterstitial.LoadAd(request);   
        // Attached to each new instance so CheckLoading's second wait can end on isClosed.
        rewardInterstitial.OnAdClosed += CloseInterstitial;
        is_close_rewardInterstitial = false;
    }

    void CloseInterstitial(object sender, EventArgs e){

        isClosed = true;

        is_close_rewardInterstitial = true;
        rewardInterstitial.Destroy();
        is_close_rewardInterstitial = false;

        if (onRewardFinish != null) {
            onRewardFinish ();
            onRewardFinish = null;
        }
    }

    public bool IsRewardLoaded() {

        // Nothing created yet counts as not loaded, so CheckLoading keeps waiting.
        if (rewardInterstitial == null) {
            return false;
        }

        return rewardInterstitial.IsLoaded ();
    }
}
