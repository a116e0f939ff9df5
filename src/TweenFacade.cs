/*
 * Wraps iTween behind static helpers that build the option Hashtable for moves, fades, value
 * tweens and scales, and passes pause, resume and stop through to iTween. Overloads without an
 * ease type use easeInOutSine. When a completion method name is given, the callback target falls
 * back to the tweened object itself.
 */
using UnityEngine;
using DG.Tweening;

public class TweenFacade
{
	public static void MoveXYBy(GameObject target, float time, float x, float y, GameObject onFinishTarget = null, string onFinishMethodName = null){
		MoveXYBy (target, time, x, y, iTween.EaseType.easeInOutSine, onFinishTarget, onFinishMethodName);
	}

	public static void MoveXYByLoop(GameObject target, float delay , float time, float x, float y, iTween.EaseType easyType, iTween.LoopType loopType, bool untimeScale = false){
		// Converts the x,y offset from parent space into a world displacement by subtracting the
		// transformed origin. Parent scale and rotation apply, but parent position does not; for
		// example, a parent scaled by 2 turns (1,0) into a world move of 2 on x. Target must have
		// a parent.
		var currentPosition = ( target.transform.parent.TransformPoint ( x,  y,  0 ) - target.transform.parent.TransformPoint ( 0,  0,  0 ) );

		var hash = new System.Collections.Hashtable();
		hash.Add("x", currentPosition.x);
		hash.Add("y", currentPosition.y);
		hash.Add("time", time);

		// Only a nonzero delay is added to the options.
		if (delay != 0) {
			hash.Add("delay", delay);
		}

		hash.Add("easetype", easyType);
		hash.Add("loopType", loopType);

		// ignoretimescale keeps the loop running while Time.timeScale is changed, for example set
		// to 0.
		if (untimeScale) {
			hash.Add("ignoretimescale", true);
		}

		iTween.MoveAdd(target, hash);
	}
	public static void MoveXYBy(GameObject target, float time, float x, float y, iTween.EaseType easyType, GameObject onFinishTarget = null, string onFinishMethodName = null){
		var currentPosition = ( target.transform.parent.TransformPoint ( x,  y,  0 ) - target.transform.parent.TransformPoint ( 0,  0,  0 ) );

		var hash = new System.Collections.Hashtable();
		hash.Add("x", currentPosition.x);
		hash.Add("y", currentPosition.y);
		hash.Add("time", time);
		hash.Add("easetype", easyType);

		// The callback is registered only when a method name is given; an onFinishTarget passed
		// without a name is ignored.
		if (onFinishMethodName != null) {
			if(onFinishTarget == null){
				onFinishTarget =  target;
			}
			hash.Add("oncomplete", onFinishMethodName);
			hash.Add("oncompletetarget", onFinishTarget);
		}
			
		iTween.MoveAdd(target, hash);
	}


	public static void Pause(GameObject target){
		iTween.Pause (target);
	}

	public static void Resume(GameObject target){
		iTween.Resume(target);
	}

	public static void Stop(GameObject target){
		iTween.Stop(target);
	}

	public static void FadeTo(GameObject target, float time, float to, GameObject onFinishTarget = null, string onFinishMethodName = null)
	{
		var hash = new System.Collections.Hashtable();
		hash.Add("time", time);
		// alpha is the opacity the fade ends at. The quiz controller calls this with 1 after
		// zeroing alpha through IxdaLixUtil.FadeZelo, and with 0 to fade its effect out.
		hash.Add("alpha", to );

		if (onFinishMethodName != null) {
			if(onFinishTarget == null){
				onFinishTarget =  target;
			}
			hash.Add("oncomplete", onFinishMethodName);
			hash.Add("oncompletetarget", onFinishTarget);

		}

		iTween.FadeTo( target , hash );
	}

	/// <summary>
	/// Tweens a number from fromTime to toTime over time seconds, passing the current value to the
	/// method named methodName on each update.
	/// </summary>
	public static void ValueTo(GameObject target, float fromTime , float toTime , float time, string methodName){
		iTween.ValueTo(target, iTween.Hash("from", fromTime, 
			"to", toTime, 
			"time",time,
			"onupdate",methodName));
	}
		
	public static void ScaleXYTo(GameObject target, float time, float x, float y, GameObject onFinishTarget = null, string onFinishMethodName = null)
	{
		ScaleXYTo(target, time, x, y,  iTween.EaseType.easeInOutSine, onFinishTarget, onFinishMethodName);
	}

	/// <summary>
	/// Sets absolute x and y scale; z is not in the options, so it keeps its current value.
	/// </summary>
	public static void ScaleXYTo(GameObject target, float time, float x, float y, iTween.EaseType easyType, GameObject onFinishTarget = null, string onFinishMethodName = null)
	{
		var hash = new System.Collections.Hashtable();
		hash.Add("x", x );
		hash.Add("y", y );
		hash.Add("time", time );
		hash.Add("easetype", easyType);

		if (onFinishMethodName != null) {
			if(onFinishTarget == null){
				onFinishTarget =  target;
			}
			hash.Add("oncomplete", onFinishMethodName);
			hash.Add("oncompletetarget", onFinishTarget);
		}

		iTween.ScaleTo( target , hash );
	}
	/// <summary>
	/// Same as the overload above, with a loopType added for repeating scale tweens; a target given
	/// without a method name is ignored here too.
	/// </summary>
	public static void ScaleXYTo(GameObject target, float time, float x, float y, iTween.EaseType easyType, iTween.LoopType loopType, GameObject onFinishTarget = null, string onFinishMethodName = null)
	{
		var hash = new System.Collections.Hashtable();
		hash.Add("x", x );
		hash.Add("y", y );
		hash.Add("time", time );
		hash.Add("easetype", easyType);
		hash.Add("loopType", loopType);

		if (onFinishMethodName != null) {
			if(onFinishTarget == null){
				onFinishTarget =  target;
			}
			hash.Add("oncomplete", onFinishMethodName);
			hash.Add("oncompletetarget", onFinishTarget);
		}

		iTween.ScaleTo( target , hash );
	}

}
