/*
 * Makes a beam emitter that stands on the terrain and sweeps a laser ray through a level-dependent
 * angle with a rotation tween. At start it applies level settings, plays its idle effects,
 * collects terrain points within ray reach and schedules the sweep. Every update it spawns weapon
 * objects on the terrain points the ray has swept past and damages tanks on the ray that are not
 * already in the shared periodic-damage list. When the sweep ends it stops its sound and, after a
 * delay, flags itself and its parent weapon for removal.
 */
using System.Collections.Generic;
using UnityEngine;



[RequireComponent(typeof(TweenRotation))]
public class IrradiationEmpty : WeaponGeneral
{
    [System.Serializable]
    public struct LevelSettings
    {
        /// <summary>
        /// Per-level values; levelSettings is indexed by WeaponLevel - 1, so the array needs an
        /// entry for every level in use.
        /// </summary>
        public int level;
        public float angle;
        public float speedPerAngle;
        public float rayLength;
        public WeaponEffectType laserEffect;
    }


    [Header("Irradiation Empty")]
    [SerializeField]
    private float startRotationAngle;

    [SerializeField]
    private LevelSettings[] levelSettings;

    [SerializeField]
    private bool isReversed = true;

    [SerializeField]
    private float startRotationDelay;

    /// <summary>
    /// Child object marking the ray's end point; its local x is set to the level's ray length.
    /// </summary>
    [SerializeField]
    private GameObject rayDirection;

    [SerializeField]
    private float destroyDelay;

    private float rotationAngle = 180;

    private float endAngle;
    private float speedPerAngle;
    private bool isRotatingLeft;


    private TweenRotation tweenRotation;
    private GameObject idleEffect;

    private WeaponEffectType laserEffect;

    private bool isNeedCheckRaycast;

    /// <summary>
    /// Terrain points within ray reach that have not yet had a weapon object created on them.
    /// </summary>
    private List<Vector3> points = new List<Vector3>(); 

    private List<Tank> tanksWithPeriodicDamage = new List<Tank>();

    public List<Tank> TanksWithPeriodicDamage
    {
        get
        {
            return tanksWithPeriodicDamage;
        }

        set
        {
            tanksWithPeriodicDamage = value;
        }
    }

    protected Vector2[] TerrainPoints
    {
        get
        {
            return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints;
        }
    }

    private float offsetX;
    private float offsetY;

    /// <summary>
    /// Negated terrain local x, cached; a stored zero counts as not computed and is looked up
    /// again.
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
    /// Negated terrain local y, cached the same way; unlike the roller's offset it adds nothing.
    /// </summary>
    protected float OffsetY
    {
        get
        {
            if (offsetY == 0)
            {
                offsetY = -SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform.localPosition.y;
            }

            return offsetY;
        }
    }

    private TweenRotation TweenRotation
    {
        get
        {
            if (tweenRotation == null)
            {
                tweenRotation = GetComponent<TweenRotation>();
            }

            return tweenRotation;
        }
    }


