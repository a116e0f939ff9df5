/*
 * Shows the bullet and tweens it by 0, -440; when OnFinishBullet is called back it fires onFinish,
 * hides the bullet and resets its local Y to 500.
 */
using UnityEngine;

public class EffectAllySelectedController : MonoBehaviour {

    public GameObject bullet;

    public SimpleSpriteAnimation.OnFinish onFinish;
    void OnPoolInit()
    {
        bullet.SetActive(true);
        TweenFacade.MoveXYBy(bullet, 0.5f, 0, -440, gameObject, "OnFinishBullet");
    }

    void OnFinishBullet()
    {
        onFinish();
        bullet.SetActive(false);
        bullet.transform.SetLocalPositionY(500);
    }

}
