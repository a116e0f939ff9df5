/*
 * Drives the object's local position, rotation and scale from AnimationCurves sampled at the
 * AnimationTimer's elapsed time. Start records the starting values for each group with at least
 * one axis flag set and turns those groups on, so flag changes made later are not picked up. Time
 * arrives on each running frame from timer.setTimer or through SendUpdate, and CurveUpdate then
 * applies each enabled group.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationTimer))]
public class TransformAmimation : MonoBehaviour {

	private AnimationTimer timer;

	private float setTimer;

	/// <summary>
	/// Defaults: position adds 0, rotation goes from 0 to 1 full turn over the first second, and
	/// scale multiplies by 1.
	/// </summary>
	public AnimationCurve position_x = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,0) );
	public AnimationCurve position_y = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,0) );
	public AnimationCurve position_z = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,0) );

	public AnimationCurve rotation_x = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1) );
	public AnimationCurve rotation_y = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1) );
	public AnimationCurve rotation_z = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,1) );

	public AnimationCurve scale_x = new AnimationCurve(new Keyframe(0,1), new Keyframe(1,1) );
	public AnimationCurve scale_y = new AnimationCurve(new Keyframe(0,1), new Keyframe(1,1) );
	public AnimationCurve scale_z = new AnimationCurve(new Keyframe(0,1), new Keyframe(1,1) );

	private Vector3 startPosition;
	private Vector3 startRotation;
	private Vector3 startScale;

	public bool pos_x_flag = false;
	public bool pos_y_flag = false;
	public bool pos_z_flag = false;

	public bool rot_x_flag = false;
	public bool rot_y_flag = false;
	public bool rot_z_flag = false;

	public bool scl_xyz_flag = false;
	public bool scl_x_flag = false;
	public bool scl_y_flag = false;
	public bool scl_z_flag = false;

	// アップデートするかを格納
	private bool updatePosFlag = false;
	private bool updateRotFlag = false;
	private bool updateSclFlag = false;

	/// <summary>
	/// Reset runs in the editor when the component is added or reset; OnValidate and Start fetch
	/// the timer otherwise.
	/// </summary>
	void Reset(){
		timer = GetComponent<AnimationTimer> ();
	}

	public void SendUpdate(float flame){
		setTimer = flame;
		CurveUpdate ();
	}

	void OnValidate(){

		if (!timer) {
			timer = GetComponent<AnimationTimer> ();
		}
	}

	// Use this for initialization
	void Start () {
	
		OnValidate ();

		InitObjAnimation ();
		// With a delay, the curves are applied once at the current setTimer, so the pose is set
		// while Update is still held back by the delay.
		if (timer.updateDelayFlag) {
			
			if( updatePosFlag ){
				SetCurvePos ();
			}
			if( updateRotFlag ){
				SetCurveRot ();
			}
			if( updateSclFlag ){
				SetCurveScl ();
			}
		}

	}
	
	/// <summary>
	/// Only the groups found here are updated; an axis whose flag is off keeps its captured value.
	/// </summary>
	void InitObjAnimation(){
		
		if (pos_x_flag || pos_y_flag || pos_z_flag) {
			startPosition = transform.localPosition;
			updatePosFlag = true;
		}


		if (rot_x_flag || rot_y_flag || rot_z_flag) {
			startRotation = transform.localEulerAngles;
			updateRotFlag = true;
		}

		if (scl_x_flag || scl_y_flag || scl_z_flag || scl_xyz_flag) {
			startScale = transform.localScale;
			updateSclFlag = true;
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (!timer.chackUpdate) {
			return;
		}

		setTimer = timer.setTimer;
		CurveUpdate ();
	}

	void CurveUpdate(){

		if (updatePosFlag) {
			SetCurvePos ();
		}
		if (updateRotFlag) {
			SetCurveRot ();			
		}
		if (updateSclFlag) {
			SetCurveScl ();
		}
		
	}

	void SetCurvePos(){
		float x;
		if( pos_x_flag ){
      // Curves add to the start value: a start x of 2 and a curve value of 0.5 give 2.5.
      x = startPosition.x + position_x.Evaluate(setTimer);
		}else{
			x = startPosition.x;
		}
		float y;
		if( pos_y_flag ){
			y = startPosition.y + position_y.Evaluate(setTimer);
		}else{
			y = startPosition.y;
		}
		float z;
		if( pos_z_flag ){
			z = startPosition.z + position_z.Evaluate(setTimer);
		}else{
			z = startPosition.z;
		}
		transform.localPosition = new Vector3 (x,y,z);
	}


	void SetCurveRot(){
		float x;
		if( rot_x_flag ){
			// Rotation curves count turns: a value of 0.25 adds 90 degrees to the captured Euler
			// angle.
			x = startRotation.x + rotation_x.Evaluate(setTimer)*360f;
		}else{
			x =startRotation.x;
		}
		float y;
		if( rot_y_flag ){
			y = startRotation.y + rotation_y.Evaluate(setTimer)*360f;
		}else{
			y =startRotation.y;
		}
		float z;
		if( rot_z_flag ){
			z = startRotation.z + rotation_z.Evaluate(setTimer)*360f;
		}else{
			z =startRotation.z;
		}
		transform.localRotation = Quaternion.Euler (x,y,z);
	}

	void SetCurveScl(){
		float x,y,z;
		// The uniform option samples scale_x for all three axes and ignores the per-axis flags;
		// scale multiplies, so a start of 2 and a curve value of 0.5 give 1.
		if (scl_xyz_flag) {
			x=startScale.x * scale_x.Evaluate(setTimer);
			y=startScale.y * scale_x.Evaluate(setTimer);
			z=startScale.z * scale_x.Evaluate(setTimer);
		}else{
			if( scl_x_flag ){
				x = startScale.x * scale_x.Evaluate(setTimer);
			}else{
				x = startScale.x;
			}
			if( scl_y_flag ){
				y = startScale.y * scale_y.Evaluate(setTimer);
			}else{
				y = startScale.y;
			}
			if( scl_z_flag ){
				z = startScale.z * scale_z.Evaluate(setTimer);
			}else{
				z = startScale.z;
			}	
		}
		transform.localScale = new Vector3(x,y,z);
	}
}