    private void Start()
    {
        WeaponLevelActivity();

        // The laser effect is parented to this weapon and turned -90 degrees on z.
        idleEffect = WeaponEffect.PlayWeaponEffect(laserEffect, CachedTransform, CachedTransform.position + Vector3.forward * -10);
        idleEffect.transform.localEulerAngles = Vector3.forward*(-90);
        idleEffect.transform.localScale = Vector3.one;

        idleEffect = WeaponEffect.PlayWeaponEffect(WeaponEffectType.SecondIdleEffect, CachedTransform, CachedTransform.position + Vector3.forward * -10);

        idleEffect.transform.localScale = Vector3.one;
        isNeedCheckRaycast = true;

        // Must run after WeaponLevelActivity, because the reach used to pick points comes from the
        // ray end's position.
        GetAffectedPoints();

        // Even DivideNumber sweeps counterclockwise (left), odd sweeps clockwise, matching the end
        // angle picked in StartRotation.
        isRotatingLeft = DivideNumber % 2 == 0? true: false;


        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            StartRotation();
        }, startRotationDelay);
    }

    public override void UpdateWeapon(float deltaTime)
    {
        base.UpdateWeapon(deltaTime);

        PlaceWeaponOnTerrain();

        if (isNeedCheckRaycast)
        {
            RayHit();
        }
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        // Level 1 reads levelSettings[0].
        rotationAngle = levelSettings[WeaponLevel - 1].angle;
        laserEffect = levelSettings[WeaponLevel - 1].laserEffect;
        speedPerAngle = levelSettings[WeaponLevel - 1].speedPerAngle;

        
        rayDirection.transform.localPosition = new Vector3(levelSettings[WeaponLevel - 1].rayLength, rayDirection.transform.localPosition.y, rayDirection.transform.localPosition.z);
    }

    private void StartRotation()
    {
        PlayAudio(WeaponSoundType.IdleSound, CachedTransform);

        Vector3 eulerAngles = CachedTransform.eulerAngles;

        // Even DivideNumber adds the sweep angle and odd subtracts it: from z = 90 with angle 180
        // this ends at 270 or -90.
        endAngle = DivideNumber % 2 == 0 ? eulerAngles.z + rotationAngle : eulerAngles.z - rotationAngle;

        TweenRotation.BeginRotation = eulerAngles;

        TweenRotation.EndRotation = new Vector3(eulerAngles.x, eulerAngles.y, endAngle);

        float difference = Mathf.Abs(TweenRotation.EndRotation.z - TweenRotation.BeginRotation.z);
        // Duration is degrees times speedPerAngle: 180 degrees at 0.01 gives 1.8 seconds.
        float duration = difference*speedPerAngle;

        TweenRotation.duration = duration;
        TweenRotation.scaleDuration = 1;

        TweenRotation.ResetTween();
        TweenRotation.enabled = true;

        // The sweep's end starts the delayed removal.
        TweenRotation.SetOnFinishedDelegate(tw =>
        {
            OnDeadZoneEnd();
        });
    }

    private void RayHit()
    {
        Vector3 direction = rayDirection.transform.position - CachedTransform.position;

        // The cast length is the 2D distance to the ray end, so hits stop at the marker.
        float distance = Vector2.Distance(rayDirection.transform.position.ToVector2(), CachedTransform.position.ToVector2());

        Ray ray = new Ray(CachedTransform.position, direction);
        var hits = Physics2D.RaycastAll(ray.origin, ray.direction, distance);

        Debug.DrawLine(CachedTransform.position, rayDirection.transform.position, Color.white );

        foreach (var h in hits)
        {
            CustomDebug.Log(hits.Length);

            Tank tank = h.collider.gameObject.GetComponent<Tank>();

            if (tank == null)
            {
                tank = h.collider.GetComponentInParent<Tank>();
            }

            // Tanks already in the shared list are skipped; any other living tank is hit again on
            // every update it lies on the ray.
            if (tank != null && tank.IsAlive && !tanksWithPeriodicDamage.Contains(tank))
            {
                WeaponDamage.Hit(Level, tank);
                WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnHit, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot,  h.point);
                Level.CameraController.ApplyShakeWithDuration(0.5f, 5, true, CameraShakeType.EasyShake, true);
            }
        }
    }

    private void GetAffectedPoints()
    {
        Vector3 p;
        float distance = Vector3.Distance(rayDirection.transform.position, CachedTransform.position);

        for (int i = 0; i < TerrainPoints.Length; i++)
        {
            p = TerrainPoints[i];
            // Subtracting the offsets adds the terrain's local position, moving terrain-space
            // points into the weapon's space.
            p += Vector3.right*(-OffsetX) + Vector3.up*(-OffsetY);

            p.z = CachedTransform.position.z;

            // Only points closer than the ray end are kept, so the sweep can reach them.
            if (Vector3.Distance(p, CachedTransform.position) < distance)
            {
                points.Add(p);
            }
        }
    }

    private void PlaceWeaponOnTerrain()
    {
        Vector3 start = CachedTransform.position;
        Vector3 end = rayDirection.transform.position;

        if (isRotatingLeft)
        {
            for (int i = 0; i < points.Count; i++)
            {
                // Compares cross products to tell which side of the ray line the point lies on.
                // With start (0,0), end (-10,1) and point (-5,3): -5 >= -30, so the ray has passed
                // it.
                if ((points[i].x - start.x) * (end.y - start.y) >= (points[i].y - start.y) * (end.x - start.x))
                {
                    if (points[i].x <= start.x)
                    {
                        WeaponEffect.CreateWeaponOnTerrain(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform, points[i], this);

                        // Removing the point makes each one get a weapon object only once.
                        points.RemoveAt(i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < points.Count; i++)
            {
                // The same side test with the sign reversed, for a clockwise sweep over points on
                // the right.
                if ((points[i].x - start.x) * (end.y - start.y) <= (points[i].y - start.y) * (end.x - start.x))
                {
                    if (points[i].x >= start.x)
                    {
                        WeaponEffect.CreateWeaponOnTerrain(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform, points[i], this);

                        points.RemoveAt(i);
                    }
                }
            }
        }
    }

    private void OnDeadZoneEnd()
    {
        StopAudio(WeaponSoundType.IdleSound, CachedTransform);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            // Both this emitter and its parent are flagged, so whichever emitter of a pair
            // finishes first ends the parent.
            IsNeedDestroy = true;
            if (ParentWeapon != null)
            {
                ParentWeapon.IsNeedDestroy = true;
            }
        }, destroyDelay);

    }
}
