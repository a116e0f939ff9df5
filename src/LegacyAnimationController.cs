/*
 * Plays legacy Animation clips by name from animationList and remembers the last one started, so
 * WaitUntil coroutines can react to it. Completion callbacks are timed by a coroutine that waits
 * for the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class LegacyAnimationController : MonoBehaviour
{
    public List<AnimationClip> animationList;

	private string nowAnimationName;

    private Animation anim;

    void Awake()
    {
        anim = GetComponent<Animation>();
    }

    /// <summary>
    /// An unknown name logs an error and onFinish never runs. The callback fires after clip.length
    /// scaled seconds, even if the clip was replaced in the meantime.
    /// </summary>
    public void StartAnimation(string animationName,DelegateList.OnFinish onFinish = null)
    {

        for(int i=0; i<animationList.Count; i++)
        {
            AnimationClip animClip = animationList[i];
            Debug.Log ("animClip.name:" + animClip.name);
            Debug.Log ("animationName:" + animationName);
			if(animClip.name == animationName)
			{
							anim.Play(animationName);
							nowAnimationName = animationName;
							if(onFinish != null)
							{
								StartCoroutine(WaitFinish(animClip.length,onFinish));
							}
				return;
			}
        }

		Debug.LogError ("animationName:" + animationName + " don\'t be registered");

    }

	/// <summary>
	/// onFinish runs just as nextAnim starts, and nextAnim gets no callback of its own.
	/// </summary>
	public void StartAnimation(string animationName,string nextAnim,DelegateList.OnFinish onFinish = null)
	{
		StartAnimation (animationName, ()=>{
			StartAnimation(nextAnim);
			if(onFinish != null)
			{
				onFinish();
			}
		});
	}

	private IEnumerator WaitFinish(float time,DelegateList.OnFinish onFinish)
	{
		yield return new WaitForSeconds (time);
		if(onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// Start this with StartCoroutine; it polls each frame until a successful StartAnimation has
	/// set this name.
	/// </summary>
	public IEnumerator WaitUntil(string animationName,DelegateList.OnFinish onFinish)
	{
		while(animationName != nowAnimationName)
		{
			yield return null;
		}
		if(onFinish != null)
        {
            onFinish();
        }
    }


}
