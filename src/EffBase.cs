/*
 * Effect clock without transform animation. It keeps startTime, derives setTimer through the delay
 * and half-rate gates in ChackUpdate, and deactivates the object once thisDeleatTime has passed.
 * EffControllerScript drives it through SkipStart, ParticleSkipStart, Stop and ReStart, and
 * EffAnimationColor shares its delTimer and delayTimer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(EffAnimationSet))]
public class EffBase : MonoBehaviour
{
	public ParticleSystem particleSys;

	public bool halfUpdateFlag;
	public bool halfUpdate;

	// 継続時間
	public bool thisDeleatFlag;
	public float thisDeleatTime;
	/// <summary>
	/// Gradient position that EffAnimationColor writes. Nothing in this class touches it.
	/// </summary>
	public float delTimer;

	// アップデート後の経過時間
	public float delayTimer;

	public float startTime;
	// エフェクト経過時間
	public float timer;

	// アップデートの経過時間待ち
	public bool updateDelayFlag;
	public float updateDelayTime;

	public bool timeScaleFlag = true;

	// シーク
	public float seekTime;

	// タイマー
	public float setTimer;

	public void Start()
	{
		SkipStart(0);

		if (updateDelayFlag)
		{
			// Zeroed so that readers see 0, not a stale value, until the delay ends.
			setTimer = 0;
		}
	}

	public void SkipStart(float flame)
	{
		if (flame - updateDelayTime < 0f)
		{
			startTime = GetTime() - flame;
		}
		else
		{
			startTime = GetTime() - flame;
		}
		stopFlag = false;
	}

	public void ParticleSkipStart(float flame)
	{
		if (particleSys)
		{
			particleSys.Clear();
			particleSys.Simulate(flame);
			particleSys.Play();
		}
	}

	public void ReStart()
	{
		SkipStart(stopSaveTime);
		if (particleSys)
		{
			particleSys.Play();
		}
	}

	bool stopFlag;
	float stopSaveTime;
	public void Stop()
	{
		// The elapsed time still includes the delay, and ReStart feeds it back to SkipStart. A
		// second Stop keeps the first one's time.
		if (!stopFlag)
			stopSaveTime = GetTime() - startTime;
		stopFlag = true;
		if (particleSys)
		{
			particleSys.Pause();
		}
	}
	public float GetTime()
	{
		if (timeScaleFlag)
		{
			return Time.time;
		}
		else
		{
			return Time.realtimeSinceStartup;
		}
	}

	public bool ChackUpdate()
	{
		if (stopFlag)
		{
			return false;
		}

		// 時間更新
		setTimer = GetTime() - startTime;

		if (updateDelayFlag)
		{
			if (updateDelayTime > setTimer)
			{
				return false;
			}
			// setTimer becomes the time since the delay ended, e.g. 3.2 s elapsed with a 1 s delay
			// gives 2.2.
			setTimer -= updateDelayTime;
		}

		if(halfUpdateFlag)
		{
			if(halfUpdate)
			{
				halfUpdate = false;
				return false;
			}
			halfUpdate = true;
		}
		return true;
	}


	public void Update()
	{
		if (!ChackUpdate())
			return;

		
		if (thisDeleatFlag)
		{
			if (thisDeleatTime < setTimer)
			{
				this.gameObject.SetActive(false);
			}
		}
	}



}
