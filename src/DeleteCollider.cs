/*
 * When Unity runs Start, passes false to this GameObject's SetAllChildColiderEnable extension
 * method.
 */
using UnityEngine;

public class DeleteCollider : MonoBehaviour
{
    void Start()
    {
        gameObject.SetAllChildColiderEnable(false);
    }
}
