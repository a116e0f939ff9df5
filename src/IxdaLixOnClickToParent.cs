/*
 * On click, sends this object's name, minus any "(Clone)" suffix, to its parent as a message name,
 * and also up any IxdaLixPassEventToParent chain. A press must come first. isReady is static, so
 * one press arms a single click for every instance, and the click clears it.
 */
using System;
using UnityEngine;

public class IxdaLixOnClickToParent : MonoBehaviour
{
    public static bool isReady = false;

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            isReady = true;
        }
    }

    public void OnClick()
    {
        if (!isReady)
        {
            return;
        }

        // 親に渡す文字列の保存
        string sendstr = this.gameObject.name.Replace("(Clone)", string.Empty);

        // 中間カスタム親にイベントを流す
        if (transform.parent.GetComponent<IxdaLixPassEventToParent>() != null)
        {
            transform.parent.GetComponent<IxdaLixPassEventToParent>().PassEvent(sendstr);
        }

        // 親にイベントメッセージを送信
        transform.parent.SendMessage(sendstr, SendMessageOptions.DontRequireReceiver);

        isReady = false;
    }
}
