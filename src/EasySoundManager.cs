/*
 * Keeps one music source and a growing pool of effect sources on the same GameObject, all loading
 * clips from Resources/Sound. Clips can be cached in a persistent map or in a temporary one that
 * ClearTemporary empties. Lookups check the temporary map first, then the persistent one, and
 * otherwise load the clip uncached. An effect source counts as free while its clip is null, which
 * WaitFinishSfx restores after playback. A music change crossfades from the old source, held in
 * oldSource, to a newly created one; Awake must run first because it creates the music source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EasySoundManager : SingletonMonoBehaviour<EasySoundManager>
{
    private AudioSource bgmAudioSource;
    private float bgmVolume;
    private float sfxVolume;
    private bool muteBgm;
    private bool muteSfx;
    private string nowBgmName;
    private AudioSource oldSource;
    /// <summary>
    /// Sources are never removed from this list; one whose clip is null is free for reuse.
    /// </summary>
    private List<AudioSource> sfxAudioSourceList = new List<AudioSource>();

    /// <summary>
    /// Keys are file names under Resources/Sound; both pool methods reject a name found in either
    /// map, so a name sits in at most one.
    /// </summary>
    private Dictionary<string,AudioClip> persistentMap = new Dictionary<string,AudioClip>();
    private Dictionary<string,AudioClip> temporaryMap = new Dictionary<string,AudioClip>();

    /// <summary>
    /// Seconds for a full fade; each frame's volume change is scaled by Time.deltaTime / fadeTime.
    /// </summary>
    public float fadeTime = 0.5f;

    public bool IsMuteBGM(){
        return muteBgm;
    }

    /// <summary>
    /// Nothing in this class removes entries from the persistent map. A missing file is logged and
    /// nothing is stored.
    /// </summary>
    public void PoolPersistent(string name){
        if (persistentMap.ContainsKey(name) || temporaryMap.ContainsKey(name)){
            Debug.LogWarning("Sound [" + name + "] is already Pooled");
            return;
        }
        AudioClip ac = Resources.Load<AudioClip>("Sound/" + name);
        if (ac == null){
            Debug.LogError("the file --" + name + "-- is not in Resources/Sound");
            return;
        }
        persistentMap.Add(name, ac);
    }

    /// <summary>
    /// Only the cached references are dropped; a source already holding one of these clips keeps
    /// it.
    /// </summary>
    public void ClearTemporary(){
        temporaryMap.Clear();
    }

    public void PoolTemporaryMap(string name){
        if (persistentMap.ContainsKey(name) || temporaryMap.ContainsKey(name)){
            Debug.LogWarning("Sound [" + name + "] is already Pooled");
            return;
        }
        AudioClip ac = Resources.Load<AudioClip>("Sound/" + name);
        if (ac == null){
            Debug.LogError("the file --" + name + "-- is not in Resources/Sound");
            return;
        }
        temporaryMap.Add(name, ac);
    }

    public void SetVolumeBgm(float volume)
    {
        bgmVolume = volume;
        // Takes effect on the current music source at once, whereas a new effect volume applies
        // only from the next PlaySfx.
        bgmAudioSource.volume = volume;
    }

    public void SetVolumeSfx(float volume)
    {
        sfxVolume = volume;
    }

    public void MuteBgm(bool mute)
    {
        muteBgm = mute;
        if (mute)
        {
            bgmAudioSource.Stop();
        }
        else
        {
            // Unmuting plays whatever clip the current source still holds.
            bgmAudioSource.Play();
        }
    }

    public void MuteSfx(bool mute)
    {
        muteSfx = mute;
        if (mute)
        {
            // Unmuting does not restart effects stopped here.
            for (int i = 0; i < sfxAudioSourceList.Count; ++i)
            {
                sfxAudioSourceList[i].Stop();
            }
        }
    }

    protected override void Awake()
    {
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.playOnAwake = false;
    }

    /// <summary>
    /// Returns the playing source so the caller can adjust it, or null when effects are muted or no
    /// clip is found.
    /// </summary>
    public AudioSource PlaySfx(string name)
    {
        if (muteSfx)
        {
            return null;
        }

        AudioSource audioSource = GetSfxAudioSource();

        if (temporaryMap.ContainsKey(name)){
            audioSource.clip = temporaryMap[name];
        }else if (persistentMap.ContainsKey(name)){
            audioSource.clip = persistentMap[name];
        }else{
            // A clip that is not pooled is loaded again on every call.
            audioSource.clip = Resources.Load<AudioClip>("Sound/" + name);
        }

        // The source is left with a null clip, so it stays free in the pool.
        if (audioSource.clip == null)
        {
            Debug.LogError("the file --" + name + "-- is not in Resources/Sound");
            return null;
        }
        audioSource.volume = sfxVolume;
        audioSource.Play();
        StartCoroutine(WaitFinishSfx(audioSource));

        return audioSource;
    }

    private IEnumerator WaitFinishSfx(AudioSource audioSource)
    {
        // Waiting the clip length and then polling isPlaying covers a clip still sounding at that
        // point; clearing the clip afterwards returns the source to the pool.
        yield return new WaitForSeconds(audioSource.clip.length);
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        audioSource.clip = null;
    }

    private AudioSource GetSfxAudioSource()
    {
        // The first free source is reused; if every source holds a clip, a new one is added, so
        // the pool grows to the largest number of overlapping effects.
        for (int i = 0; i < sfxAudioSourceList.Count; ++i)
        {
            if (sfxAudioSourceList[i].clip == null)
            {
                return sfxAudioSourceList[i];
            }
        }
        AudioSource source = gameObject.AddComponent<AudioSource>();
       source.loop = false;
        source.playOnAwake = false;
        sfxAudioSourceList.Add(source);
        return source;
    }

    public void PlayBgm(string name, bool isLoop)
    {
        if (muteBgm)
        {
            return;
        }

        // Repeating the current name is ignored while it plays. StopBgm clears nowBgmName.
        if (nowBgmName == name)
        {
            return;
        }
        nowBgmName = name;

        StopCoroutine("FadeBgm");
        
        // A crossfade still in progress leaves its outgoing source here; destroying it keeps at
        // most one old source.
        if (oldSource != null)
        {
            Destroy(oldSource);
        }

        StartCoroutine(FadeBgm(name, isLoop));
    }

    public IEnumerator FadeBgm(string name, bool isLoop)
    {
        // The old source fades at a rate based on its own starting volume, so both fades take
        // fadeTime. With fadeTime 0.5 and 0.02 s frames, each frame moves 4% of the volume, about
        // 25 frames in all.
        float before = bgmAudioSource.volume;
        
        oldSource = bgmAudioSource;
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.volume = 0;

        if (temporaryMap.ContainsKey(name)){
            bgmAudioSource.clip = temporaryMap[name];
        }else if (persistentMap.ContainsKey(name)){
            bgmAudioSource.clip = persistentMap[name];
        }else{
            bgmAudioSource.clip = Resources.Load<AudioClip>("Sound/" + name);
        }

        // The fade still runs when the clip is missing.
        if (bgmAudioSource.clip == null)
        {
            Debug.LogError("the file --" + name + "-- is not in Resources/Sound");
        }
        bgmAudioSource.volume = 0;
        bgmAudioSource.loop = isLoop;
        bgmAudioSource.Play();

        // If bgmVolume is 0 the loop never runs, and the old source is destroyed at once.
        while (bgmAudioSource.volume < bgmVolume)
        {
            if (oldSource != null)
            {
                oldSource.volume -= before * (Time.deltaTime / fadeTime);
            }
            bgmAudioSource.volume += bgmVolume * (Time.deltaTime / fadeTime);
            yield return null;
        }
        
        if (oldSource != null)
        {
            Destroy(oldSource);
            oldSource = null;
        }
    }

    public void StopSfx()
    {
        // Stops and frees every source that holds a clip.
        for (int i = 0; i < sfxAudioSourceList.Count; ++i)
        {
            if (sfxAudioSourceList[i].clip != null)
            {
                sfxAudioSourceList[i].Stop();
                sfxAudioSourceList[i].clip = null;
            }
        }
    }

    public void StopBgm()
    {
        // Clearing the name lets a later PlayBgm with the same name start again.
        nowBgmName = null;
        StartCoroutine(StopBgmCoroutin());
    }

    public IEnumerator StopBgmCoroutin()
    {
        // Fades to zero, then stops the source, drops its clip and resets its volume to bgmVolume.
        if (bgmAudioSource.clip != null)
        {
            while (bgmAudioSource.volume > 0f)
            {
                bgmAudioSource.volume -= bgmVolume * (Time.deltaTime / fadeTime);
                yield return null;
            }
            bgmAudioSource.Stop();
            bgmAudioSource.clip = null;
            bgmAudioSource.volume = bgmVolume;
        }
    }

}
