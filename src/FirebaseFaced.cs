/*
 * Declares a component with no fields or behaviour beyond what MonoBehaviour provides.
 */
using UnityEngine;

public class FirebaseFaced : MonoBehaviour {
}
