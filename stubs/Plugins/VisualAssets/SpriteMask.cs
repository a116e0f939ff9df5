// Stand-in for the SpriteMask asset: state only (the mask's size).
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public Vector2 size;
}
