/*
 * Notice dialog for an event. Set stores the close callback and loads the sprite named "Gacha"
 * plus the event id into topicSprite once it arrives. Closing dismisses the dialog and then runs
 * onClose if one was given; watching dismisses at once and, after the loading animation, opens the
 * event top popup.
 */
using System;
using UnityEngine;

public class ConfirmTGEventNoticeController : MonoBehaviour
{


  public SpriteRenderer topicSprite;
  public Action onClose;

  public void ButtonClose()
  {
    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    if (onClose != null) {
      onClose();
    }
  }

  public void ButtonWatch()
  {
   SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(()=>{
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTGEventTop"
          , 1, false, true);
          // The screen stack is saved after the popup is requested, inside the loading callback.
          SingletonMonoBehaviour<ScreenManager>.Instance.Save();
   });
    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
  }

  public void Set(int eventId, Action onClose)
  {
    this.onClose = onClose;
    SingletonMonoBehaviour<SpriteFactoryFacade>.Instance
      .LoadSprite(EnumSpriteType.Gacha, ("Gacha" + eventId), (sprite) => {
        topicSprite.sprite = sprite;
      });
  }
}
