/*
 * Computes a colour phase for a rim effect from EffAnimationScript's setTimer, with the three loop
 * modes. Start fetches both component references and computes the phase once, but only when
 * updateColorFlag is set. Update does nothing until the animation script is found. Update also
 * skips frames while the animation script's start delay is running, and, with half-rate updating
 * on, it skips frames where halfUpdate is false.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffShaderRimColorSc : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Start with updateColorFlag set, or again in SetColor; while it is null,
    /// Update returns early.
    /// </summary>
    private EffAnimationScript sc;

    private EffShaderAnmScript shaderSc;

    public bool updateColorFlag;

    public Gradient gradientColor;

    public float mColorSpeed = 0.25f;

    private float timeTimer;

    private bool editorFlag;

    public VCOLOR_LOOPMODE vColorLoopMode;

    public enum VCOLOR_LOOPMODE
    {
        クランプ,
        ループ,
        往復,
    };

    // Use this for initialization
    //通常
    private void Awake()
    {
        editorFlag = false;
    }

    //通常
    // Use this for initialization
    private void Start()
    {
        if (updateColorFlag == true)
        {
            //検出
            sc = gameObject.GetComponent<EffAnimationScript>();
            shaderSc = gameObject.GetComponent<EffShaderAnmScript>();
            timeTimer = 0.0f;
            SetColor();
        }
    }

    // Update is called once per frame
    //通常
    private void Update()
    {
        if (!sc)
        {
            return;
        }

        if (editorFlag == true)
        {
            if (sc.updateDelayFlag == true)
                if (sc.updateDelayTime > sc.setTimer)
                    return;
        }
        else
        {
            // Delay gate: no update happens while startTime is at or above timer.
            if (sc.updateDelayFlag == true)
                if (sc.startTime >= sc.timer)
                    return;

            if (sc.halfUpdateFlag == true)//半分更新の場合
            {
                if (sc.halfUpdate == false)//半分の場合処理しない
                    return;
            }
        }

        SetColor();
    }

    public void SetColor()
    {
        if (updateColorFlag == false)
        {
            return;
        }

        switch (vColorLoopMode)
        {
            case VCOLOR_LOOPMODE.クランプ:
                // With mColorSpeed 0.25, setTimer 0.1 gives 0.4, and any setTimer from 0.25 upward
                // stays at 1.
                timeTimer = sc.setTimer * (1.0f / mColorSpeed);
                if (timeTimer >= 1.0f)
                {
                    timeTimer = 1.0f;
                }
                break;
            case VCOLOR_LOOPMODE.ループ:
                // Wraps: setTimer 0.6 over 0.25 is 2.4, which leaves 0.4.
                timeTimer = sc.setTimer / mColorSpeed - Mathf.FloorToInt(sc.setTimer / mColorSpeed);
                if (timeTimer >= 1.0f)
                {
                    timeTimer = 0.0f;
                }
                break;
            case VCOLOR_LOOPMODE.往復:
                // The phase ranges from 0 to 1; setTimer 0 starts at the midpoint, 0.5.
                timeTimer = (Mathf.Sin(sc.setTimer * (1.0f / mColorSpeed)) * 0.5f) + 0.5f;
                break;
        }

        if (shaderSc)
        {
            Debug.Log("Rim " + gameObject.name);
        }
        else
        {
            // With no shader script, the components are looked up again for the next call.
            sc = gameObject.GetComponent<EffAnimationScript>();
            shaderSc = gameObject.GetComponent<EffShaderAnmScript>();
        }

    }
}
