/*
 * Drives one reusable effect object: OnPoolInit restarts its sound, optionally schedules
 * AutoDelete after lifeTime and replays a legacy Animation, and OnPoolRelease clears its
 * particles. A finish callback set with SetOnFinish is fired by AutoDelete, OnPoolRelease or
 * OnDestroy, and is nulled after the first of these, so it runs at most once per SetOnFinish.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
    public float lifeTime = 1.0f;
    public bool autoDelete;
	private DelegateList.OnFinish onFinish;
    public void SetOnFinish(DelegateList.OnFinish onFinish)
    {
        this.onFinish = onFinish;
    }
    public void OnPoolInit()
    {
		SFXManagerOnStart sfxMgrOnStart = GetComponent<SFXManagerOnStart>();
		if( sfxMgrOnStart != null){
			sfxMgrOnStart.Restart();
		}
        if (autoDelete)
        {
            // Invoke calls AutoDelete by name after lifeTime seconds, which dismisses the object
            // and fires the callback.
            Invoke("AutoDelete", lifeTime);
        }
        
        // パーティクル使っていないもの
        Animation animation = GetComponent<Animation>();
        if (animation != null)
        {
            animation.Play();
        }
    }

    /// <summary>
    /// Dismisses first and calls the callback afterwards; clearing it keeps a later release or
    /// destroy from firing it a second time.
    /// </summary>
    public void AutoDelete()
    {
        SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
        if (onFinish != null)
        {
            onFinish();
            onFinish = null;
        }
    }

    public void OnPoolRelease()
    {
        ParticleSystem p = GetComponent<ParticleSystem>();
		if(p != null){
        	GetComponent<ParticleSystem>().Clear();
		}
		// GetComponentsInChildren also returns this object's own system, so every particle system
		// in the hierarchy is cleared before reuse.
		foreach(ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()){
			ps.Clear();
		}
        if (onFinish != null)
        {
            onFinish();
            onFinish = null;
        }
    }    

    void OnDestroy()
    {
        if (onFinish != null)
        { 
            onFinish();
            onFinish = null;
        }
    }

    private void Delete()
    {
        SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(gameObject);
        if (onFinish != null)
        {
            onFinish();
            onFinish = null;
        }
    }
}
