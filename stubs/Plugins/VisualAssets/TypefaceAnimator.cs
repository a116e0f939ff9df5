// Stand-in for the TypefaceAnimator text effect: state only (progress 0..1; Play shows the whole text).
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
    public float progress;

    public void Play()
    {
        progress = 1f;
    }
}
