/*
 * Bundles the state and tk2d UI references for setting up a mode's play button: unlock flags,
 * needed versus current criteria, enable and disable keys, and the notification object.
 */
using UnityEngine;

internal struct PlayButtonInitializeInfo
{
    public bool isModeUnlockedInFirst;
    public bool isModeUnlocked;
    public int neededCriteria;
    public int currentCriteria;
    public tk2dBaseSprite playSprite;
    public tk2dUIItem playButton;
    public tk2dTextMesh playLabel;
    public tk2dBaseSprite playIcon;
    public UIButtonScaler buttonScaler;
    public GameObject buttonLockLayouter;
    public string disableKey;
    public string enableKey;
    public GameObject notificationObject;
    public bool shouldNotificationView;
}
