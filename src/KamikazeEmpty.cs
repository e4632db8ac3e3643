using UnityEngine;

/// <summary>
/// Kamikaze piece that starts off to one side of the marked position and dives at it along a
/// straight line.
/// </summary>
public class KamikazeEmpty : WeaponGeneral
{
    [SerializeField]
    private Transform shell;
    [HeaderAttribute("Kamikaze"), SerializeField]
    private float      startVelocityRatio = 0.3f;
    [SerializeField]
    private float      startOffsetX = 1000.0f;
    [SerializeField]
    private float      distanceToLeftBorderForChangingDirection = 3000.0f;

    [HeaderAttribute("Weapon Level Settings"), SerializeField]
    private float thirdLevelTerrainDestroyRadius = 4.5f;

    private Vector3 signalPosition;
    public  Vector3 SignalPosition
    {
        get { return signalPosition; }
        set { signalPosition = value; }
    }

    protected override void StartMovingAction()
    {
        base.StartMovingAction();

        // Only the first divided piece lets the camera follow.
        if (DivideNumber == 1)
        {
            MustNotCameraFollow = false;
        }

        SetAngleToMark();
        WeaponLevelActivity();

        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("WeaponAdditionalSound_FALLING_PLANE", transform.position);
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        IncreaseDecreaseTerrain();
        ExplosionActions();

        IsNeedDestroy = true;

        SingletonMonoBehaviour<AudioManager>.Instance.StopAudioWithKey("WeaponAdditionalSound_FALLING_PLANE");
    }

    protected override void BurstFireActivity()
    {
        // Only piece number 1 runs the burst fire and switches its physics back on.
        if (DivideNumber == 1)
        {
            base.BurstFireActivity();

            IsDisablePhysic = false;
        }
    }

    private void SetAngleToMark()
    {
        SignalPosition = ParentWeapon.ParentWeaponCachedPosition;

        // Near the left border the piece starts to the right of the mark and its shell is flipped
        // so it flies left. Otherwise it starts to the left.
        if (Mathf.Abs(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.LeftBorder - signalPosition.x) < distanceToLeftBorderForChangingDirection)
        {
            CachedTransform.position += Vector3.right * startOffsetX;
            shell.Rotate(0, -180, 180);
        }
        else
        {
            CachedTransform.position -= Vector3.right * startOffsetX;
        }

        float startAngle = Mathf.Atan((SignalPosition.y - CachedTransform.position.y) / (SignalPosition.x - CachedTransform.position.x)) * Mathf.Rad2Deg;
        // Atan only covers -90..90 degrees, so when the mark lies to the left the angle is turned
        // by 180. Example: mark at (0,0) and start at (1000,0) gives atan 0, which becomes -180.
        startAngle = (SignalPosition - CachedTransform.position).normalized.x < 0 ? startAngle - 180 : startAngle;

        ChangeMoveParametrs(startAngle, 0, startVelocityRatio);
    }
}
