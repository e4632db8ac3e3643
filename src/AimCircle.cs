using UnityEngine;

public class AimCircle : MonoBehaviour
{
    [SerializeField]
    private Transform aimArrow;
    [SerializeField]
    private Transform powerIndicator;
    [SerializeField]
    private Transform previousAimArrow;
    [SerializeField]
    private Transform targetInfoPoint;
    [SerializeField]
    private Transform targetInfoFlipPoint;
    [SerializeField]
    private Transform weaponStopTransform;
    [SerializeField]
    private float minPowerScale = 0.2f;
    [SerializeField]
    private float maxPowerScale = 1f;

    private float angle;
    private float dragRatio;

    public Transform TargetInfoPoint { get { return targetInfoPoint; } }
    public Transform TargetInfoFlipPoint { get { return targetInfoFlipPoint; } }
    public Transform WeaponStopTransform { get { return weaponStopTransform != null ? weaponStopTransform : transform; } }
    public Vector3 LastStretchVector { get; set; }
    public float Angle { get { return angle; } }
    public float DragRatio { get { return dragRatio; } }
    public float PreviousAngle { get; private set; }
    public float PreviousDragRatio { get; private set; }

    public void SetAim(float inputAngle, float inputDragRatio)
    {
        angle = inputAngle;
        dragRatio = Mathf.Clamp01(inputDragRatio);

        if (aimArrow != null)
        {
            aimArrow.localEulerAngles = Vector3.forward * angle;
        }

        if (powerIndicator != null)
        {
            Vector3 scale = powerIndicator.localScale;
            scale.x = Mathf.Lerp(minPowerScale, maxPowerScale, dragRatio);
            powerIndicator.localScale = scale;
        }
    }

    public void SetPrevious()
    {
        PreviousAngle = angle;
        PreviousDragRatio = dragRatio;

        if (previousAimArrow != null)
        {
            previousAimArrow.gameObject.SetActive(true);
            previousAimArrow.localEulerAngles = Vector3.forward * angle;
            Vector3 scale = previousAimArrow.localScale;
            scale.x = Mathf.Lerp(minPowerScale, maxPowerScale, dragRatio);
            previousAimArrow.localScale = scale;
        }
    }
}
