/*
 * Notification kinds that tell debug, daily and daily-gift notifications apart.
 */
using UnityEngine;

public enum RidesNotificationType
{
    Debug,
    Daily,
    DailyGift
}
