/*
 * Tracks elapsed animation time for its GameObject so sibling components can read it. Update
 * stores in chackUpdate whether the clock is running and past its delay, and stores in setTimer
 * the time since the delay ended. Stop freezes the clock, while ReStart and SkipStart reset its
 * start point. The object destroys itself after thisDeleatTime when thisDeleatFlag is set.
 */
using UnityEngine;

public class AnimationTimer : MonoBehaviour {

	public bool timeScaleFlag = true;

	public bool thisDeleatFlag = false;
	public float thisDeleatTime = 0f;

	public bool updateDelayFlag = false;
	public float updateDelayTime = 0;

	private bool stopFlag = false;
	private float stopSaveTime = 0;

	private float startTime;

	// Use this for initialization
	void Start () {
	
		SkipStart (0f);

		if( updateDelayFlag ){
			setTimer = 0f;
		}
	}
	
	/// <summary>
	/// Scaled game time follows Time.timeScale and stops when it is zero; real time keeps running
	/// regardless.
	/// </summary>
	private float GetTime(){
		if (timeScaleFlag) {
			return Time.time;
		} else {
			return Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Moves startTime back so the clock resumes at flame seconds; with the delay flag, flame 3 and
	/// delay 1 give startTime now minus 3, so ChackUpdate yields setTimer 2.
	/// </summary>
	public void SkipStart( float flame ){

		if (flame - updateDelayTime < 0f) {
			startTime = GetTime()-flame;
		}else{
			startTime = GetTime()-( flame-updateDelayTime );
		}
		stopFlag = false;

		if (updateDelayFlag) {
			startTime = startTime - updateDelayTime;
			SendMessage("SendUpdate",startTime,SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ReStart(){
		SkipStart (stopSaveTime);
	}

	public void Stop(){
		stopFlag = true;
		// Saves elapsed time with the delay added back, so ReStart resumes from that point
		// through SkipStart.
		stopSaveTime = updateDelayFlag ? _setTimer + updateDelayTime : _setTimer;
	}

	private float timer;
	private float _setTimer;
	public float setTimer{
		get {
			return _setTimer;
		}
		set {
		}
	}

	private bool _chackUpdate;

	public bool ChackUpdate(){
		if (stopFlag) {
			return false;
		}

		_setTimer = GetTime () - startTime;
		if( updateDelayFlag ){
			
			if( updateDelayTime > _setTimer ){
				return false;
			}
			_setTimer -= updateDelayTime;
		}
		return true;
	}

	public bool chackUpdate{
		get {
			return _chackUpdate;
		}
	}

	// Update is called once per frame
	void Update () {

		_chackUpdate = ChackUpdate ();
		if(!chackUpdate){
			return;
		}

		if( thisDeleatFlag ){
			if( thisDeleatTime < _setTimer ){
				Destroy(this.gameObject);
			}
		}
	}
}
