/*
 * Serializable record of an obstacle's prefab, pose, id and extra data.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleDescription
{
    public string prefabName;
    public Vector2 position;
    public Vector3 rotation;
    public string uid;
    public string additionalInfo;
}
