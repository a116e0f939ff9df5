/*
 * Detects a long press and forwards it to the parent repeatedly. Each OnPress records the state
 * and arms a timer for durationTime. Update then fires LongPressAction every intervalTime while
 * the press lasts and mouse button 0 is held, sending a message named after this GameObject, minus
 * "(Clone)", to the parent and to its IxdaLixPassEventToParent if present. The first repeat of a
 * press clears IxdaLixOnClickToParent.isReady.
 */
using UnityEngine;

public class IxdaLixOnPressedToParent : MonoBehaviour
{
    //! @brief ボタンが押されているかどうかを判定するフラグ。
    public bool isPressed { get; set; }
    //! @brief 長押しと判定されるまでの時間。単位は秒。デフォは0.5sec。
    public float durationTime = 0.5f;
    //! @brief 長押し時のコールバック発生時間間隔。単位は秒。デフォは0.1sec。
    public float intervalTime = 0.1f;

    private string originalName;

    /// <summary>
    /// Compared with realtimeSinceStartup, so Time.timeScale does not affect the delays.
    /// </summary>
    private float nextTime;

    void Start()
    {
        this.originalName = this.gameObject.name.Replace("(Clone)", "");
    }

    private bool pressStarted = false;

    private void OnPress(bool pressed)
    {
        this.isPressed = pressed;
        this.nextTime = Time.realtimeSinceStartup + this.durationTime;

        if (pressed)
        {
            pressStarted = true;
        }
    }


    void Update()
    {
        if (this.isPressed && this.nextTime < Time.realtimeSinceStartup && Input.GetMouseButton(0))
        {
            this.nextTime = Time.realtimeSinceStartup + this.intervalTime;
            this.LongPressAction();

            if (pressStarted)
            {
                //単発タップしてるならOnclick動かないようにする
                IxdaLixOnClickToParent.isReady = false;
                pressStarted = false;
            }
        }
    }

    //! 長押し時の処理
    private void LongPressAction()
    {
        if (originalName == null)
        {
            return;
        }

        if (transform.parent.GetComponent<IxdaLixPassEventToParent>() != null)
        {
            transform.parent.GetComponent<IxdaLixPassEventToParent>().PassEvent(originalName);
        }
        this.transform.parent.SendMessage(originalName, SendMessageOptions.DontRequireReceiver);
    }



}
