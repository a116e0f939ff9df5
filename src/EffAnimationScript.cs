/*
 * Drives this object's local position, rotation and scale from AnimationCurves evaluated on an
 * effect clock, with optional start delay, half-rate updates, auto-deactivation, pause and seek.
 * startTime anchors the clock. ChackUpdate turns it into setTimer, the seconds since the delay
 * ended, and Update feeds setTimer to the SetCurve methods that InitObjAnimation enabled. Stop
 * saves the elapsed time, and ReStart and SkipStart rebase startTime so the clock continues from a
 * chosen point, with the particle system paused and resumed alongside. Other components read and
 * write delTimer, delayTimer and timer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(EffAnimationSet))]
public class EffAnimationScript : MonoBehaviour
{

	private EffectController effc;
	public ParticleSystem particleSys;

	// 最初の座標
	public Vector3 startPosition;
	// 最初の角度
	public Vector3 startRotation;
	// 最初のスケール
	public Vector3 startScale;

	public Vector3 defaultPos;
	public Vector3 defaultRot;
	/// <summary>
	/// InitObjAnimation copies the default values into start* only for channels that animate.
	/// </summary>
	public Vector3 defaultScl = new Vector3(1, 1, 1);

	// AnimationOn_Off
	public bool animPos_x_flag;
	public bool animPos_y_flag;
	public bool animPos_z_flag;
	public bool animRot_x_flag;
	public bool animRot_y_flag;
	public bool animRot_z_flag;
	/// <summary>
	/// When this is set, scale_x drives all three axes and the per-axis scale flags are ignored.
	/// </summary>
	public bool animScl_xyz_flag;
	public bool animScl_x_flag;
	public bool animScl_y_flag;
	public bool animScl_z_flag;


	// アップデートオンオフフラグ
	private bool updatePosFlag;
	private bool updateRotFlag;
	private bool updateSclFlag;
	/// <summary>
	/// With halfUpdateFlag set, ChackUpdate flips halfUpdate on each call and lets only every
	/// second call through.
	/// </summary>
	public bool halfUpdateFlag;
	public bool halfUpdate;

	// 継続時間
	public bool thisDeleatFlag;
	/// <summary>
	/// Seconds after the delay ends. Once setTimer passes this value, Update deactivates the
	/// GameObject.
	/// </summary>
	public float thisDeleatTime;
	public float delTimer;

	// アップデート後の経過時間
	public float delayTimer;

	public float startTime;
	// エフェクト経過時間
	public float timer;

	// アップデートの経過時間待ち
	public bool updateDelayFlag;
	public float updateDelayTime;

	/// <summary>
	/// True uses scaled Time.time, so timeScale affects the clock. False uses realtimeSinceStartup,
	/// which timeScale does not affect.
	/// </summary>
	public bool timeScaleFlag = true;


	// 座標アニメーション情報 X軸
	public AnimationCurve position_x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
	// 座標アニメーション情報 Y軸
	public AnimationCurve position_y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
	// 座標アニメーション情報 Z軸
	public AnimationCurve position_z = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));

	// 回転角アニメーション情報 X軸
	public AnimationCurve rotation_x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	// 回転角アニメーション情報 Y軸
	public AnimationCurve rotation_y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	// 回転角アニメーション情報 Z軸
	public AnimationCurve rotation_z = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

	// スケールアニメーション情報 X軸
	public AnimationCurve scale_x = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
	// スケールアニメーション情報 Y軸
	public AnimationCurve scale_y = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
	// スケールアニメーション情報 Z軸
	public AnimationCurve scale_z = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));


	// シーク
	public float seekTime;

	// タイマー
	public float setTimer;

	void Awake()
	{
	}

	public void Start()
	{
		InitObjAnimation();
		SkipStart(0);

		// While the delay runs, ChackUpdate returns false, so the transform is set here once from
		// the curves at time 0.
		if (updateDelayFlag)
		{
            setTimer = 0;
            if (updatePosFlag)
                SetCurvePos();
            if (updateRotFlag)
                SetCurveRot();
            if (updateSclFlag)
                SetCurveScl();
        }
	}

	/// <summary>
	/// flame is elapsed effect time. The clock is backed off by flame both before and after the
	/// delay ends, so ChackUpdate's delay subtraction is applied once.
	/// </summary>
	public void SkipStart(float flame)
	{
		if (flame - updateDelayTime < 0f)
		{
			// Example: at Time.time 10 with flame 2, startTime becomes 8, so the next ChackUpdate
			// sees 2 s elapsed, before the delay is taken off.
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
			// Clear followed by Simulate fast-forwards the particles by flame seconds before Play
			// resumes them.
			particleSys.Clear();
			particleSys.Simulate(flame);
			particleSys.Play();
		}
	}

	public void ReStart()
	{
		// Resumes from the elapsed effect time saved by Stop, delay included.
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
		// The elapsed effect time, delay included, is the seek point for ReStart.
		if (!stopFlag)
			stopSaveTime = GetTime() - startTime;
		stopFlag = true;
		if (particleSys)
		{
			particleSys.Pause();
		}
	}

	// 効果を適用するオブジェクトを初期化する
	public void InitObjAnimation()
	{
		// These only set the update flags true. Nothing here clears them.
		if (animPos_x_flag || animPos_y_flag || animPos_z_flag)
		{
			startPosition = defaultPos;
			updatePosFlag = true;
		}

		if (animRot_x_flag || animRot_y_flag || animRot_z_flag)
		{
			startRotation = defaultRot;
			updateRotFlag = true;
		}

		if (animScl_x_flag || animScl_y_flag || animScl_z_flag || animScl_xyz_flag)
		{
			startScale = defaultScl;
			updateSclFlag = true;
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

	/// <summary>
	/// Returns whether this frame animates, and on the way sets setTimer. When stopped it returns
	/// before that, leaving setTimer unchanged. Example: startTime 5, delay 1, time 7.5 gives 2.5,
	/// then 1.5.
	/// </summary>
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

		if (updatePosFlag)
		{
			SetCurvePos();
		}
		if (updateRotFlag)
		{
			SetCurveRot();
		}
		if (updateSclFlag)
		{
			SetCurveScl();
		}
	}


	// 座標情報をアニメーションCurveから取得
	private void SetCurvePos()
	{
		float posX;
		if (animPos_x_flag)
		{
			// Position curves add an offset to startPosition rather than replacing it.
			posX = startPosition.x + position_x.Evaluate(setTimer);
		}
		else
		{
			posX = startPosition.x;
		}

		float posY;
		if (animPos_y_flag)
		{
			posY = startPosition.y + position_y.Evaluate(setTimer);
		}
		else
		{
			posY = startPosition.y;
		}

		float posZ;
		if (animPos_z_flag)
		{
			posZ = startPosition.z + position_z.Evaluate(setTimer);
		}
		else
		{
			posZ = startPosition.z;
		}

		this.transform.localPosition = new Vector3(posX, posY, posZ);
	}

	// 回転角をアニメーションCurveから取得しQuaternionに代入
	private void SetCurveRot()
	{
		float rotX;
		if (animRot_x_flag)
		{
			// Rotation curves are in turns: a value of 1 adds 360°, so the default curve makes one
			// full turn over its first second.
			rotX = startRotation.x + (rotation_x.Evaluate(setTimer) * 360.0f);
		}
		else
		{
			rotX = startRotation.x;
		}

		float rotY;
		if (animRot_y_flag)
		{
			rotY = startRotation.y + (rotation_y.Evaluate(setTimer) * 360.0f);
		}
		else
		{
			rotY = startRotation.y;
		}

		float rotZ;
		if (animRot_z_flag)
		{
			rotZ = startRotation.z + (rotation_z.Evaluate(setTimer) * 360.0f);
		}
		else
		{
			rotZ = startRotation.z;
		}

		this.transform.localRotation = Quaternion.Euler(rotX, rotY, rotZ);
	}

	// スケール情報をアニメーションCurveから取得
	private void SetCurveScl()
	{
		float sclX;
		float sclY;
		float sclZ;
		if (animScl_xyz_flag)
		{
			// Scale curves multiply startScale, so the default value of 1 leaves it unchanged.
			sclX = (startScale.x) * scale_x.Evaluate(setTimer);
			sclY = (startScale.y) * scale_x.Evaluate(setTimer);
			sclZ = (startScale.z) * scale_x.Evaluate(setTimer);
		}
		else
		{
			if (animScl_x_flag)
			{
				sclX = (startScale.x) * scale_x.Evaluate(setTimer);
			}
			else
			{
				sclX = startScale.x;
			}


			if (animScl_y_flag)
			{
				sclY = (startScale.y) * scale_y.Evaluate(setTimer);
			}
			else
			{
				sclY = startScale.y;
			}

			if (animScl_z_flag)
			{
				sclZ = (startScale.z) * scale_z.Evaluate(setTimer);
			}
			else
			{
				sclZ = startScale.z;
			}
		}


		this.transform.localScale = new Vector3(sclX, sclY, sclZ);
	}


}
