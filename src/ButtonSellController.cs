/*
 * Opens the ScreenCardSell screen through the ScreenManager singleton when clicked.
 */
using UnityEngine;

public class ButtonSellController : MonoBehaviour
{
    private void OnClick()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenCardSell", null, false);
    }
}
