/*
 * Holds an array of Unity objects assigned in the Inspector, for shared access.
 */
using UnityEngine;

public class CommonAssetContainer : MonoBehaviour {

    public Object[] commonObject;

}
