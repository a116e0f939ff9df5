/*
 * Plays a shine sweep on this object's renderer by tweening the material's "_NowTime" from -0.5 to
 * 0.5 with iTween, then setting it to 1. DoFlashRepeat flashes at once and then again each time
 * interval seconds pass, from a coroutine; FlashOnce plays a single sweep. Start must run first
 * because it sets myRenderer and the material.
 */
using UnityEngine;
using System.Collections;

public class WinShineEffect : MonoBehaviour
{
    public Material shineMat;
    private Renderer myRenderer;
    private float timer;
    public bool fflag = false;
    private float flashTime;
    private bool flashed = false;
    public float interval = 8f;


    // Use this for initialization
    void Start()
    {
        myRenderer = gameObject.GetComponent<Renderer>();

        myRenderer.material = shineMat;
        // Initial shader values, held until the first flash overwrites _NowTime.
        myRenderer.material.SetFloat("_NowTime", 0.5f);
        myRenderer.material.SetFloat("_EndTime", 1.0f);
        timer = 0;
        
        
    }
    public bool IsFlashed()
    {
        return flashed;
    }

    public void DoFlashRepeat(float flashTime)
    {
        flashed = true;
        this.flashTime = flashTime;
        Flash();
        StartCoroutine (FlashRepeat ());
    }

    IEnumerator FlashRepeat () {
        // timer accumulates frame time. Once it passes interval, 8 s by default, fflag triggers
        // one flash; setting the public fflag from outside also flashes on the next frame.
        while (true) {
            timer += Time.deltaTime;
            if (interval < timer) {
                fflag = true;
                timer = 0;
            }

            if (fflag) {
                Flash ();
                fflag = false;
            }
            yield return null;
        }
    }


    public void FlashOnce(float flashTime)
    {
        this.flashTime = flashTime;
        Flash();

    }

    public void Flash()
    {
        // iTween calls FlashUpdate and EndFlash by name on this object, so renaming them breaks
        // the sweep.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", -0.5f,
            "to", 0.5f,
            "time", this.flashTime,
            "easetype", iTween.EaseType.linear,
            "onupdate", "FlashUpdate",
            "oncomplete", "EndFlash"));

    }

    void FlashUpdate(float value)
    {
        myRenderer.material.SetFloat("_NowTime", value);
    }

        
    void EndFlash()
    {
        myRenderer.material.SetFloat("_NowTime", 1);
    }
}
