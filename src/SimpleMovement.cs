/*
 * Each frame, rotates the object in local space from the Vertical and Horizontal axes, up to 4
 * degrees per axis.
 */
using UnityEngine;

public class SimpleMovement : MonoBehaviour
{
    void Start()
    {
        Input.ResetInputAxes();
    }

    void Update()
    {
        var td = Input.GetAxis("Vertical");
        var tg = Input.GetAxis("Horizontal");

        if (td != 0) transform.rotation *= Quaternion.Euler(-td * 4, 0, 0);
        if (tg != 0) transform.rotation *= Quaternion.Euler(0, tg * 4, 0);
    }
}
