/*
 * Tints the shader script's material over time. Each frame it maps the animation script's setTimer
 * to a 0 to 1 position by the chosen loop mode, samples gradientColor there and writes the colour
 * to the material's _Color. OnEnable finds the animation script, and Start finds the shader script
 * only when updateColorFlag is set. Update runs only when both exist and the animation script's
 * ChackUpdate passes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffShaderColorSc : MonoBehaviour
{
    [HideInInspector]
    public EffAnimationScript aSc;

    [HideInInspector]
    public EffShaderAnmScript shaderSc;

    public bool updateColorFlag;

    public Gradient gradientColor;

    public float mColorSpeed = 0.25f;

    private float colorTime;

    public VCOLOR_LOOPMODE vColorLoopMode;

    /// <summary>
    /// クランプ holds at the gradient's end, ループ wraps back to its start, and 往復 swings between both
    /// ends along a sine.
    /// </summary>
    public enum VCOLOR_LOOPMODE
    {
        クランプ,
        ループ,
        往復,
    };


    //通常
    private void OnEnable()
    {
        //検出
        if (!aSc)
        {
            aSc = gameObject.GetComponent<EffAnimationScript>();
            colorTime = 0.0f;
        }
    }

    //通常
    // Use this for initialization
    private void Start()
    {
        if (updateColorFlag == false)
        {
            return;
        }

        //検出
        shaderSc = gameObject.GetComponent<EffShaderAnmScript>();
        colorTime = 0.0f;
    }

    // Update is called once per frame
    //通常
    private void Update()
    {
        if (updateColorFlag == false)
        {
            return;
        }

        if (!aSc || !shaderSc)
        {
            return;
        }

        if (aSc.ChackUpdate() == false)
        {
            return;
        }

        SetColor();
    }

    public void SetColor()
    {
        if (!shaderSc.mat)
        {
            return;
        }

        switch (vColorLoopMode)
        {
            case VCOLOR_LOOPMODE.クランプ:
                // mColorSpeed is the timer span of one full gradient pass and must be nonzero;
                // with 0.25, a setTimer of 0.1 gives 0.4, and 0.5 gives 2, which is clamped to 1.
                colorTime = aSc.setTimer * (1.0f / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 1.0f;
                }
                break;
            case VCOLOR_LOOPMODE.ループ:
                // Keeps the fractional part: setTimer 0.3 with speed 0.25 gives 1.2, so the phase
                // is 0.2.
                colorTime = aSc.setTimer / mColorSpeed - Mathf.FloorToInt(aSc.setTimer / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 0.0f;
                }
                break;
            case VCOLOR_LOOPMODE.往復:
                // The sine is mapped into 0 to 1; with speed 0.25, one full swing takes 2π × 0.25,
                // about 1.57 timer units.
                colorTime = (Mathf.Sin(aSc.setTimer * (1.0f / mColorSpeed)) * 0.5f) + 0.5f;
                break;
        }

        Color color = gradientColor.Evaluate(colorTime);

        if (shaderSc.mat)
        {
            shaderSc.mat.SetColor("_Color", color);
        }
    }

    //通常
    void OnValidate()
    {
        // Re-runs after inspector edits so the edit-mode preview follows changes; without the
        // shader script, it runs Start to look the script up.
        if (shaderSc)
        {
            Update();
        }
        else
        {
            Start();
        }
    }
}
