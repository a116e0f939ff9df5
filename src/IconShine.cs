/*
 * Animates a shine shader on the sprite's material: iTween tweens a value and sends it by name to
 * Flush, which writes it into "_NowTime", and EndFlush parks "_NowTime" at 2.0 when the tween
 * completes.
 */
using UnityEngine;

public class IconShine : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    void OnEnable()
    {
        // OnEnable must run before Flush or EndFlush, since they use this cached renderer; reading
        // material gives this renderer its own material instance.
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        spriteRenderer.material.SetFloat("_EndTime", 1.0f);
    }

    public void FlashSprite(bool critical)
    {
        // Sweeps "_NowTime" from 0 to 0.6 over 0.6 s; "Flush" and "EndFlush" are received as
        // messages on this object.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 0.6f
                                    , "time", 0.6f, "easetype", iTween.EaseType.easeInOutSine
                                    , "onupdate", "Flush"
                                    , "oncomplete", "EndFlush"
                                    ));
    }

    public void FlashSpriteLong(bool critical, float distance, float time)
    {
        // Same sweep with caller-chosen end value and duration, e.g. distance 1.2 and time 1.5 go
        // from 0 to 1.2 over 1.5 s.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", distance
                                    , "time", time, "easetype", iTween.EaseType.easeInOutSine
                                    , "onupdate", "Flush"
                                    , "oncomplete", "EndFlush"
                                    ));
    }

    public void Flush(float value)
    {
        spriteRenderer.material.SetFloat("_NowTime", value);
    }

    void EndFlush()
    {
        spriteRenderer.material.SetFloat("_NowTime", 2.0f);

    }
}
