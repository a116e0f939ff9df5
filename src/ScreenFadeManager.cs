/*
 * Fades every material on a target's child renderers between transparent and opaque white over a
 * given time. FadeIn and FadeOut each add a new fading component to one shared host object, which
 * is created on first use. Each component steps its alpha in FixedUpdate, fires its callback, then
 * removes itself.
 */
using System;
using UnityEngine;

public class ScreenFadeManager : MonoBehaviour
{
    public bool fadeIn;

    private float eTime;

    public float blackTime;

    public Action callBack;

    public GameObject target;

    /// <summary>
    /// Shared host for all fade components; it is recreated if it has been destroyed.
    /// </summary>
    private static GameObject obj;

    public static void FadeIn(GameObject target, float time, Action callBack = null)
    {
        if (ScreenFadeManager.obj == null)
        {
            ScreenFadeManager.obj = new GameObject("ScreenFadeManager");
        }

        ScreenFadeManager screenFadeManager = ScreenFadeManager.obj.AddComponent<ScreenFadeManager>();
        screenFadeManager.blackTime = time;
        screenFadeManager.target = target;
        screenFadeManager.callBack = callBack;
        screenFadeManager.fadeIn = true;
    }

    public static void FadeOut(GameObject target, float time, Action callBack = null)
    {
        if (ScreenFadeManager.obj == null)
        {
            ScreenFadeManager.obj = new GameObject("ScreenFadeManager");
        }

        ScreenFadeManager screenFadeManager = ScreenFadeManager.obj.AddComponent<ScreenFadeManager>();
        screenFadeManager.blackTime = time;
        screenFadeManager.target = target;
        screenFadeManager.callBack = callBack;
        screenFadeManager.fadeIn = false;
    }

    private void FixedUpdate()
    {
        // With no target, time does not advance and the component stays attached.
        if (this.target == null)
        {
            return;
        }

        // Time.deltaTime inside FixedUpdate is the fixed step, so progress follows physics ticks.
        this.eTime += Time.deltaTime;
        if (this.eTime < this.blackTime)
        {
            // Linear ramp: 0.15 into a 0.3 fade gives an alpha of 0.5; fade-out uses 1 minus this
            // value.
            float alfa = this.eTime / this.blackTime;
            if (this.fadeIn)
            {
                this.SetAlfa(alfa);
            }
            else
            {
                this.SetAlfa(1f - alfa);
            }
        }
        else
        {
            // The callback runs before the final alpha is set; with a time of zero, this branch is
            // taken on the first tick.
            if (this.callBack != null)
            {
                this.callBack();
                this.callBack = null;
            }

            if (this.fadeIn)
            {
                this.SetAlfa(1f);
            }
            else
            {
                this.SetAlfa(0f);
            }

            UnityEngine.Object.Destroy(this);
        }
    }

    public void SetAlfa(float alfa)
    {
        Color value = new Color(1f, 1f, 1f, alfa);
        Renderer[] componentsInChildren = this.target.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            Renderer renderer = componentsInChildren[i];
            for (int j = 0; j < renderer.materials.Length; j++)
            {
                renderer.materials[j].SetColor(iTween.NamedValueColor._Color.ToString(), value);
            }
        }
    }
}
