/*
 * Declares no members; everything is inherited from Pushwoosh.
 */
using UnityEngine;

public class PushNotificationsWindows : Pushwoosh { 
}
