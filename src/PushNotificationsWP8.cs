/*
 * An empty subclass whose members all come from Pushwoosh.
 */
using UnityEngine;

public class PushNotificationsWP8 : Pushwoosh {}
