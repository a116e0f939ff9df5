/*
 * Activates this object at start only when the ad facade reports that a video should be shown.
 */
using UnityEngine;

public class HindForVideo : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (SingletonMonoBehaviour<AdmobFacade>.Instance.NeedShowVideo()) {
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }
	}
}
