/*
 * Runs one effect by scheduling coroutines timed from startTime: it activates delayed child
 * objects, sends SendMessage calls, plays audio clips and destroys itself. Every schedule is
 * offset by progressTime, the effect time already elapsed. Awake runs Init once. SkipStart stops
 * all the coroutines, sets progressTime and reruns Init to seek. Stop folds the elapsed time into
 * progressTime and stops each EffBase, and ReStart resumes from there. With timeScaleFlag off, the
 * coroutines poll timer, which Update refreshes from real time, instead of using WaitForSeconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class EffControllerScript : MonoBehaviour
{

	// 登録されたオブジェクト
	public GameObject[] effObject;
	[HideInInspector]
	public EffBase[] baseSc;

	[HideInInspector]
	public bool effLoop;

	public bool destroyFlag;
	private float startTime;
	private float timer;
	/// <summary>
	/// Effect time already elapsed, which is subtracted from every scheduled time. For example, a
	/// clip at 3 s with progressTime 1 starts after 2 s.
	/// </summary>
	public float progressTime;
	// Setactive trueに実装されたオブジェクト
	[HideInInspector]
	public List<GameObject> activTrueObj = new List<GameObject>();

	// Setactive falseに実装されたオブジェクト
	[HideInInspector]
	public List<GameObject> activFalseObj = new List<GameObject>();


	public float destroyTime = 1f;
	public bool timeScaleFlag = true;

	[HideInInspector]
	public List<GameObject> sendMessageObj = new List<GameObject>();
	/// <summary>
	/// These lists are read at the same index i as sendMessageObj. paramId[i] picks the argument: 0
	/// none, 1 parameterInt, 2 parameterFloat, 3 parameterString, 4 parameterGameObject.
	/// </summary>
	[HideInInspector]
	public List<string> methodName = new List<string>();
	[HideInInspector]
	public List<int> paramId = new List<int>();
	[HideInInspector]
	public List<float> sendMessageTime = new List<float>();

	[HideInInspector]
	public List<AudioClip> audioClip = new List<AudioClip>();
	/// <summary>
	/// Paired with audioClip by index.
	/// </summary>
	[HideInInspector]
	public List<float> audioTime = new List<float>();

	[HideInInspector]
	public List<int> parameterInt = new List<int>();
	[HideInInspector]
	public List<float> parameterFloat = new List<float>();
	[HideInInspector]
	public List<string> parameterString = new List<string>();
	[HideInInspector]
	public List<GameObject> parameterGameObject = new List<GameObject>();

	void Awake()
	{
		Init();
	}


	// 設定情報の適用
	void Init()
	{
		startTime = timeScaleFlag ? Time.time : Time.realtimeSinceStartup;
		// falseで実装されたオブジェクトのディレイ
		foreach (var go in activFalseObj)
		{
			var baseSc = go.GetComponent<EffBase>();
			// An object whose delayTimer is above progressTime is hidden now. Every listed object,
			// hidden or not, gets an EffDelay coroutine that decides when it turns on.
			if (baseSc.delayTimer > progressTime)
			{
				go.SetActive(false);
			}
			StartCoroutine("EffDelay", go);
		}

		// 破棄の実装
		if (destroyFlag)
		{
			StartCoroutine("EffDestroy");
		}
		// メッセージの実装
		if (sendMessageObj.Count > 0)
		{
			for (int i = 0; i < sendMessageObj.Count; i++)
			{
                 StartCoroutine("EffSendMessage", i);
			}
		}

		// サウンド
		if (audioClip.Count > 0)
		{
			for (int i = 0; i < audioClip.Count; i++)
			{
				StartCoroutine("EffAudioClip", i);
			}
		}
	}

	void Update()
	{
		if (timeScaleFlag)
		{
			timer = Time.time;
		}
		else
		{
			timer = Time.realtimeSinceStartup;
		}
	}


	// EffectObjDestroy///////////////////////////////////////////////////////////////////////////////////
	IEnumerator EffDestroy()
	{
		// WaitForSeconds follows timeScale, so unscaled mode polls timer each frame instead.
		if (timeScaleFlag)
		{
			yield return new WaitForSeconds(destroyTime - progressTime);
		}
		else
		{
			while (timer - startTime < destroyTime - progressTime)
			{
				yield return null;
			}
		}
		Destroy(this.gameObject);
		yield return null;
	}

	// Message//////////////////////////////
	IEnumerator EffSendMessage(int i)
	{
		// 時間差が出ないように1個前の開始時間から現在を減算した時間だけ待機時間を出す
		if (timeScaleFlag)
		{
			// In scaled mode, a message already behind progressTime is skipped. In unscaled mode
			// the loop ends at once and the message is sent.
			var waitTime = sendMessageTime[i] - progressTime;
			if (waitTime < 0)
			{
				yield break;
			}

			yield return new WaitForSeconds(waitTime);
		}
		else
		{
			while (timer - startTime < sendMessageTime[i] - progressTime)
			{
				yield return null;
			}
		}

		switch (paramId[i])
		{
			case 0:
				sendMessageObj[i].SendMessage(methodName[i], SendMessageOptions.DontRequireReceiver);
				break;
			case 1:
				sendMessageObj[i].SendMessage(methodName[i], parameterInt[i], SendMessageOptions.DontRequireReceiver);
				break;
			case 2:
				sendMessageObj[i].SendMessage(methodName[i], parameterFloat[i], SendMessageOptions.DontRequireReceiver);
				break;
			case 3:
				sendMessageObj[i].SendMessage(methodName[i], parameterString[i], SendMessageOptions.DontRequireReceiver);
				break;
			case 4:
				sendMessageObj[i].SendMessage(methodName[i], parameterGameObject[i], SendMessageOptions.DontRequireReceiver);
				break;

			default:
				Debug.Log("paramId");
				break;
		}
		yield return null;
	}

	IEnumerator EffAudioClip(int i)
	{
		// 時間差が出ないように1個前の開始時間から現在を減算した時間だけ待機時間を出す
		if (timeScaleFlag)
		{
			var waitTime = audioTime[i] - progressTime;
			if (waitTime < 0)
			{
				yield break;
			}

			yield return new WaitForSeconds(waitTime);
		}
		else
		{
			while (timer - startTime < audioTime[i] - progressTime)
			{
				yield return null;
			}
		}

		// A single AudioSource is added on first use and then reused, so a later clip replaces an
		// earlier one that is still playing.
		if (!gameObject.GetComponent<AudioSource>())
		{
			gameObject.AddComponent<AudioSource>();
		}
		GetComponent<AudioSource>().clip = audioClip[i];
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().playOnAwake = false;
		GetComponent<AudioSource>().Play();
	}

	/////////////////////////////////
	public void ReStart()
	{
		// Message coroutines are not started again, so they do not replay on restart. Audio that
		// Stop ended starts again for the clips not yet due.
		startTime = timeScaleFlag ? Time.time : Time.realtimeSinceStartup;
		// 破棄の実装
		if (destroyFlag)
		{
			StartCoroutine("EffDestroy");
		}
		for (int i = 0; i < audioClip.Count; i++)
		{
			if (audioTime[i] >= progressTime)
			{
				StartCoroutine("EffAudioClip", i);
			}
		}

		foreach (var var in baseSc)
		{
			var.ReStart();
		}
	}

	public void SkipStart(float flame)
	{
		// Stopping by name ends all instances of that coroutine.
		StopCoroutine("EffDestroy");
		StopCoroutine("EffDelay");
		StopCoroutine("EffSendMessage");
		StopCoroutine("EffAudioClip");

		progressTime = flame;
		// Init resets startTime and reschedules everything relative to flame.
		Init();

		foreach (var go in activTrueObj)
		{
			var baseSc = go.GetComponent<EffBase>();
			// Active objects still within their lifetime at the seek point are switched back on,
			// and then each EffBase clock and particle system jumps to progressTime.
			if (baseSc.thisDeleatFlag && baseSc.thisDeleatTime > progressTime)
			{
				go.SetActive(true);
			}
			baseSc.SkipStart(progressTime);
			baseSc.ParticleSkipStart(progressTime);
		}
	}

	IEnumerator EffDelay(GameObject go)
	{
		var baseSc = go.GetComponent<EffBase>();
		// updateTime is when the object's life ends (lifetime plus delay), and it is effectively
		// unbounded without thisDeleatFlag. Example with delay 1 and lifetime 2: progressTime 0.4
		// waits 0.6 s and then activates; 2.5 activates and seeks at once; 4 leaves the object
		// off.
		var updateTime = baseSc.thisDeleatTime + baseSc.updateDelayTime;
		if (!baseSc.thisDeleatFlag)
		{
			updateTime = 999999f;
		}

		if (progressTime < baseSc.updateDelayTime)
		{
			var delayTime = Mathf.Max(baseSc.updateDelayTime - progressTime, 0);
			if (timeScaleFlag)
			{
				yield return new WaitForSeconds(delayTime);
			}
			else
			{
				while (timer - startTime < delayTime)
				{
					yield return null;
				}
			}
			if (go)
			{
				go.SetActive(true);
			}
		}
		else if (progressTime <= updateTime)
		{
			go.SetActive(true);

			if (baseSc.GetComponent<EffTransform>())
			{
				baseSc.GetComponent<EffTransform>().InitObjAnimation();
			}

			// Waiting one frame lets the newly activated EffBase run its Start, which calls
			// SkipStart(0), before this seek sets the real time.
			yield return null;
			baseSc.SkipStart(progressTime);
			baseSc.ParticleSkipStart(progressTime);
		}
	}


	public void Stop()
	{
		StopCoroutine("EffDestroy");
		StopCoroutine("EffDelay");
		StopCoroutine("EffSendMessage");
		StopCoroutine("EffAudioClip");

		if (destroyFlag)
		{
			// Time since startTime accumulates into progressTime and is capped at destroyTime.
			// Example: progressTime 1, 2.5 s elapsed and destroyTime 3 give 3.
			progressTime = Mathf.Min(progressTime + (timer - startTime), destroyTime);
		}
		else
		{
			progressTime += (timer - startTime);
		}

		foreach (var var in baseSc)
		{
			var.Stop();
		}
	}
}
