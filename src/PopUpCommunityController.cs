/*
 * Holds button handlers for a community popup: four buttons each open a fixed external web page in
 * the system browser through Application.OpenURL, and the close button asks the popup manager to
 * dismiss this popup.
 */
using UnityEngine;

public class PopUpCommunityController : MonoBehaviour
{
    public void ButtonLobi()
    {
        Application.OpenURL("https://web.lobi.co/game/englishstory");
    }

    public void ButtonStudyplusGroup()
    {
        Application.OpenURL("http://studyplus.jp/communities/%E3%83%81%E3%83%BC%E3%83%A0%E8%8B%B1%E8%AA%9E%E7%89%A9%E8%AA%9E%E2%98%86/25a19d1b-057f-44f2-9b2f-4e5e4f36b4c1");
    }

    public void ButtonDevTwitter()
    {
		Application.OpenURL("http://redirect.example/redirect/URLManager?code=englishstory_tw");
    }

    public void ButtonGallery()
    {
		Application.OpenURL("http://gallery.example/archives/4122");
    }

    public void ButtonClose()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
    }
}
