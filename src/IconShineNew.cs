/*
 * Loops a shine on its sprite while enabled: OnEnable caches the material and starts a 0 to 1
 * sweep of "_NowTime" over 0.6 s, and EndFlush parks the value at 2.0 and starts the next sweep at
 * once, so each completion begins another flash.
 */
using UnityEngine;

public class IconShineNew : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    Material shineMaterial;

    void OnEnable()
    {
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        shineMaterial = spriteRenderer.material;
        shineMaterial.SetFloat("_EndTime", 1.0f);
        FlashSprite(true);
    }

    public void FlashSprite(bool critical)
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f
                                    , "time", 0.6f, "easetype", iTween.EaseType.easeInOutSine
                                    , "onupdate", "Flush"
                                    , "oncomplete", "EndFlush"
                                    ));
    }

    void Flush(float value)
    {
        shineMaterial.SetFloat("_NowTime", value);
    }

    void EndFlush()
    {
        shineMaterial.SetFloat("_NowTime", 2.0f);
        // Restarting from the completion callback is what keeps the loop going.
        FlashSprite(true);
    }
}
