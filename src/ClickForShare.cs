/*
 * Button handler that shares its configured text, optionally with a screenshot, when OnClick is
 * invoked.
 */
using UnityEngine;

public class ClickForShare : MonoBehaviour
{
    public bool needScreenShot;
    public string shareText;
    public string fromInfo;

    public void OnClick()
    {
        EasyShare.Tweet(shareText, needScreenShot, fromInfo, string.Empty);
    }
}
