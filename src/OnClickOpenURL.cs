/*
 * Opens the configured URL through Application.OpenURL when clicked.
 */
using UnityEngine;

public class OnClickOpenURL : MonoBehaviour {
    public string url;

    public void OnClick()
    {
        
        Application.OpenURL(url);
    }
}
