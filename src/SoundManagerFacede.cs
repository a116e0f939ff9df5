/*
 * Singleton front for EasySoundManager. PlayBGM stores the name in soundName and requests it with
 * a Bgm prefix, so "Title" plays "BgmTitle"; effect names are passed on unchanged.
 */
using UnityEngine;

public class SoundManagerFacede : SingletonMonoBehaviour<SoundManagerFacede>
{

    public string soundName;

    public void PlayClick()
    {
        EasySoundManager.Instance.PlaySfx("SfxButtonClick");
    }

    public AudioSource PlayEffect(string soundName)
    {
        return EasySoundManager.Instance.PlaySfx(soundName);
    }

    public void PlayBGM(string soundName)
    {
        this.soundName = soundName;
        EasySoundManager.Instance.PlayBgm("Bgm"+soundName,true);
    }
}
