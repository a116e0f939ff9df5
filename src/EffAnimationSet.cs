/*
 * Empty marker component that EffAnimationScript and EffBase require.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffAnimationSet : MonoBehaviour
{

}
