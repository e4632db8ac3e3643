using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementsPhysics : MonoBehaviour
{
    private const float GRAVITY = 9.81f;
    private const float TERRAIN_RAY_STEP = 50f;
    private const float TERRAIN_CONTACT_TOLERANCE = 1f;
    private const float TANK_OVERLAP_RADIUS = 1f;

    [SerializeField]
    private float maxVelocity = 20f;

    [SerializeField]
    private float scaleSignMultiple = 1f;

    private float windVelocity;
    private float acceleartion;
    private float flyTime;
    private float velocityAngle;
    private Vector3 velocityVector;
    private Vector3 accelerationDirection = Vector3.right;
    private Vector3 terrainContactPoint;
    private List<Tank> contactTanks = new List<Tank>();
    private WeaponGeneral weapon;
    private Transform cachedTransform;

    public static event Action<CollisionInfo, GameObject> OnCollisionStart;

    public float MaxVelocity
    {
        get { return maxVelocity; }
        set { maxVelocity = value; }
    }

    public float WindVelocity
    {
        get { return windVelocity; }
        set { windVelocity = value; }
    }

    public float Acceleartion
    {
        get { return acceleartion; }
        set { acceleartion = value; }
    }

    public float FlyTime
    {
        get { return flyTime; }
        set { flyTime = value; }
    }

    public float ScaleSignMultiple
    {
        get { return scaleSignMultiple; }
        set { scaleSignMultiple = value; }
    }

    public Vector3 VelocityVector
    {
        get { return velocityVector; }
        set { velocityVector = value; }
    }

    public float Velocity
    {
        get { return velocityVector.ToVector2().magnitude; }
        set { SetMovement(VelocityAngle, value, acceleartion); }
    }

    public float VelocityAngle
    {
        get
        {
            if (velocityVector.ToVector2().sqrMagnitude > 0.0001f)
            {
                velocityAngle = Mathf.Atan2(velocityVector.y, velocityVector.x) * Mathf.Rad2Deg;
            }

            return velocityAngle;
        }
    }

    public CollideObjectType CollideObjectType { get; set; } = CollideObjectType.All;

    public bool IsInCollisionWithTerrain { get; private set; }

    private WeaponGeneral Weapon
    {
        get
        {
            if (weapon == null)
            {
                weapon = GetComponent<WeaponGeneral>();
            }

            return weapon;
        }
    }

    private Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    private static TerrainBase CurrentTerrain
    {
        get { return TerrainManager.Instance.CurrentTerrain; }
    }

    public void SetMovement(float angle, float velocity, float acceleration)
    {
        velocityAngle = angle;
        accelerationDirection = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
        velocityVector = accelerationDirection * velocity;
        acceleartion = acceleration;
        ApplyRotation(angle);
    }

    public void StartMoving()
    {
        flyTime = 0f;
        contactTanks.Clear();
        IsInCollisionWithTerrain = IsInsideTerrain(CachedTransform.position) && velocityVector.y > 0f;
        terrainContactPoint = CachedTransform.position;
    }

    public void CustomUpdate(float deltaTime, bool isNeedCheckCollision)
    {
        flyTime += deltaTime;

        Vector3 acceleration = accelerationDirection * (acceleartion * WeaponGeneral.SCALE);
        if (Weapon.WeaponFlyType == WeaponFlyType.PhysicalArc)
        {
            acceleration += new Vector3(windVelocity, -GRAVITY * scaleSignMultiple, 0f) * WeaponGeneral.SCALE;
        }

        Vector3 from = CachedTransform.position;
        Vector3 to = from + velocityVector * deltaTime + acceleration * (0.5f * deltaTime * deltaTime);
        velocityVector += acceleration * deltaTime;
        CachedTransform.position = to;
        ApplyRotation(VelocityAngle);

        if (isNeedCheckCollision)
        {
            CheckCollisions(from, to);
        }
    }

    public void CheckIntersectionWithTankOverlap(Vector3 position)
    {
        List<Tank> touchedTanks = OverlapTanks(position);
        Tank newTank = touchedTanks.Find(tank => !contactTanks.Contains(tank));
        EndTankContacts(touchedTanks, position);

        if (newTank != null)
        {
            StartContact(new CollisionInfo(CollideObjectType.Tank, position, newTank));
        }
    }

    public static bool Raycast(CollideObjectType collideType, Vector3 origin, Vector2 direction, float rayLength, out Vector3 point, out Tank tank)
    {
        float bestDistance = float.MaxValue;
        point = origin;
        tank = null;
        direction.Normalize();

        Vector3 terrainPoint;
        float terrainDistance;
        if ((collideType == CollideObjectType.Terrain || collideType == CollideObjectType.All)
            && RaycastTerrain(origin, direction, rayLength, out terrainPoint, out terrainDistance))
        {
            bestDistance = terrainDistance;
            point = terrainPoint;
        }

        foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin.ToVector2(), direction, rayLength))
        {
            if (hit.collider == null || hit.distance >= bestDistance)
            {
                continue;
            }

            Tank hitTank = TankFromCollider(hit.collider);
            LevelObject levelObject = hit.collider.GetComponent<LevelObject>();
            bool isTerrain = hitTank == null && levelObject != null && levelObject.CollideObjectType == CollideObjectType.Terrain;

            if ((hitTank != null && (collideType == CollideObjectType.Tank || collideType == CollideObjectType.All))
                || (isTerrain && (collideType == CollideObjectType.Terrain || collideType == CollideObjectType.All)))
            {
                bestDistance = hit.distance;
                point = new Vector3(hit.point.x, hit.point.y, origin.z);
                tank = hitTank;
            }
        }

        return bestDistance < float.MaxValue;
    }

    public float GetNormalAngle(CollideObjectType collideType, float rayLength, Vector3 origin)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin.ToVector2(), Vector2.down, rayLength))
        {
            Tank hitTank = hit.collider != null ? TankFromCollider(hit.collider) : null;
            if (hitTank != null && (collideType == CollideObjectType.Tank || collideType == CollideObjectType.All))
            {
                return Mathf.Atan2(hit.normal.y, hit.normal.x) * Mathf.Rad2Deg;
            }
        }

        return TerrainNormalAngle(origin.x);
    }

    public static bool IsInsideTerrain(Vector3 position, float tolerance = 0f)
    {
        Vector3 localPoint;
        float surfaceY;
        return GetLocalSurface(position, out localPoint, out surfaceY) && localPoint.y < surfaceY + tolerance;
    }

    private void CheckCollisions(Vector3 from, Vector3 to)
    {
        Vector2 delta = (to - from).ToVector2();
        float length = delta.magnitude;
        CollisionInfo first = null;
        float firstDistance = float.MaxValue;
        bool wasInTerrain = IsInCollisionWithTerrain;

        Vector3 point;
        float distance;
        if (!wasInTerrain && length > 0f && RaycastTerrain(from, delta / length, length, out point, out distance))
        {
            first = new CollisionInfo(CollideObjectType.Terrain, point);
            firstDistance = distance;
        }

        List<Tank> touchedTanks = OverlapTanks(to);
        if (length > 0f)
        {
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(from.ToVector2(), delta / length, length))
            {
                Tank tank = hit.collider != null ? TankFromCollider(hit.collider) : null;
                if (tank == null)
                {
                    LevelObject levelObject = hit.collider != null ? hit.collider.GetComponent<LevelObject>() : null;
                    if (!wasInTerrain && levelObject != null && levelObject.CollideObjectType == CollideObjectType.Terrain && hit.distance < firstDistance)
                    {
                        first = new CollisionInfo(CollideObjectType.Terrain, new Vector3(hit.point.x, hit.point.y, to.z));
                        firstDistance = hit.distance;
                    }

                    continue;
                }

                if (!touchedTanks.Contains(tank))
                {
                    touchedTanks.Add(tank);
                }

                if (!contactTanks.Contains(tank) && hit.distance < firstDistance)
                {
                    first = new CollisionInfo(CollideObjectType.Tank, new Vector3(hit.point.x, hit.point.y, to.z), tank);
                    firstDistance = hit.distance;
                }
            }
        }

        if (first == null)
        {
            Tank newTank = touchedTanks.Find(tank => !contactTanks.Contains(tank));
            if (newTank != null)
            {
                first = new CollisionInfo(CollideObjectType.Tank, to, newTank);
            }
        }

        EndTankContacts(touchedTanks, to);

        IsInCollisionWithTerrain = IsInsideTerrain(to, TERRAIN_CONTACT_TOLERANCE) || (first != null && first.Type == CollideObjectType.Terrain);
        if (!wasInTerrain && IsInCollisionWithTerrain && first == null)
        {
            first = new CollisionInfo(CollideObjectType.Terrain, to);
        }

        if (wasInTerrain && !IsInCollisionWithTerrain)
        {
            Weapon.EndCollision(new CollisionInfo(CollideObjectType.Terrain, terrainContactPoint));
        }

        if (first != null)
        {
            if (first.Type == CollideObjectType.Terrain)
            {
                terrainContactPoint = first.IntersectionPoint;
            }

            StartContact(first);
        }
        else if (IsInCollisionWithTerrain)
        {
            Weapon.HandleCollision(new CollisionInfo(CollideObjectType.Terrain, terrainContactPoint));
        }
        else if (contactTanks.Count > 0)
        {
            Weapon.HandleCollision(new CollisionInfo(CollideObjectType.Tank, to, contactTanks[0]));
        }
    }

    private void StartContact(CollisionInfo collisionInfo)
    {
        if (collisionInfo.Tank != null && !contactTanks.Contains(collisionInfo.Tank))
        {
            contactTanks.Add(collisionInfo.Tank);
        }

        if (OnCollisionStart != null)
        {
            OnCollisionStart(collisionInfo, gameObject);
        }

        Weapon.StartCollision(collisionInfo);
        Weapon.HandleCollision(collisionInfo);
    }

    private void EndTankContacts(List<Tank> touchedTanks, Vector3 position)
    {
        for (int i = contactTanks.Count - 1; i >= 0; i--)
        {
            if (!touchedTanks.Contains(contactTanks[i]))
            {
                Tank tank = contactTanks[i];
                contactTanks.RemoveAt(i);
                Weapon.EndCollision(new CollisionInfo(CollideObjectType.Tank, position, tank));
            }
        }
    }

    private List<Tank> OverlapTanks(Vector3 position)
    {
        List<Tank> tanks = new List<Tank>();
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(position.ToVector2(), TANK_OVERLAP_RADIUS))
        {
            Tank tank = collider != null ? TankFromCollider(collider) : null;
            if (tank != null && !tanks.Contains(tank))
            {
                tanks.Add(tank);
            }
        }

        return tanks;
    }

    private static Tank TankFromCollider(Collider2D collider)
    {
        Tank tank = collider.GetComponentInParent<Tank>();
        return tank != null && tank.IsAlive ? tank : null;
    }

    private void ApplyRotation(float angle)
    {
        CachedTransform.rotation = Quaternion.Euler(0f, 0f, angle);
    }

    private static bool RaycastTerrain(Vector3 origin, Vector2 direction, float rayLength, out Vector3 point, out float distance)
    {
        point = origin;
        distance = 0f;
        if (IsInsideTerrain(origin))
        {
            return true;
        }

        float previous = 0f;
        for (float current = Mathf.Min(TERRAIN_RAY_STEP, rayLength); previous < rayLength; current = Mathf.Min(current + TERRAIN_RAY_STEP, rayLength))
        {
            if (IsInsideTerrain(origin + direction.ToVector3() * current))
            {
                float outside = previous;
                float inside = current;
                for (int i = 0; i < 10; i++)
                {
                    float middle = (outside + inside) * 0.5f;
                    if (IsInsideTerrain(origin + direction.ToVector3() * middle))
                    {
                        inside = middle;
                    }
                    else
                    {
                        outside = middle;
                    }
                }

                distance = inside;
                point = origin + direction.ToVector3() * inside;
                return true;
            }

            previous = current;
        }

        return false;
    }

    private static bool GetLocalSurface(Vector3 position, out Vector3 localPoint, out float surfaceY)
    {
        localPoint = position;
        surfaceY = 0f;
        int index = SurfaceSegmentIndex(position, out localPoint);
        if (index < 0)
        {
            return false;
        }

        Vector2 left = CurrentTerrain.StartTerrainPoints[index];
        Vector2 right = CurrentTerrain.StartTerrainPoints[index + 1];
        float ratio = right.x - left.x > Mathf.Epsilon ? (localPoint.x - left.x) / (right.x - left.x) : 0f;
        surfaceY = Mathf.Lerp(left.y, right.y, ratio);
        return true;
    }

    private static int SurfaceSegmentIndex(Vector3 position, out Vector3 localPoint)
    {
        localPoint = position;
        TerrainBase terrain = TerrainManager.InstanceIfExist != null ? CurrentTerrain : null;
        if (terrain == null || terrain.StartTerrainPoints == null || terrain.StartTerrainPoints.Length < 4)
        {
            return -1;
        }

        Vector2[] points = terrain.StartTerrainPoints;
        int last = points.Length / 2 - 1;
        localPoint = terrain.transform.InverseTransformPoint(position);
        if (localPoint.x < points[0].x || localPoint.x > points[last].x)
        {
            return -1;
        }

        int low = 0;
        int high = last;
        while (high - low > 1)
        {
            int middle = (low + high) / 2;
            if (points[middle].x <= localPoint.x)
            {
                low = middle;
            }
            else
            {
                high = middle;
            }
        }

        return low;
    }

    private static float TerrainNormalAngle(float worldX)
    {
        Vector3 localPoint;
        int index = SurfaceSegmentIndex(new Vector3(worldX, 0f, 0f), out localPoint);
        if (index < 0)
        {
            return 90f;
        }

        Vector2 tangent = CurrentTerrain.StartTerrainPoints[index + 1] - CurrentTerrain.StartTerrainPoints[index];
        Vector3 normal = CurrentTerrain.transform.TransformDirection(new Vector3(-tangent.y, tangent.x, 0f));
        return Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
    }
}
