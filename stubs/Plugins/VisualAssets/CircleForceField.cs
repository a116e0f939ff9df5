// Stand-in for the CircleForceField effect: a component that is only moved about.
using UnityEngine;

public class CircleForceField : MonoBehaviour
{
}
