/*
 * Computes a colour phase for a rim effect from EffAnimationScript's setTimer, with the shared
 * three loop modes. OnEnable finds the animation script, and Start finds the EffShaderAnmScript
 * only while updateColorFlag is set. Update continues only when both references exist and
 * ChackUpdate on the animation script passes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffShaderRimSc : MonoBehaviour
{
    [HideInInspector]
    public EffAnimationScript aSc;

    [HideInInspector]
    public EffShaderAnmScript shaderSc;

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

        // Both references are needed; shaderSc stays null if updateColorFlag was off at Start.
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
        if (updateColorFlag == false)
        {
            return;
        }

        switch (vColorLoopMode)
        {
            case VCOLOR_LOOPMODE.クランプ:
                // Clamp mode: setTimer 0.2 over mColorSpeed 0.25 gives 0.8, while 0.3 gives 1.2,
                // which is held at 1.
                colorTime = aSc.setTimer * (1.0f / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 1.0f;
                }
                break;
            case VCOLOR_LOOPMODE.ループ:
                // Wrap mode keeps only the fractional part, so 1.2 becomes 0.2.
                colorTime = aSc.setTimer / mColorSpeed - Mathf.FloorToInt(aSc.setTimer / mColorSpeed);
                if (colorTime >= 1.0f)
                {
                    colorTime = 0.0f;
                }
                break;
            case VCOLOR_LOOPMODE.往復:
                colorTime = (Mathf.Sin(aSc.setTimer * (1.0f / mColorSpeed)) * 0.5f) + 0.5f;
                break;
        }

        // Without the shader script, Start runs again to fetch it.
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
