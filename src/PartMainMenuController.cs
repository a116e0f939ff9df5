/*
 * Main menu bar handlers that switch screens or open popups through the shared managers. Screen
 * buttons clear both the popup and screen managers first, popup buttons clear only the popups, and
 * the friend button saves both managers instead of clearing them.
 */
using System;
using UnityEngine;

public class PartMainMenuController : MonoBehaviour
{
    /// <summary>
    /// Greys every child SpriteRenderer whose object name contains Button; only the renderer colour
    /// changes.
    /// </summary>
    public void DisableAllButton()
    {
        SpriteRenderer[] componentsInChildren = base.transform.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            SpriteRenderer spriteRenderer = componentsInChildren[i];
            if (spriteRenderer.gameObject.name.Contains("Button"))
            {
                spriteRenderer.color = Color.gray;
            }
        }
    }

    public void ButtonExplore()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
    }

    public void ButtonGacha()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGacha", null, false);
    }

    public void ButtonLog()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudy", null, false);
    }

    public void ButtonMenu()
    {
        // Opens the menu popup without animation over the current screen, which is left in place.
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpMenu", 1);
    }

    public void ButtonTeam()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTeam", 1);
    }

    public void ButtonFriend()
    {
        // Saves both managers instead of clearing them, then shows the friend screen behind a
        // loading display.
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenFriend", null);
    }
}
