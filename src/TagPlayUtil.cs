/*
 * Static helpers for a networked tag-play session built on Photon. isInGame records whether a
 * match is running and gates the end-of-match dialog. FaildToJoin and FinishTagPlay both clear the
 * loading overlay, effects and camera background, then show a dialog. On confirmation, FaildToJoin
 * returns the player to the lobby and FinishTagPlay returns them to the quest screen.
 * IsFirstAttack reads the turn order from a JSON array string.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class TagPlayUtil
{
    /// <summary>
    /// Checked and cleared by FinishTagPlay, so only the first finish call per match shows a
    /// dialog; FaildToJoin also clears it.
    /// </summary>
    public static bool isInGame;

    static DelegateList.OnYes onYes;
    static DelegateList.OnYes onYes2;
    static System.Action onFinish;

    static Action<bool, string> finishPhase;
    static Action<bool, string> lobbyInit;

    /// <summary>
    /// Does nothing when no MoMatchingController instance exists.
    /// </summary>
    public static void Disconnect()
    {
        if (MoMatchingController.HasInstance())
        {
            MoMatchingController.Instance.DisConnectServer();
        }
    }

    /// <summary>
    /// first is a JSON array, and any element whose text isn't "0" counts as true. Example: "[0,1]"
    /// with enemyPlace 1 gives true, and with enemyPlace 2 gives false because it is out of range.
    /// A null or empty string gives false.
    /// </summary>
    public static bool IsFirstAttack(string first, int enemyPlace)
    {
        if (!String.IsNullOrEmpty(first))
        {
            IList list = (IList)MiniJSON.Json.Deserialize(first);
            if (list.Count > enemyPlace)
            {
                if (list[enemyPlace].ToString() != "0")
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The dialog note shows the reason and the current ping; callBack runs only when the player
    /// confirms.
    /// </summary>
    public static void ShowNetWorkError(Action callBack, string reason)
    {
        var confirm = ConfirmManager.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
        confirm.SetNote("error:" + reason + "_" + PhotonNetwork.GetPing());
        confirm.onYes = () =>
        {
            callBack();
        };
    }

    public static void TagDebugLog(string reason)
    {
        UnityEngine.Debug.Log("reason" + reason);
    }

    /// <summary>
    /// When Photon is disconnected, this hands off to FinishTagPlay, which does nothing unless
    /// isInGame is still set.
    /// </summary>
    public static void FaildToJoin(string errorReason)
    {
        if (!PhotonNetwork.connected)
        {
            TagPlayUtil.FinishTagPlay("joinroom error");
            return;
        }

        TagPlayUtil.isInGame = false;

        EffectManager.Instance.lockLoading = false;
        EffectManager.Instance.DismissLoading();
        EffectManager.Instance.EnableClick();
        EffectManager.Instance.DismissAllEffect();
        ScreenManager.Instance.screen.transform.GetComponentInParent<UnityEngine.Camera>().clearFlags = UnityEngine.CameraClearFlags.SolidColor;

        var confirm = ConfirmManager.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        confirm.SetTitle("入室に失敗しました。");
        confirm.SetNote(errorReason);
        // Closes the first currently shown screen while the failure dialog stays up.
        ScreenManager.Instance.Dismiss(ScreenManager.Instance.nowShownScreen[0], true);

        confirm.onYes = () =>
        {

            EffectManager.Instance.ShowLoadingWithoutAnim(() =>
            {
                // Still in a room: the lobby callback is set before LeaveRoom so any lobby-join
                // result that follows reaches it.
                if (PhotonNetwork.inRoom)
                {
                    MoMatchingController.Instance.SetOnJoinLobbyCallBack((bool isSuccess, string reason) =>
                    {
                        EffectManager.Instance.DismissLoading();
                        if (isSuccess)
                        {
                            PopUpManager.Instance.Pop();
                            // On success the popup is removed and the send rate is set to 1.
                            PhotonNetwork.sendRate = 1;
                        }
                        else
                        {
                            // On failure the screen is popped, the connection is dropped and all
                            // popups are cleared.
                            ScreenManager.Instance.Pop();
                            TagPlayUtil.Disconnect();
                            PopUpManager.Instance.Clear();
                        }
                    });
                    PhotonNetwork.LeaveRoom();

                }
                else if (!PhotonNetwork.insideLobby)
                {
                    MoMatchingController.Instance.SetOnJoinLobbyCallBack((bool isSuccess, string reason) =>
                    {
                        EffectManager.Instance.DismissLoading();
                        if (isSuccess)
                        {
                            PopUpManager.Instance.Pop();
                            PhotonNetwork.sendRate = 1;
                        }
                        else
                        {
                            ScreenManager.Instance.Pop();
                            TagPlayUtil.Disconnect();
                            PopUpManager.Instance.Clear();
                        }
                    });
                    PhotonNetwork.JoinLobby();
                }
                else
                {
                    EffectManager.Instance.DismissLoading();
                    PopUpManager.Instance.Pop();
                    PhotonNetwork.sendRate = 1;
                }
            });
        };
    }

    /// <summary>
    /// Ends a running match: clears the flag first so repeated calls return early, disconnects,
    /// resets the UI and shows a network error. Confirming clears the screen stack and shows
    /// ScreenQuest.
    /// </summary>
    public static void FinishTagPlay(string reason)
    {
        if (!isInGame)
        {
            return;
        }

        TagPlayUtil.isInGame = false;

        UnityEngine.Debug.Log("reason:" + PhotonNetwork.GetPing());
        UnityEngine.Debug.Log("reason:" + reason);

        EffectManager.Instance.lockLoading = false;
        EffectManager.Instance.DismissLoading();
        EffectManager.Instance.EnableClick();
        EffectManager.Instance.DismissAllEffect();
        TagPlayUtil.Disconnect();
        ScreenManager.Instance.screen.transform.GetComponentInParent<UnityEngine.Camera>().clearFlags = UnityEngine.CameraClearFlags.SolidColor;

        var confirm = ConfirmManager.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
        confirm.SetNote("error:" + reason + "_" + PhotonNetwork.GetPing());

        confirm.onYes = () =>
        {
            ScreenManager.Instance.Clear();
            ScreenManager.Instance.ShowScreen("ScreenQuest");
        };
    }
}
