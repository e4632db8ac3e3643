using UnityEngine;

public class CameraTweenPosition : TweenPosition
{
    protected override void OnUpdate(float value)
    {
        Vector3 position = Vector3.LerpUnclamped(beginPosition, endPosition, value);
        position.z = CachedTransform.position.z;
        CachedTransform.position = position;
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
