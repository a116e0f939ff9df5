/*
 * Opens the ScreenTeamStrengthen screen through the ScreenManager singleton when clicked.
 */
using UnityEngine;

public class ButtonStlengthenController : MonoBehaviour
{
    private void OnClick()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamStrengthen", null, false);
    }
}
