/*
 * Adds nothing to Pushwoosh; every member here is inherited from it.
 */
using UnityEngine;

public class PushNotificationsIOS : Pushwoosh {}
