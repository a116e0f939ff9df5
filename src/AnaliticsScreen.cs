/*
 * Reports the name of its GameObject to analytics as a screen view when it starts.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AnaliticsScreen : MonoBehaviour
{
    void Start()
    {
		AnalyticsFacade.Instance.ShowScreen (this.gameObject.name);
    }
}
