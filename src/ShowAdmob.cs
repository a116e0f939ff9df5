/*
 * Asks the ad facade to show the banner when this object starts.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class ShowAdmob : MonoBehaviour
{
    void Start()
    {
        AdmobFacade.Instance.Show();
    }
}
