/*
 * Moves the sprite by (x, y) over dulationSecond through TweenFacade, optionally on Start. When
 * the tween completes it runs the callback and, when loop is set, snaps back to the Start position
 * and plays again.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SimpleMoveByAnimation : MonoBehaviour
{
	public bool autoStart;
	public float dulationSecond;
	public bool loop;
	public int x;
	public int y;

	private OnFinish onFinish;

	private Vector3 initPosition;

	public iTween.EaseType easeType;
	
	public delegate void OnFinish();
	

	public void Start()
	{
		initPosition = transform.localPosition;
		if(autoStart)
		{
			Play();
		}
	}
	/// <summary>
	/// Play the animation.
	/// </summary>
	public void Play(SimpleMoveByAnimation.OnFinish onFinish = null){
		if(x == 0 && y == 0)
		{
			Debug.Log ("moveBy x,y is 0:" + gameObject.name);
			return;
		}
		this.onFinish = onFinish;
		// The tween reports completion by calling OnFinishTween on this object by name, so
		// renaming that method breaks completion.
		TweenFacade.MoveXYBy(gameObject,dulationSecond,x,y,easeType,gameObject,"OnFinishTween");
	}

	public void OnFinishTween()
	{
		if(onFinish != null){
			onFinish();
		}
		if(loop)
		{
			iTween.Init(gameObject);
			transform.localPosition = initPosition;
			// Play with no argument clears onFinish, so in loop mode the callback runs only after
			// the first pass.
			Play();
		}
	}

	public void Pause()
	{
		TweenFacade.Pause (gameObject);
	}
	
	public void Resume()
	{
		TweenFacade.Resume (gameObject);
	}
	
	public void Stop()
	{
		TweenFacade.Stop (gameObject);
	}
}
