/*
 * Plays the effect named in sfxName each time AnimationStart is invoked.
 */
using UnityEngine;

public class SFXManagerOnAnimationStart : MonoBehaviour {

    public string sfxName;

    public void AnimationStart()
    {
        SoundManagerFacede.Instance.PlayEffect(sfxName);
    }
}
