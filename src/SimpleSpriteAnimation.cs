/*
 * Steps a SpriteRenderer through animList, one sprite per flameSpeedSecond, in a coroutine that
 * Play starts, and OnEnable starts it whenever autoStart is set. Pause, Resume and Stop only flip
 * flags that the coroutine checks before each frame. After the last frame it plays finishSound,
 * waits delayFinishSeconds, then clears, restores or keeps the sprite and calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleSpriteAnimation : MonoBehaviour
{
    public List<Sprite> animList;
    public bool autoStart;
    public float flameSpeedSecond;
	public bool loop;
	public bool autoNull;
	public bool keepFinish;
	public float delayStartSeconds;
	public float delayFinishSeconds;
	public string finishSound;
	
	private OnFinish onFinish;

	private SpriteRenderer spriteRenderer;

	private bool isPause;
	private bool isStop;

    public delegate void OnFinish();


    private void Awake()
    {
		spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            Debug.Log(gameObject.name + " don't have SpriteRenderer");
        }
	}

    public void OnEnable()
    {
		if(autoStart)
		{
			Play ();
		}
	}
    /// <summary>
    /// Play the animation.
    /// </summary>
    public void Play(SimpleSpriteAnimation.OnFinish onFinish = null){
		if(animList == null || animList.Count == 0)
		{
			Debug.Log ("animList is null or 0:" + gameObject.name);
			return;
		}
		this.onFinish = onFinish;
		isStop = false;
		// Calling Play while a run is active starts a second coroutine alongside the first.
		StartCoroutine (PlayCoroutine ());
	}

	IEnumerator PlayCoroutine()
	{
		if(delayStartSeconds != 0){
			yield return new WaitForSeconds(delayStartSeconds);
		}
		// The sprite showing after the start delay is the one a non-keepFinish run restores.
		Sprite firstSprite = spriteRenderer.sprite;
		for(int i  = 0;i < animList.Count;i++)
		{
			// Stop ends the run at the next frame step with onFinish, but without resetting the
			// sprite, playing the sound or looping.
			if(isStop){
				if(onFinish != null){
					onFinish();
				}
				yield break;
			}
			// Pausing holds playback on the current sprite until Resume is called.
			while(isPause){
				yield return null;
			}
			spriteRenderer.sprite = animList[i];
			// Four sprites at 0.1 with delays of 0.5 and 0.2 take about 0.5 + 0.4 + 0.2 = 1.1
			// seconds per pass.
			yield return new WaitForSeconds(flameSpeedSecond);
		}
		if(finishSound != string.Empty){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect(finishSound);
		}
		if(delayFinishSeconds != 0){
			yield return new WaitForSeconds(delayFinishSeconds);
		}
		if(autoNull)
		{
			spriteRenderer.sprite = null;
		}else if(!keepFinish)
		{
			spriteRenderer.sprite = firstSprite;
		}
		if(onFinish != null){
			onFinish();
		}
		if(loop)
		{
			// Play() with no argument drops onFinish, so a looping run calls back only after its
			// first pass.
			Play();
		}
	}
	
	public void Pause()
	{
		isPause = true;
	}
	
	public void Resume()
	{
		isPause = false;
		// Because this clears isStop, Resume cancels a Stop that was issued while paused.
		isStop = false;
	}
	
	public void Stop()
	{
		isStop = true;
	}
}
