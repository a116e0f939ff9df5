/*
 * Deactivates its GameObject at start when the reported platform is "amazon".
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class HideInAmazon : MonoBehaviour
{
    void Start()
    {
        if (IxdaLixUtil.GetOs() == "amazon")
            this.gameObject.SetActive(false);
    }
}
