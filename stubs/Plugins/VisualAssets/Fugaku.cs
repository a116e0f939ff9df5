// Stand-in for the Fugaku mesh effects: state-only components that are switched on and off.
using UnityEngine;

namespace Fugaku
{
    public class Deformer : MonoBehaviour
    {
    }

    public class Subdivide : MonoBehaviour
    {
    }
}
