using UnityEngine;

public class CameraTweenScale : TweenScale
{
    public float beginScale = 1f;
    public float endScale = 1f;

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

    public float CurrentCameraScale
    {
        get { return CameraController != null ? CameraController.Scale : CachedTransform.localScale.x; }
    }

    protected override void OnUpdate(float value)
    {
        float scale = Mathf.LerpUnclamped(beginScale, endScale, value);

        if (CameraController != null)
        {
            CameraController.SetScaleImmediately(scale);
        }
        else
        {
            CachedTransform.localScale = Vector3.one * scale;
        }
    }

    public static CameraTweenScale SetScale(GameObject go, float scale, float duration)
    {
        CameraTweenScale tween = Begin<CameraTweenScale>(go, duration);
        tween.beginScale = tween.CurrentCameraScale;
        tween.endScale = scale;
        tween.Restart();
        return tween;
    }
}
