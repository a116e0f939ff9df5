/*
 * Computes a looping colour phase from EffBase's setTimer for a rim effect, with the same three
 * loop modes as the other shader colour scripts. OnEnable finds EffBase, and Start finds the
 * EffShaderAnmation script when updateColorFlag is set. Update proceeds only when both exist and
 * EffBase's ChackUpdate passes. OnDrawGizmos also calls Update, so the scene view advances it in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffShaderRim : MonoBehaviour
{
    [HideInInspector]
    public EffBase effBase;

    [HideInInspector]
    public EffShaderAnmation shaderSc;

    public bool updateColorFlag;

    public Gradient gradientColor;

    public float mColorSpeed = 0.25f;

    private float colorTime;

    private bool editorFlag;

    public VCOLOR_LOOPMODE vColorLoopMode;

    public enum VCOLOR_LOOPMODE
    {
        クランプ,
        ループ,
        往復,
    };

    //通常
    void OnEnable()
    {
        //検出
        if (!effBase)
        {
            effBase = gameObject.GetComponent<EffBase>();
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
        shaderSc = gameObject.GetComponent<EffShaderAnmation>();
        colorTime = 0.0f;
    }

    void OnDrawGizmos()
    {
        Update();
    }

    // Update is called once per frame
    private void Update()
    {
        if (updateColorFlag == false)
        {
            return;
        }

        if (!effBase || !shaderSc)
        {
            return;
        }

        if (effBase.ChackUpdate() == false)
        {
            return;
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
                // Phase is setTimer divided by mColorSpeed, clamped at 1; with 0.25, a timer of
                // 0.5 gives 1.
                colorTime = effBase.setTimer * (1.0f / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 1.0f;
                }
                break;
            case VCOLOR_LOOPMODE.ループ:
                // Fractional part of setTimer / mColorSpeed, so the phase wraps every mColorSpeed
                // timer units.
                colorTime = effBase.setTimer / mColorSpeed - Mathf.FloorToInt(effBase.setTimer / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 0.0f;
                }
                break;
            case VCOLOR_LOOPMODE.往復:
                colorTime = (Mathf.Sin(effBase.setTimer * (1.0f / mColorSpeed)) * 0.5f) + 0.5f;
                break;
        }

        // Without the shader script, Start runs again to look it up for the next call.
        if (shaderSc)
        {
            Debug.Log("Rim " + gameObject.name);
        }
        else
        {
            Start();
        }
    }
}
