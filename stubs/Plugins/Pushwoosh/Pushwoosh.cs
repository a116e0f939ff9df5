// Stand-in for the Pushwoosh push-notification plug-in: the component type the game's platform classes extend.
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
}
