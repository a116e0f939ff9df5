/*
 * Opens the ScreenTeamProgress screen through the ScreenManager singleton when clicked.
 */
using UnityEngine;

public class ButtonProgressController : MonoBehaviour
{
    private void OnClick()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamProgress", null, false);
    }
}
