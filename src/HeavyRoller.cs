/*
 * Makes a weapon that, once activated, rolls along the current terrain surface instead of flying,
 * moving from one terrain point to the next with a position tween. StartMovingAction first sets
 * the travel distance from the weapon level, then PhysicActivity picks the rolling direction,
 * finds the starting terrain index and switches to terrain destruction. Each UpdateWeapon call
 * starts the next tween step only once the previous step has finished, and it checks for tank
 * overlap a little above the roller while physics is off. Hitting a tank deals damage, reshapes
 * terrain, explodes and marks the roller for removal, and so does rolling out of the usable range
 * of terrain points.
 */
using UnityEngine;


[RequireComponent(typeof(TweenPosition))]
public class HeavyRoller : WeaponGeneral
{

    [Header("Roller")]
    [SerializeField]
    protected float movingDistance;

    [SerializeField]
    private bool isBackRoller;

    [Header("Moving")]
    [SerializeField]
    protected float speed = 10000;

    /// <summary>
    /// Height added to the trail effect's position when rolling begins.
    /// </summary>
    [SerializeField] protected float slideRollAfterCollision = 140;



    protected bool isMove;

    /// <summary>
    /// Index into the terrain's StartTerrainPoints for the point the roller is currently heading to
    /// or standing on.
    /// </summary>
    protected int currentRoutIndex;

    [Header("Weapon Level Settings")]
    [SerializeField]
    protected float firstLevelMovingDistance = 1000;

    [SerializeField]
    protected float secondLevelMovingDistance = 3000;

    private Vector2[] terrainPoints;

    protected float offsetY;

    private float offsetX;


    /// <summary>
    /// Negated terrain local x, cached on first use; a stored zero counts as not yet computed, so
    /// with the terrain at x = 0 it is looked up again on every read.
    /// </summary>
    private float OffsetX
    {
        get
        {
            if (offsetX == 0)
            {
                offsetX = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.x;
            }

            return offsetX;
        }
    }

    /// <summary>
    /// Negated terrain local y plus 20, cached the same way. Subtracting it from a terrain point's
    /// y gives y + terrainY - 20.
    /// </summary>
    protected virtual float OffsetY
    {
        get
        {
            if (offsetY == 0)
            {
                offsetY = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y + 20;
            }

            return offsetY;
        }
    }

    public bool IsMoveLeft { get; set; }

    private TweenPosition tweenPosition;

    private TweenPosition TweenPosition
    {
        get
        {
            if (tweenPosition == null)
            {
                tweenPosition = GetComponent<TweenPosition>();
            }

            return tweenPosition;
        }
    }

    protected float MovingDistance
    {
        get { return movingDistance; }
        set { movingDistance = value; }
    }

    protected virtual int CurrentRoutIndex
    {
        get
        {
            return currentRoutIndex;
        }

        set
        {
            currentRoutIndex = value;
        }
    }

