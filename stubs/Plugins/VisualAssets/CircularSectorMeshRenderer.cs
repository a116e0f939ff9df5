// Stand-in for the CircularSectorMeshRenderer mesh effect: state only (the sector's angles and radius).
using UnityEngine;

public class CircularSectorMeshRenderer : MonoBehaviour
{
    public float degree;
    public float intervalDegree;
    public float beginOffsetDegree;
    public float radius;
}
