using UnityEngine;

public class CameraTweenPosition : TweenPosition
{
    private CameraController cameraController;

    private CameraController CameraController
    {
        get
        {
            if (cameraController == null)
            {
                cameraController = GetComponent<CameraController>();
            }
            return cameraController;
        }
    }

    protected override void OnUpdate(float value)
    {
        Vector3 position = Vector3.LerpUnclamped(beginPosition, endPosition, value);

        if (CameraController != null)
        {
            CameraController.Position = position;
        }
        else
        {
            position.z = CachedTransform.position.z;
            CachedTransform.position = position;
        }
    }

    public static new CameraTweenPosition SetPosition(GameObject go, Vector3 position, float duration)
    {
        CameraTweenPosition tween = Begin<CameraTweenPosition>(go, duration);
        tween.worldSpace = true;
        tween.beginPosition = tween.CachedTransform.position;
        tween.endPosition = position;
        tween.Restart();
        return tween;
    }
}