    public bool IsBackRoller
    {
        get
        {
            return isBackRoller;
        }

        set
        {
            isBackRoller = value;
        }
    }

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);

        // A new step starts only when no tween is running, so the roller advances at most one
        // terrain point per finished tween.
        if (isMove && !TweenPosition.enabled)
        {
            Move();
        }

        if (MovementsPhysics != null && IsDisablePhysic)
        {
            // The overlap probe sits 150 units above the roller's position.
            MovementsPhysics.CheckIntersectionWithTankOverlap(CachedTransform.position + Vector3.up * 150);
        }
    }

    protected override void StartMovingAction()
    {
        // The level must set MovingDistance before ActivateOnStart runs PhysicActivity, which uses
        // it for the activation positions.
        WeaponLevelActivity();
        base.StartMovingAction();
        ActivateOnStart();
    }

    protected virtual void ActivateOnStart()
    {
        PhysicActivity();
    }

    protected virtual bool MoveToLeft()
    {
        // True when the owner tank is to the right, so a normal roller moves away from its owner;
        // a back roller reverses this.
        bool isMoveLeft = TankOwner.CachedTransform.position.x > CachedTransform.position.x;
        isMoveLeft = IsBackRoller ? !isMoveLeft : isMoveLeft;
        return isMoveLeft;
    }

    protected override void PhysicActivity()
    {
        Level.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.EasyShake, true);

        IsMoveLeft = MoveToLeft();

        CurrentRoutIndex =
            SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.GetRoutIndex(CachedTransform.position);

        isMove = true;
        IsDisablePhysic = true;
        ActionType = WeaponActionType.DestroyTerrain;

        // Each position-type activation is placed MovingDistance units to the side of travel; for
        // example 3000 to the left gives x - 3000.
        for (int i = 0; i < Activations.Count; i++)
        {
            if (Activations[i].ActivationType == WeaponActivationType.Position)
            {
                Activations[i].ActivatePosition = transform.position + Vector3.right*MovingDistance*(IsMoveLeft ? -1 : 1);
            }
        }

        if (WeaponEffect.Trail != null)
        {
            // A left-moving roller's trail is also turned 180 degrees about Y to face its
            // direction of travel.
            WeaponEffect.Trail.transform.position += Vector3.up * slideRollAfterCollision;
            if (IsMoveLeft)
            {
                WeaponEffect.Trail.transform.localEulerAngles += Vector3.up*180;
            }
        }
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (collisionInfo.Type == CollideObjectType.Tank)
        {
            OnCollision(collisionInfo);
            OnCollisionWithTank();
        }
    }

    protected override void DestroyTerrainActivity()
    {
        base.DestroyTerrainActivity();
        IncreaseDecreaseTerrain();
        ExplosionActions();
        IsNeedDestroy = true;
    }

    protected virtual void OnCollision(CollisionInfo collisionInfo)
    {
        WeaponDamage.Hit(Level, collisionInfo.Tank);

        DestroyTerrainActivity();
    }

    protected virtual void OnCollisionWithTank()
    {
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnHit, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, transform.position);
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        // Level 1 uses 1000 by default, levels 2 to 6 use 3000, and any other level keeps the
        // serialized movingDistance.
        switch (WeaponLevel)
        {
            case 1:
                MovingDistance = firstLevelMovingDistance;
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                MovingDistance = secondLevelMovingDistance;
                break;
        }
    }

    protected override void BeforeDestroyActions()
    {
        StopAudio(WeaponSoundType.OnFly, CachedTransform);
    }

    private void Move()
    {

        // Moves the route index by deltaTimeMultiple truncated to an int, forward for rightward
        // travel and backward otherwise.
        if (isMove && !IsMoveLeft)
        {
            CurrentRoutIndex += (int)deltaTimeMultiple;
        }
        else
        {
            CurrentRoutIndex -= (int)deltaTimeMultiple;
        }


        // Only indices above 2 and below half the point count minus one are used; with 1000 points
        // that is 3 to 498. Outside that range the roller stops and is marked for removal.
        if (CurrentRoutIndex < SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints.Length / 2 - 1 && CurrentRoutIndex > 2)
        {
            // Converts the terrain point into the roller's space by subtracting OffsetX and
            // OffsetY, then nudges it 2 units right; the z value is dropped by the Vector2
            // conversion.
            Vector2 point = new Vector3(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[CurrentRoutIndex].x - OffsetX, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[CurrentRoutIndex].y - OffsetY, transform.position.z) + Vector3.right * 2;

            TweenPosition.beginPosition = CachedTransform.position;
            TweenPosition.endPosition = new Vector3(point.x, point.y, CachedTransform.position.z);
            float dist = Vector2.Distance(TweenPosition.beginPosition, TweenPosition.endPosition);
            TweenPosition.useCurve = true;
            // Duration makes the speed constant: a 50-unit step at speed 10000 takes 0.005
            // seconds.
            TweenPosition.duration = dist / speed;
            TweenPosition.scaleDuration = 1;
            TweenPosition.shouldSetBeginStateAtStart = true;
            TweenPosition.enabled = true;
            // When a step ends, the tween is reset and the roller snapped exactly to the end
            // point, so the next step starts from there.
            TweenPosition.SetOnFinishedDelegate(tw =>
            {
                TweenPosition.ResetTween();
                CachedTransform.position = TweenPosition.endPosition;
            });
        }
        else
        {
            isMove = false;
            IsNeedDestroy = true;
        }
    }
}
