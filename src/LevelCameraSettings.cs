/*
 * Serializable camera tuning for one level, shown in the inspector under Scale, Borders and Swipe
 * Borders headers. It groups the starting size, zoom scale limits, position bounds and the
 * separate bounds used while swiping.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelCameraSettings
{
    public float size;

    public bool isMoving;

    [Header("Scale")]
    public float startScale;
    public float minScale;
    public float maxScale;

    /// <summary>
    /// User zoom limits are kept apart from the min and max scale fields above.
    /// </summary>
    public float minUserZoomScale;
    public float maxUserZoomScale;

    public float cameraZoomCoeff;

    public float fastSwipeSpeedActivate;

    public float scaleRangeOnBounce;

    [Header("Borders")]
    public float endNotZoomOutScale;
    public float maxNotZoomOutMinY;
    public float maxNotZoomOutMaxY;

    public float minY;
    public float maxY;
    public float minX;
    public float maxX;

    public float tankOnScreenPositionY;

    [Header("Swipe Borders")]
    public float minSwipeY;
    public float maxSwipeY;
    public float minSwipeX;
    public float maxSwipeX;
}
