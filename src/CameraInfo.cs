using System.Collections.Generic;
using UnityEngine;

public class CameraInfo
{
    public float Duration { get; set; }
    public Vector3 Position { get; set; }
    public float NewScale { get; set; }
    public float OffsetY { get; set; }
    public List<Tank> Tanks { get; set; }
    public CameraTweenType CameraTweenPositionType { get; set; }
    public CameraTweenType CameraTweenScaleType { get; set; }
    public CameraState InputCameraState { get; set; }
    public float ChangeStateDelay { get; set; }
    public bool MustChangeStateAfter { get; set; }

    public CameraInfo()
    {
        NewScale = float.MaxValue;
        CameraTweenPositionType = CameraTweenType.Default;
        CameraTweenScaleType = CameraTweenType.Default;
        InputCameraState = CameraState.TweenPosition;
    }

    public static CameraInfo SetCamera(float duration, Vector3 position, float scale = float.MaxValue, float offsetY = 0f, List<Tank> tanks = null,
        CameraTweenType positionType = CameraTweenType.Default, CameraTweenType scaleType = CameraTweenType.Default,
        CameraState inputCameraState = CameraState.TweenPosition, float changeStateDelay = 0f, bool mustChangeStateAfter = false)
    {
        CameraInfo cameraInfo = new CameraInfo();
        cameraInfo.SetCameraInfo(duration, position, scale, offsetY, tanks, positionType, scaleType, inputCameraState, changeStateDelay, mustChangeStateAfter);
        return cameraInfo;
    }

    public void SetCameraInfo(float duration, Vector3 position, float scale = float.MaxValue, float offsetY = 0f, List<Tank> tanks = null,
        CameraTweenType positionType = CameraTweenType.Default, CameraTweenType scaleType = CameraTweenType.Default,
        CameraState inputCameraState = CameraState.TweenPosition, float changeStateDelay = 0f, bool mustChangeStateAfter = false)
    {
        Duration = duration;
        Position = position;
        NewScale = scale;
        OffsetY = offsetY;
        Tanks = tanks;
        CameraTweenPositionType = positionType;
        CameraTweenScaleType = scaleType;
        InputCameraState = inputCameraState;
        ChangeStateDelay = changeStateDelay;
        MustChangeStateAfter = mustChangeStateAfter;
    }
}
