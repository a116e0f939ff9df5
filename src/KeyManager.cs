/*
 * Checks the Android back key, mapped to Escape, every frame. When a quest screen is showing and
 * no pop-up or confirm dialog is open, it shows the ConfirmFinish dialog; in any other case the
 * key press is ignored.
 */
using UnityEngine;

public class KeyManager : MonoBehaviour
{
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            if (IsQuestScreen() && IsNoPopUp() && IsNoConfirm())
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFinish", true);
            }
            else
            {
                return;
            }
        }
    }


    /// <summary>
    /// 現在表示しているスクリーンが、QuestScreenまたはそれに類するものであるかを判定して返す
    /// </summary>
    bool IsQuestScreen()
    {
        // One shown screen carrying ScreenQuestController is enough to return true.
        foreach (GameObject screen in SingletonMonoBehaviour<ScreenManager>.Instance.GetNowShownScreen())
        {
            if (screen.GetComponent<ScreenQuestController>() != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 現在表示しているポップアップがないかを判定して返す
    /// </summary>
    bool IsNoPopUp()
    {
        // Each of these two checks tests its manager's shown list for a count of zero.
        if (SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp.Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 現在表示しているコンファームがないかを判定して返す
    /// </summary>
    bool IsNoConfirm()
    {
        if (SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm.Count == 0)
        {
            return true;
        }

        return false;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
