// Stand-in for the AppsFlyer SDK: each call is logged ("[Analytics] AppsFlyer ..."); nothing is sent.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike the AppsFlyer SDK, nothing is sent, and no conversion-data or receipt-validation callback
/// named in these calls is ever invoked.
/// </summary>
public static class AppsFlyer
{
    public static void init(string devKey)
    {
        Debug.Log("[Analytics] AppsFlyer init");
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("[Analytics] AppsFlyer setAppID " + appleAppId);
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Debug.Log("[Analytics] AppsFlyer loadConversionData " + callbackObject);
    }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        Debug.Log("[Analytics] AppsFlyer createValidateInAppListener " + aObject);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        var values = new List<string>();
        foreach (var pair in eventValues)
        {
            values.Add(pair.Key + "=" + pair.Value);
        }
        Debug.Log("[Analytics] AppsFlyer event " + eventName + " " + string.Join(" ", values));
    }

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency)
    {
        Debug.Log("[Analytics] AppsFlyer validateReceipt " + price + " " + currency);
    }
}
