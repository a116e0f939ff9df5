/*
 * Makes a renderer flash once right away and then again every interval seconds. Start installs
 * shineMat and sets its resting "_NowTime" and "_EndTime", DoFlashRepeat fires one flash and
 * starts a frame loop that counts time, and each Flash tweens "_NowTime" from -0.3 to 0.3 over 2 s
 * before EndFlash leaves it at 1.0.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 一定時間おきにキラキラする エフェクト
/// </summary>
public class IconShineRepeat : MonoBehaviour
{
    public Material shineMat;

    Renderer myRenderer;

    public float interval = 8;
    public float timer;
    public bool fflag;

    void Start()
    {
        myRenderer = this.gameObject.GetComponent<Renderer>();
        // After assigning shineMat, reading material returns this renderer's own instance, so the
        // SetFloat calls do not alter shineMat itself.
        myRenderer.material = shineMat;
        myRenderer.material.SetFloat("_NowTime", 0.5f);
        myRenderer.material.SetFloat("_EndTime", 1.0f); // phaseは1
        timer = 0.0f;
    }


    /// <summary>
    /// repeat set
    /// </summary>
    public void DoFlashRepeat()
    {
        Flash();
        // Each call starts another loop on the shared timer, so two calls make it advance twice
        // per frame.
        StartCoroutine(FlashRepeat());
    }

    IEnumerator FlashRepeat()
    {
        for (; ; )
        {
            timer += Time.deltaTime;
            // With interval 8 the counter must pass 8 s; it then restarts at 0 and the flag
            // triggers one Flash on this same frame.
            if (interval < timer)
            {
                fflag = true;
                timer = 0;
            }
            if (fflag)
            {
                Flash();
                fflag = false;
            }
            yield return null;
        }
    }

    public void Flash()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", -0.3f, "to", 0.3f
                                     , "time", 2.0f, "easetype", iTween.EaseType.easeInQuad
                                     , "onupdate", "FlashUpdate"
                                     , "oncomplete", "EndFlash"
                                     ));
    }


    void FlashUpdate(float value)
    {
        myRenderer.material.SetFloat("_NowTime", value);
    }

    void EndFlash()
    {
        myRenderer.material.SetFloat("_NowTime", 1.0f); // phaseは1
    }
}
