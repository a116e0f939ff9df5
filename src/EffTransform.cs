/*
 * Animates this object's local position, rotation and scale from per-axis AnimationCurves sampled
 * at the required EffBase's setTimer. Start fetches EffBase and lets InitObjAnimation copy the
 * default pose into the start pose and switch on each channel that has an enabled axis. Update
 * then reapplies every switched-on channel whenever EffBase's ChackUpdate passes. Position curves
 * add offsets, rotation curves add fractions of a full turn, and scale curves multiply.
 */
using UnityEngine;

[RequireComponent(typeof(EffBase))]
[ExecuteInEditMode]
public class EffTransform : MonoBehaviour
{
    private EffBase baseSc;

    /// <summary>
    /// Position curves are added to startPosition, so the default flat-zero curves leave the object
    /// in place.
    /// </summary>
    public AnimationCurve position_x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public AnimationCurve position_y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public AnimationCurve position_z = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));

    /// <summary>
    /// Rotation curves are in turns: rising from 0 to 1, the defaults spin one full turn as
    /// setTimer goes from 0 to 1.
    /// </summary>
    public AnimationCurve rotation_x = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve rotation_y = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve rotation_z = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// Scale curves multiply startScale; the default constant 1 leaves the scale unchanged.
    /// </summary>
    public AnimationCurve scale_x = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve scale_y = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    public AnimationCurve scale_z = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

    /// <summary>
    /// InitObjAnimation overwrites these from the default values for each channel that has an
    /// animated axis.
    /// </summary>
    public Vector3 startPosition;
    public Vector3 startRotation;
    public Vector3 startScale;

    public Vector3 defaultPos;
    public Vector3 defaultRot;
    public Vector3 defaultScl = new Vector3(1, 1, 1);

    public bool animPos_x_flag;
    public bool animPos_y_flag;
    public bool animPos_z_flag;

    public bool animRot_x_flag;
    public bool animRot_y_flag;
    public bool animRot_z_flag;

    public bool animScl_xyz_flag;
    public bool animScl_x_flag;
    public bool animScl_y_flag;
    public bool animScl_z_flag;

    /// <summary>
    /// Per-channel switches set by InitObjAnimation; they are only ever set, never cleared.
    /// </summary>
    private bool updatePosFlag;
    private bool updateRotFlag;
    private bool updateSclFlag;

    // Use this for initialization
    public void Start()
    {
        baseSc = gameObject.GetComponent<EffBase>();

        InitObjAnimation();
        // With updateDelayFlag set, the channels are applied once here, so the transform is posed
        // even on frames where Update's ChackUpdate check fails.
        if (baseSc.updateDelayFlag == true)
        {
            if (updatePosFlag == true)
            {
                SetCurvePos();
            }

            if (updateRotFlag == true)
            {
                SetCurveRot();
            }

            if (updateSclFlag == true)
            {
                SetCurveScl();
            }
        }
    }

    public void InitObjAnimation()
    {
        // Any one animated axis switches on the whole channel; the other axes then hold their
        // start values.
        if (animPos_x_flag == true || animPos_y_flag == true || animPos_z_flag == true)
        {
            startPosition = defaultPos;
            updatePosFlag = true;
        }

        if (animRot_x_flag == true || animRot_y_flag == true || animRot_z_flag == true)
        {
            startRotation = defaultRot;
            updateRotFlag = true;
        }

        if (animScl_x_flag == true || animScl_y_flag == true || animScl_z_flag == true || animScl_xyz_flag == true)
        {
            startScale = defaultScl;
            updateSclFlag = true;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (baseSc.ChackUpdate() == false)
        {
            return;
        }

        if (updatePosFlag == true)
        {
            SetCurvePos();
        }

        if (updateRotFlag == true)
        {
            SetCurveRot();
        }

        if (updateSclFlag == true)
        {
            SetCurveScl();
        }
    }

    private void SetCurvePos()
    {
        // Every axis is written on each call, so unanimated axes are pinned to startPosition and
        // any other change to them is overwritten.
        float newPosX;
        if (animPos_x_flag == true)
        {
            newPosX = startPosition.x + position_x.Evaluate(baseSc.setTimer);
        }
        else
        {
            newPosX = startPosition.x;
        }

        float newPosY;
        if (animPos_y_flag == true)
        {
            newPosY = startPosition.y + position_y.Evaluate(baseSc.setTimer);
        }
        else
        {
            newPosY = startPosition.y;
        }

        float newPosZ;
        if (animPos_z_flag == true)
        {
            newPosZ = startPosition.z + position_z.Evaluate(baseSc.setTimer);
        }
        else
        {
            newPosZ = startPosition.z;
        }

        transform.localPosition = new Vector3(newPosX, newPosY, newPosZ);
    }

    private void SetCurveRot()
    {
        float newRotX;
        if (animRot_x_flag == true)
        {
            // The curve value is multiplied by 360 degrees, so 0.25 adds 90 degrees to the start
            // angle.
            newRotX = startRotation.x + rotation_x.Evaluate(baseSc.setTimer) * 360;
        }
        else
        {
            newRotX = startRotation.x;
        }

        float newRotY;
        if (animRot_y_flag == true)
        {
            newRotY = startRotation.y + rotation_y.Evaluate(baseSc.setTimer) * 360;
        }
        else
        {
            newRotY = startRotation.y;
        }

        float newRotZ;
        if (animRot_z_flag == true)
        {
            newRotZ = startRotation.z + rotation_z.Evaluate(baseSc.setTimer) * 360;
        }
        else
        {
            newRotZ = startRotation.z;
        }

        // Quaternion.Euler applies z, then x, then y, so combined axes follow that order.
        transform.localRotation = Quaternion.Euler(newRotX, newRotY, newRotZ);
    }

    private void SetCurveScl()
    {
        float newSclX, newSclY, newSclZ;



        // Uniform mode samples scale_x alone for all three axes; scale_y and scale_z are not read
        // in this branch.
        if (animScl_xyz_flag == true)
        {
            newSclX = startScale.x * scale_x.Evaluate(baseSc.setTimer);
            newSclY = startScale.y * scale_x.Evaluate(baseSc.setTimer);
            newSclZ = startScale.z * scale_x.Evaluate(baseSc.setTimer);
        }
        else
        {
            if (animScl_x_flag == true)
            {
                // For example, a startScale.x of 2 with a curve value of 0.5 gives 1.
                newSclX = startScale.x * scale_x.Evaluate(baseSc.setTimer);
            }
            else
            {
                newSclX = startScale.x;
            }

            if (animScl_y_flag == true)
            {
                newSclY = startScale.y * scale_y.Evaluate(baseSc.setTimer);
            }
            else
            {
                newSclY = startScale.y;
            }

            if (animScl_z_flag == true)
            {
                newSclZ = startScale.z * scale_z.Evaluate(baseSc.setTimer);
            }
            else
            {
                newSclZ = startScale.z;
            }
        }

        transform.localScale = new Vector3(newSclX, newSclY, newSclZ);
    }
}
