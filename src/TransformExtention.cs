/*
 * Extension methods that change one axis of a Transform's local position or local scale while
 * keeping the other two.
 */
using UnityEngine;

public static class TransformExtention {
	

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        // localPosition returns a Vector3 copy, so one axis cannot be assigned in place; a new
        // vector carries over y and z, e.g. (1, 2, 3) with x = 5 becomes (5, 2, 3).
        Vector3 localPositionV3 = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = localPositionV3;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 localPositionV3 = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        transform.localPosition = localPositionV3;

    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 localPositionV3 = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        transform.localPosition = localPositionV3;

    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        // Same copy-and-assign pattern as the position setters, applied to localScale.
        Vector3 localScaleV3 = new Vector3(x, transform.localScale.y, transform.localScale.z);
        transform.localScale = localScaleV3;
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 localScaleV3 = new Vector3(transform.localScale.x, y, transform.localScale.z);
        transform.localScale = localScaleV3;
    }

    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 localScaleV3 = new Vector3(transform.localScale.x, transform.localScale.y, z);
        transform.localScale = localScaleV3;
    }
}
