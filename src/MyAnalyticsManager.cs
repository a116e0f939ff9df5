/*
 * Sends game events to AppsFlyer. Start initialises the SDK and registers the conversion-data and
 * in-app validation callbacks. Each public method then packs its arguments into a string
 * dictionary and sends it with trackRichEvent, converting numbers and booleans to strings first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyAnalyticsManager : SingletonMonoBehaviour<MyAnalyticsManager>{
    
    // Use this for initialization
    void Start () {
        AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");
        // The first argument names the callback receiver and the others name its methods, so these
        // strings must match that receiver's names exactly.
        AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
    }

    //ガチャのイベント
    public void Gacha(int choco, string type){
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("choco", choco.ToString());
        eventValues.Add("type", type);   
        AppsFlyer.trackRichEvent ("gacha", eventValues);
    }
    
    //くじのイベント
    public void Lottery(int lottery, string type){
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("lottery", lottery.ToString());
        eventValues.Add("type", type);   
        AppsFlyer.trackRichEvent ("lottery", eventValues);
    }

    //動画コンプリートのイベント
    public void SendVideoComplete(string type, bool result){
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("type", type);
        eventValues.Add ("result", result.ToString ());
        // The event name changes with type: type "ad" with result true sends "video_complete_ad"
        // with result "True".
        AppsFlyer.trackRichEvent ("video_complete_" + type, eventValues);
    }
    
    //アイテム購入のイベント
    public void SendPurchaseEvent(string af_currency, string af_revenue, string af_id){
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("af_currency", af_currency);
        eventValues.Add("af_revenue", af_revenue);
        eventValues.Add("af_id", af_id);   
        AppsFlyer.trackRichEvent ("Payment", eventValues);
    }
}
