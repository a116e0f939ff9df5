/*
 * Hides the banner while this object lives and asks for it again on destroy.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class ShowAdmobAfterDestory : MonoBehaviour
{
    void Start()
    {
        AdmobFacade.Instance.Hide();
    }

    void OnDestroy()
    {
        if (AdmobFacade.HasInstance()) 
        {
            AdmobFacade.Instance.Show();
        }
    }
}
