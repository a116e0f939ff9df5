/*
 * Confirm dialog for a tag room keyed by user id: it shows the player's id, lets the player copy
 * or share it, and either creates a room under that id or joins one with an entered key. SetStage
 * must be called before create or enter, because both hand stage to the wait screen.
 */
using UnityEngine;

public class ConfirmTagKeyRoomController : MonoBehaviour
{

  public TextMesh userIdText;

  Stage stage;


  void Start()
  {
    userIdText.text = UserInfoDao.GetInst().userId;
  }
  public void SetStage(Stage stage)
  {
    this.stage = stage;
  }

  public void ButtonClose()
  {
    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
  }


  public void ButtonCreate()
  {
    SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
      SingletonMonoBehaviour<PopUpManager>.Instance.Save();
      // Create and join both set Photon to 10 sends and 1 serialization per second before the wait
      // screen appears.
      PhotonNetwork.sendRate = 10;
      PhotonNetwork.sendRateOnSerialize = 1;
      SingletonMonoBehaviour<ScreenManager>.Instance
        .ShowScreen("ScreenTagPlayWait", (screen) => {
          // The confirm stack is cleared only after the wait screen exists.
          SingletonMonoBehaviour<ConfirmManager>.Instance.Clear();
          screen.GetComponent<ScreenTagPlayWaitController>().CreateState(stage, UserInfoDao.GetInst().userId);
        });
    });
  }

  public void ButtonEnter()
  {
    // Saved so the key input dialog opens on top of this one and can be popped back.
    SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
    var controller = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTagKeyRoomInput", true)
    .GetComponent<ConfirmTagKeyRoomInputController>();
    controller.onFinish = (keyRoomId) => {
      SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        PhotonNetwork.sendRate = 10;
        PhotonNetwork.sendRateOnSerialize = 1;
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagPlayWait", (screen) => {
          SingletonMonoBehaviour<ConfirmManager>.Instance.Clear();
          screen.GetComponent<ScreenTagPlayWaitController>().JoinStage(stage, keyRoomId);
        });
      });

    };
  }

  public void ButtonCopy()
  {
    string toastText;
    // A clipboard exception changes only the toast text; the toast is shown either way.
    try {
      UniClipboard.SetText(UserInfoDao.GetInst().userId);
      toastText = "クリップボードにコピーしました。";
    } catch (System.Exception) {
      toastText = "コピーできない端末のようです";
    }

    // Builds an Android toast through JNI and posts it with runOnUiThread, because Android widgets
    // must be touched on the UI thread.
    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
    AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
    activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
      AndroidJavaClass toast = new AndroidJavaClass("android.widget.Toast");
      AndroidJavaObject toastobject = toast.CallStatic<AndroidJavaObject>
          ("makeText", context, toastText, toast.GetStatic<int>("LENGTH_SHORT"));
      toastobject.Call("show");
    }));
  }

  public void ButtonNotice()
  {
    EasyShare.Tweet(UserInfoDao.GetInst().userId + "のidで友達申請！ #英語物語", true, "TagNotice", string.Empty);
  }
}
