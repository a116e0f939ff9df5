/*
 * Opens the ScreenTeamExceedLimit screen through the ScreenManager singleton when clicked.
 */
using UnityEngine;

public class ButtonExceedLimitController : MonoBehaviour
{
    private void OnClick()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamExceedLimit", null, false);
    }
}
