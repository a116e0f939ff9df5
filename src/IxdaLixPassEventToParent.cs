/*
 * Relays a message name upward. PassEvent recurses into the parent first while that parent also
 * has this component, then sends the name to its own parent, so the farthest linked ancestor
 * receives it first.
 */
using UnityEngine;

public class IxdaLixPassEventToParent : MonoBehaviour
{
    /// <summary>
    /// 親がカスタム親だった場合にここを経由して親の親にメッセージを送る
    /// </summary>
    public void PassEvent(string childName)
    {
        // 更に親がカスタム親だった場合にここを経由して親の親にメッセージを送る（繋がっている限り続ける）
        if (transform.parent.GetComponent<IxdaLixPassEventToParent>() != null)
        {
            transform.parent.GetComponent<IxdaLixPassEventToParent>().PassEvent(childName);
        }

        // 親にイベントメッセージを送信
        transform.parent.SendMessage(childName, SendMessageOptions.DontRequireReceiver);

    }
}
