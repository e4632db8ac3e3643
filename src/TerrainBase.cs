/*
 * Builds and maintains a deformable 2D terrain. At start it takes the authored path of the
 * PolygonCollider2D and scales it by terrainScale. It then sets the heights of the surface points
 * from an animation curve and pushes the result back into the collider. A mesh and a grass outline
 * are built from the same points, and objects and animals are spawned on top. StartTerrainPoints
 * is the shared state: crater, smoothing and single-point edits rewrite it and then call SetPath
 * on the collider. The visible mesh changes only when RecalculateMesh runs, either directly or
 * through SmoothTerrainMesh. Stones pushed by explosions are tracked in two lists, and Update
 * culls any stone that falls below its root.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Because of ExecuteInEditMode, Start, Update and OnDestroy also run in the editor outside play
/// mode.
/// </summary>
[RequireComponent(typeof(LevelObject))]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer)), ExecuteInEditMode]
public class TerrainBase : MonoBehaviour
{
    private const bool CLEAR_POOLS_ON_DESTROY = false;

    [Header("Base"), SerializeField] BackgroundType type;
    [SerializeField] private Transform stonesRoot;
    [SerializeField] private Transform craterBezierRoot;
    [SerializeField] private Transform decalsRoot;
    [SerializeField] private Transform backTerrainDecalsRoot;
    [SerializeField] private Transform effectsRoot;
    [SerializeField] private Transform objectsRoot;
    [SerializeField] private Transform bonusesRoot;
    /// <summary>
    /// Prefabs instantiated once during initialization. Element 0 is placed left of LeftBorder and
    /// every later element is placed right of RightBorder.
    /// </summary>
    [SerializeField] private Transform[] quads;
    /// <summary>
    /// Overwritten during initialization with whichever curve actually shaped the surface, so the
    /// inspector can show it.
    /// </summary>
    [SerializeField] AnimationCurve generatedCurve;
    [Header("Debug"), SerializeField] private bool isDebugGeneration;
    /// <summary>
    /// Spacing between neighbouring surface points before scaling. GetRoutIndex multiplies it by
    /// terrainScale to turn a world x into a point index.
    /// </summary>
    [SerializeField] private float distanceBetweenPoints;
    [Header("Outline"), SerializeField] private BezierPlatform outlinePrefab;
    [SerializeField] private tk2dSprite[] grassItems;
    /// <summary>
    /// Cap on permanent stones. SpawnStones fills up to this count, and any extra stones become
    /// temporary.
    /// </summary>
    [SerializeField] private float minGrassDistance;
    [SerializeField] private float maxGrassDistance;
    [Header("Background"), SerializeField] private Background backgroundPrefab;
    [Header("Camera Settings"), SerializeField] private LevelCameraSettings horizontalLevelCameraSettings;
    [SerializeField] private LevelCameraSettings verticalLevelCameraSettings;
    [Header("Stones"), SerializeField] private Stone[] stones;
    [SerializeField] private int stonesCountOnStart;
    /// <summary>
    /// Maps a decal type to how many stones an explosion of that type spawns. The first matching
    /// entry wins, and no match gives 0.
    /// </summary>
    [SerializeField] private StoneSpawnInfo[] stoneDecalTypeInfo;
    /// <summary>
    /// Instantiated under StonesRoot by every crater that lowers the terrain. It receives the
    /// column pairs collected by RecalculateCollider.
    /// </summary>
    [SerializeField] private DestroyTerrainEffect aboveDestoyEffect;
    [Header("Objects On Terrain"), SerializeField] private float objectSpawnPositionY;
    [SerializeField] private float objectSpawnPositionZ;
    [SerializeField] private AnimalInfo[] animals;
    [Header("Group Big Objects"), SerializeField] private ObjectOnTerrainType[] typesBigObjectsOnTerrain;
    [SerializeField] private float minDistanceFromBigObjects;
    [SerializeField] private float maxDistanceFromBigObjects;
    [Header("Group Small Objects"), SerializeField] private ObjectOnTerrainType[] typesSmallObjectsOnTerrain;
    [SerializeField] private float minDistanceFromSmallObjects;
    [SerializeField] private float maxDistanceFromSmallObjects;

    private PolygonCollider2D terrainCollider;
    private Transform terrainTransform;
    private MeshFilter cachedMeshFilter;
    private Background background;

    /// <summary>
    /// Terrain path in the terrain's local space, already scaled by terrainScale. The loops here
    /// treat indices below Length/2 as the walkable surface.
    /// </summary>
    private Vector2[] startTerrainPoints;
    /// <summary>
    /// Snapshot of StartTerrainPoints taken at the start of each crater or smoothing edit. It must
    /// have the same length as StartTerrainPoints.
    /// </summary>
    private Vector2[] oldTerrainPoints;

    private Vector3[] vertices;
    private Vector2[] textureUV;
    /// <summary>
    /// Built once on the first RecalculateMesh and reused afterwards. Edits move points but never
    /// change their count, so the triangle list stays valid.
    /// </summary>
    private int[] triangleIndices;

    private TerrainManager terrainManager;
    /// <summary>
    /// Permanent stones, capped by stonesCountOnStart. Update and ExplodeStones prune destroyed
    /// entries.
    /// </summary>
    private List<Stone> stonesOnScene = new List<Stone>();

    /// <summary>
    /// Stones spawned beyond the permanent cap. They are culled the same way as permanent stones.
    /// </summary>
    private List<Stone> temporaryStones = new List<Stone>();

    /// <summary>
    /// Set by SmoothTerrainPoints when at least one peak was flattened. SmoothTerrainMesh reads it
    /// to decide whether to push the collider and rebuild the mesh.
    /// </summary>
    private bool isNeedRecalcalateCollider;

    private List<GameObject> decalsOnTerrain = new List<GameObject>();
    private List<GameObject> acidOnTerrain = new List<GameObject>();
    private List<GameObject> radiationOnTerrain = new List<GameObject>();
    private List<GameObject> smokeOnTerrain = new List<GameObject>();
    private List<GameObject> repairZoneOnTerrain = new List<GameObject>();
    private List<GameObject> iceAndFlameOnTerrain = new List<GameObject>();
    private List<BezierPlatform> outlines = new List<BezierPlatform>();

    private TerrainCurve currentTerrainCurve;
    /// <summary>
    /// Together with the BattleCount check in CurrentTerrainCurve, decides whether the level curve
    /// is fetched again.
    /// </summary>
    private bool wasCurveGenerated;

    private List<TerrainPlatform> terrainPlatforms = new List<TerrainPlatform>();

    [SerializeField]
    private int activeLandscapeCurveIndex = 1;
    [SerializeField]
    private bool useGeneratedCurve = true;
    [SerializeField]
    private int debugMatchesCount = 10;

    [Header("Terrain Genetation")]
    [SerializeField]
    private int matchesCountForSwitchDifficulty = 10;

    [Header("Easy Difficulty")]
    [SerializeField]
    protected float minOffsetXEasy = 0.02f;
    [SerializeField]
    protected float maxOffsetXEasy = 0.08f;
    [SerializeField]
    private float topLimitGenerateEasy = 2000f;
    [SerializeField]
    private float bottomLimitGenerateEasy = 1200f;

    [Header("Hard Difficulty")]
    [SerializeField]
    protected float minOffsetXHard = 0.02f;
    [SerializeField]
    protected float maxOffsetXHard = 0.08f;
    [SerializeField]
    private float topLimitGenerateHard = 3000f;
    [SerializeField]
    private float bottomLimitGenerateHard = 1200f;

    [SerializeField, Range(30f, 60f)]
    protected float terrainCurveSegmengDegreesAngle = 45f;
    /// <summary>
    /// Upper clamp for every height written by crater and smoothing edits. bottomLimitDestroy is
    /// the matching lower clamp.
    /// </summary>
    [SerializeField]
    private float topLimitDestroy = 3000f;
    [SerializeField]
    private float bottomLimitDestroy = 990f;
    [SerializeField]
    private float terrainScale = 160;
    [SerializeField]
    private float groundSpriteScale = 33f;

    [SerializeField]
    private float backgroundScale = 315.0f;
    [SerializeField]
    private Vector3 backgroundLocalPosition = new Vector3(5500, 1780, 1320);
    [SerializeField]
    private float startStoneExplosionRadiusMultiple = 10f;
    [SerializeField]
    private float spawnStoneExplosionRadiusMultiple = 1f;
    [SerializeField]
    private float startStoneExplosionForceMultiple = 10f;
    [SerializeField]
    private float spawnStoneExplosionForceMultiple = 1f;

    [Header("Borders"), SerializeField]
    private float leftWeaponBorder = -8300f;
    [SerializeField]
    private float rightWeaponBorder = 8300f;
    [SerializeField]
    private float leftBorder = -10400f;
    [SerializeField]
    private float rightBorder = 10300f;
    [SerializeField]
    private float leftTankSpawnBorder = -10400;
    [SerializeField]
    private float rightTankSpawnBorder = 10300;
    [SerializeField]
    private float downBorder = -2900f;
    [SerializeField]
    private float upBorder = -2900f;
    [SerializeField]
    private float swipeReserveAppendPart = 0.3f;
    [SerializeField]
    private float tankOffestByBorders = 0.8f;

    public int StonesCountOnStart { get { return stonesCountOnStart; } }
    public float TerrainScale { get { return terrainScale; } }
    public float LeftTankSpawnBorder { get { return leftTankSpawnBorder; } }
    public float RightTankSpawnBorder { get { return rightTankSpawnBorder; } }
    public float TankOffestByBorders { get { return tankOffestByBorders; } }
    public float SwipeReserveAppendPart { get { return swipeReserveAppendPart; } }

    public float DistanceBetweenPoints
    {
        get { return distanceBetweenPoints; }
        set { distanceBetweenPoints = value; }
    }
    public float BackgroundScale { get { return backgroundScale; } }

    public BackgroundType Type
    {
        get { return type; }
    }

    /// <summary>
    /// Created on first access, parented to this terrain, then scaled, positioned and initialised
    /// once. Later reads return the same instance.
    /// </summary>
    public Background Background
    {
        get
        {
            if(background == null)
            {
                background = Instantiate(backgroundPrefab) as Background;
                background.transform.parent = this.transform;
                background.transform.localScale = Vector3.one * BackgroundScale;
                background.transform.localPosition = backgroundLocalPosition;
                background.InitBackground();
            }

            return background;
        }
    }

    public int LandscapeCurveID { get; set; }
    public Vector2[] StartTerrainPoints
    {
        get { return startTerrainPoints; }
        set { startTerrainPoints = value; }
    }

    public Vector2[] OldTerrainPoints
    {
        get { return oldTerrainPoints; }
        set { oldTerrainPoints = value; }
    }

    /// <summary>
    /// Reads path 0 of the collider. Before InitializeTerrain this is the authored, unscaled path;
    /// afterwards it holds the scaled and reshaped points.
    /// </summary>
    public Vector2[] TerrainColliderIndices
    {
        get { return TerrainCollider.GetPath(0); }
    }

    public Transform TerrainTransform
    {
        get
        {
            if(terrainTransform == null)
            {
                terrainTransform = transform;
            }

            return terrainTransform;
        }
    }

    public Transform StonesRoot
    {
        get { return stonesRoot; }
    }

    public Transform CraterBezierRoot
    {
        get { return craterBezierRoot; }
    }

    public Transform DecalsRoot
    {
        get { return decalsRoot; }
    }

    public Transform BackTerrainDecalsRoot
    {
        get { return backTerrainDecalsRoot; }
    }

    public Transform EffectsRoot
    {
        get { return effectsRoot; }
    }

    public Transform ObjectsRoot
    {
        get { return objectsRoot; }
    }

    public Transform BonusesRoot
    {
        get { return bonusesRoot; }
    }

    public List<GameObject> DecalsOnTerrain
    {
        get { return decalsOnTerrain; }
    }

    public List<GameObject> AcidOnTerrain
    {
        get { return acidOnTerrain; }
    }

    public List<GameObject> RadiationOnTerrain
    {
        get { return radiationOnTerrain; }
    }

    public List<GameObject> SmokeOnTerrain
    {
        get { return smokeOnTerrain; }
    }

    public List<GameObject> RepairZoneOnTerrain
    {
        get { return repairZoneOnTerrain; }
    }

    public List<GameObject> IceAndFlameOnTerrain
    {
        get { return iceAndFlameOnTerrain; }
    }

    public LevelCameraSettings HorizontalLevelCameraSettings
    {
        get { return horizontalLevelCameraSettings; }
    }

    public LevelCameraSettings VerticalLevelCameraSettings
    {
        get { return verticalLevelCameraSettings; }
    }

    public PolygonCollider2D TerrainCollider
    {
        get
        {
            if(terrainCollider == null)
            {
                terrainCollider = GetComponent<PolygonCollider2D>();
            }

            return terrainCollider;
        }
    }

    private MeshFilter CachedMeshFilter
    {
        get
        {
            if(cachedMeshFilter == null)
            {
                cachedMeshFilter = GetComponent<MeshFilter>();
            }

            return cachedMeshFilter;
        }
    }

    public List<Stone> StonesOnScene { get { return stonesOnScene; } }
    public List<Stone> TemporaryStones { get { return temporaryStones; } }

    public float LeftWeaponBorder { get { return leftWeaponBorder; } }
    public float RightWeaponBorder { get { return rightWeaponBorder; } }
    public float LeftBorder { get { return leftBorder; } }
    public float RightBorder { get { return rightBorder; } }
    public float DownBorder { get { return downBorder; } }
    public float UpBorder { get { return upBorder; } }

    public float BottomLimitDestroy { get { return bottomLimitDestroy; } }

    private TerrainManager TerrainManager { get { return SingletonMonoBehaviour<TerrainManager>.Instance; } }

    /// <summary>
    /// Once fetched, the curve stays cached, except while BattleCount is 0; in that case every read
    /// asks TerrainManager for the curve again.
    /// </summary>
    public TerrainCurve CurrentTerrainCurve
    {
        get
        {
            if (!wasCurveGenerated || SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount == 0)
            {
                currentTerrainCurve = TerrainManager.GetCurveByLevelNumber();
                wasCurveGenerated = true;
            }

            return currentTerrainCurve;
        }
    }

    public float LeftTankStartPoint { get; set; }
    public float RightTankStartPoint { get; set; }

    void Start()
    {
        // Tags this object as terrain for collision handling. The steps after it depend on order:
        // points must be initialised before the mesh and outline read them.
        var levelObject = GetComponent<LevelObject>();
        levelObject.CollideObjectType = CollideObjectType.Terrain;

        InitializeTerrain();
        RecalculateMesh();
        DrawOutline();
        SpawnObjectsOnTerrain();
    }

    private void OnDestroy()
    {
        // Tells every pooled effect under EffectsRoot to start returning to its pool when the
        // terrain is destroyed.
        var effects = EffectsRoot.GetComponentsInChildren<AutoReturnToPoolEffect>();
        foreach(var effect in effects)
        {
            effect.StartMoveToPool();
        }
    }

    void Update()
    {
        // Iterating backwards keeps RemoveAt from shifting entries that have not been visited yet.
        // A negative local y means the stone fell below the StonesRoot origin, so it is destroyed
        // and dropped from the list.
        for (int i = StonesOnScene.Count - 1; i >= 0; i--)
        {
            if (StonesOnScene[i] != null)
            {
                if (0 > StonesOnScene[i].transform.localPosition.y)
                {
                    Destroy(StonesOnScene[i].gameObject);
                    StonesOnScene.RemoveAt(i);
                }
            }
            else
            {
                StonesOnScene.RemoveAt(i);
            }
        }

        for (int i = TemporaryStones.Count - 1; i >= 0; i--)
        {
            if (TemporaryStones[i] != null)
            {
                if (0 > TemporaryStones[i].transform.localPosition.y)
                {
                    Destroy(TemporaryStones[i].gameObject);
                    TemporaryStones.RemoveAt(i);
                }
            }
            else
            {
                TemporaryStones.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Goes through the Background property, so the first call also creates the background.
    /// </summary>
    public void UpdateBackground(Vector2 position, float scale)
    {
        Background.UpdateBackground(position, scale);
    }

    /// <summary>
    /// Converts a world x into a surface point index: the horizontal distance from the terrain
    /// origin divided by the scaled point spacing, truncated. Example: spacing 0.5 and scale 160
    /// give 80 units per point, so x = 250 with the origin at 10 gives 240 / 80 = 3. The absolute
    /// value means equal distances on either side of the origin give the same index.
    /// </summary>
    public int GetRoutIndex(Vector3 position)
    {
        var xOffset = Mathf.Abs(position.x - transform.localPosition.x);
        var distance = xOffset / (DistanceBetweenPoints * TerrainScale);

        return (int)distance;
    }

    /// <summary>
    /// Same calculation as the Vector3 overload, but takes the x value directly.
    /// </summary>
    public int GetRoutIndex(float position)
    {
        var xOffset = Mathf.Abs(position - transform.localPosition.x);
        var distance = xOffset / (DistanceBetweenPoints * TerrainScale);

        return (int)distance;
    }

    /// <summary>
    /// Carves a circular crater (or raises terrain) centred at a world position; radius is given in
    /// unscaled units. For each surface point inside the circle, or within the circle's horizontal
    /// span and above its centre, the height is moved onto the circle at that x. The result is then
    /// pushed to the collider only; the mesh is not rebuilt here.
    /// </summary>
    public void RecalculateCollider(Vector3 position, float radius = 1.5f, bool isIncreaseTerrain = false, float craterDepth = 0f, bool isRectangleCrater = false)
    {
        // Replaced on every call so the list holds only the points touched by this crater.
        // TouchedIndecesPoints, in contrast, accumulates across calls.
        TerrainManager.CurrentTouchedIndecesPoints = new List<int>();

        for (int i = 0; i < StartTerrainPoints.Length; i++)
        {
            oldTerrainPoints[i] = StartTerrainPoints[i];
        }

        List<Vector2> touchedPoints = new List<Vector2>();
        // Example: radius 1.5 with terrainScale 160 gives 240 local units.
        radius = radius * terrainScale;
        var localPoint = TerrainTransform.InverseTransformPoint(position).ToVector2();

        for (int k = 0; k < StartTerrainPoints.Length / 2; k++)
        {
            var point = StartTerrainPoints[k];

            // Picks points above the crater centre whose x lies inside the circle's span, even if
            // they are outside the circle. This lets a crater cut through a whole column of
            // terrain above it.
            var isToRightSide = Mathf.Abs(localPoint.x - point.x) < radius && localPoint.y < point.y;
            var isInRadius = Vector2.Distance(localPoint, point) < radius;

            if (isInRadius || isToRightSide)
            {
                float a = point.x;
                float b = localPoint.x;
                float c = localPoint.y;
                float A = 1;
                float B = -c * 2;
                // Solves the circle equation (a - b)^2 + (y - c)^2 = r^2 for y at this point's x,
                // written as y^2 - 2cy + C = 0. Worked example: centre (0, 1000), r = 240, x =
                // 144. Then B = -2000, C = 963136, the discriminant is 147456, and its root is
                // 384. That gives y = 1192 or 808.
                float C = (a - b) * (a - b) + c * c - radius * radius;

                float dis = B * B - 4 * A * C;

                // Both selection tests keep |a - b| below the radius, so a negative discriminant
                // is not expected here; if one occurs, the point is skipped.
                if (dis < 0)
                {
                    CustomDebug.LogWarning("ERROR");
                }
                else
                {
                    float y1;
                    float y2;

                    if (dis == 0)
                    {
                        y1 = y2 = -B/2;
                    }
                    else
                    {
                        var sqrtDis = (float)System.Math.Sqrt(dis);

                        y1 = (-B + sqrtDis) / 2 * A;
                        y2 = (-B - sqrtDis) / 2 * A;
                    }

                    Vector2 goalPoint;

                    // A rectangular crater flattens the point to a fixed depth below the centre.
                    // Points already at or below that depth are left unchanged.
                    if (isRectangleCrater)
                    {
                        if (point.y <= localPoint.y - craterDepth)
                        {
                            goalPoint = point;
                        }
                        else
                        {
                            goalPoint = new Vector2(point.x, Mathf.Clamp(localPoint.y - craterDepth, bottomLimitDestroy, topLimitDestroy));
                        }
                    }
                    else
                    {
                        // Lowering takes the circle's lower root and raising takes the upper root,
                        // both clamped to the destroy limits. In the example above, lowering gives
                        // 808, which is clamped to 990 with the default bottom limit.
                        goalPoint = isIncreaseTerrain ? new Vector2(point.x, Mathf.Clamp(Mathf.Max(y1, y2), bottomLimitDestroy, topLimitDestroy)) : new Vector2(point.x, Mathf.Clamp(Mathf.Min(y1, y2), bottomLimitDestroy, topLimitDestroy));
                    }

                    StartTerrainPoints[k] = goalPoint;
                    TerrainManager.TouchedIndecesPoints[k] = true;
                    TerrainManager.CurrentTouchedIndecesPoints.Add(k);

                    // For columns cut above the crater, stores the old surface point and its new
                    // lower height as a pair. The pairs are handed to the destroy effect.
                    if (!isInRadius && isToRightSide)
                    {
                        if (!isIncreaseTerrain)
                        {
                            touchedPoints.Add(point);
                            touchedPoints.Add(new Vector2(point.x, Mathf.Clamp(Mathf.Min(y1, y2), bottomLimitDestroy, topLimitDestroy)));
                        }
                    }
                }
            }
        }

        if (!isIncreaseTerrain)
        {
            var newEffect = Instantiate(aboveDestoyEffect, TerrainTransform.position, Quaternion.identity, StonesRoot);
            newEffect.TouchedTerrainPoints = touchedPoints;
            newEffect.Stones = stones;
        }

        // The path is pushed only after all points are updated, so the collider is rebuilt once
        // per crater.
        TerrainCollider.SetPath(0, StartTerrainPoints);
    }

    /// <summary>
    /// Flattens local peaks within five points on either side of index. A point is a peak when it
    /// is strictly higher than both neighbours, and it is replaced by the average of those
    /// neighbours. The loop runs left to right, so a point lowered here is compared against its
    /// already-updated left neighbour. Example: heights 1000, 1100, 1000 become 1000, 1000, 1000.
    /// Only the points change here; SmoothTerrainMesh applies them.
    /// </summary>
    public void SmoothTerrainPoints(int index)
    {
        isNeedRecalcalateCollider = false;

        for (int i = 0; i < StartTerrainPoints.Length; i++)
        {
            oldTerrainPoints[i] = StartTerrainPoints[i];
        }

        // The lower bound of 1 keeps i - 1 valid. The upper bound stays below Length/2, so i + 1
        // is at most Length/2.
        for (int i = Mathf.Max(index - 5, 1); i < Mathf.Min(index + 5, StartTerrainPoints.Length / 2); i++)
        {
            if (StartTerrainPoints[i - 1].y < StartTerrainPoints[i].y)
            {
                if (StartTerrainPoints[i].y > StartTerrainPoints[i + 1].y)
                {
                    var newYPosition = (StartTerrainPoints[i - 1].y + StartTerrainPoints[i + 1].y) / 2;
                    Vector2 goalPoint = new Vector2(StartTerrainPoints[i].x, Mathf.Clamp(newYPosition, bottomLimitDestroy, topLimitDestroy));

                    StartTerrainPoints[i] = goalPoint;

                    isNeedRecalcalateCollider = true;
                }
            }
        }
    }

    /// <summary>
    /// Pushes the smoothed points to the collider and rebuilds the mesh only if the last
    /// SmoothTerrainPoints call changed something. It must therefore run after SmoothTerrainPoints.
    /// </summary>
    public void SmoothTerrainMesh()
    {
        if (isNeedRecalcalateCollider)
        {
            TerrainCollider.SetPath(0, StartTerrainPoints);
            RecalculateMesh();
        }
    }

    public void RecalculateMesh()
    {
        // Triangulation depends only on the point count, so it is done once. A changed path length
        // would need triangleIndices reset to null.
        if (triangleIndices == null)
        {
            triangleIndices = Triangulator.TriangulateTerrain(StartTerrainPoints.Length / 2 - 1);
        }

        // The vertices and UVs are rebuilt from the current points on every call. RecalculateUV
        // reads these arrays, so they must be filled first.
        vertices = new Vector3[StartTerrainPoints.Length];
        textureUV = new Vector2[StartTerrainPoints.Length];

        for (int i = 0; i < StartTerrainPoints.Length; i++)
        {
            vertices[i] = StartTerrainPoints[i];
            textureUV[i] = StartTerrainPoints[i];
        }

        RecalculateUV();

        // A new Mesh is created on each call and assigned to the filter.
        Mesh terrainMesh = new Mesh();
        terrainMesh.vertices = vertices;
        terrainMesh.uv = textureUV;
        terrainMesh.triangles = triangleIndices;
        terrainMesh.RecalculateNormals();
        terrainMesh.RecalculateBounds();

        CachedMeshFilter.mesh = terrainMesh;
    }

    /// <summary>
    /// Lowers one point so that its world height becomes newPosY, keeping its world x. Nothing
    /// happens if the point is already lower than newPosY or if isDecrease is false. Only the
    /// collider is updated; the mesh is not rebuilt.
    /// </summary>
    public void RecalculateTerrainPoint(int startIndex, float newPosY, bool isDecrease = true)
    {
        var leftGlobal = (Vector2)TerrainTransform.TransformPoint(StartTerrainPoints[startIndex]);

        if (isDecrease && leftGlobal.y >= newPosY)
        {
            StartTerrainPoints[startIndex] = TerrainTransform.InverseTransformPoint(Vector2.right * leftGlobal.x + Vector2.up * newPosY);

            TerrainCollider.SetPath(0, StartTerrainPoints);
        }
    }

    /// <summary>
    /// Scales vertex positions into texture space. x is divided by groundSpriteScale *
    /// terrainScale, and y by half of that. Example: with 33 * 160 = 5280, the vertex (5280, 2640)
    /// maps to UV (1, 1). The method needs vertices and textureUV from RecalculateMesh, so it
    /// cannot be called before the first mesh build.
    /// </summary>
    public void RecalculateUV()
    {
        var matrix = Matrix4x4.TRS(Vector2.zero, Quaternion.identity, new Vector3(1.0f / (groundSpriteScale * terrainScale), 1.0f / (groundSpriteScale * terrainScale) * 2)); //magic 2? don't touch
		
        for (int i = 0; i < vertices.Length; i++)
        {
            textureUV[i] = matrix.MultiplyPoint(vertices[i]);
        }
    }

    /// <summary>
    /// On start spawn, places stonesCountOnStart permanent stones at random surface points.
    /// Otherwise the stone count comes from the decal type: up to the remaining permanent capacity
    /// goes to random surface points, and the rest become temporary stones stacked near position.
    /// Example: type count 5, cap 10, 8 already on scene. Two permanent stones are spawned; then i
    /// = 2, 3, 4 spawn temporary stones offset by 0, -50 and -100 in x and by 100, 150 and 200 in
    /// y.
    /// </summary>
    public void SpawnStones(Vector3 position, DecalType decalType = DecalType.None, bool startSpawn = false)
    {
        var maxStoneCountTemp = startSpawn ? stonesCountOnStart : StoneCountByType(decalType);
        var maxStoneCount = startSpawn ? stonesCountOnStart : Mathf.Min(maxStoneCountTemp, stonesCountOnStart - StonesOnScene.Count);

        for (int i = 0; i < maxStoneCountTemp; i++)
        {
            if (i < maxStoneCount)
            {
                var stoneTemp = Instantiate(stones.RandomObject(), StonesRoot);
                // The integer Random.Range excludes its maximum, so stones land on indices 2
                // through Length/2 - 3, away from both surface ends.
                var startIndex = Random.Range(2, StartTerrainPoints.Length / 2 - 2);

                stoneTemp.transform.localPosition = StartTerrainPoints[startIndex].ToVector3() + Vector3.forward * 0 + Vector3.up * 100;
                stoneTemp.transform.localScale = Vector3.one * Random.Range(4.0f, 5.0f);
                stoneTemp.IsStartStone = true;

                StonesOnScene.Add(stoneTemp);
            }
            else
            {
                // Temporary stones are positioned in world space from the given position.
                // Permanent stones above use local positions taken from the surface points.
                var stoneTemp = Instantiate(stones.RandomObject(), position + Vector3.up * 50 * i + Vector3.left * (i - 2) * 50, Quaternion.identity, StonesRoot);
                stoneTemp.transform.localScale = Vector3.one * Random.Range(3.0f, 3.5f);
                temporaryStones.Add(stoneTemp);
            }
        }
    }

    /// <summary>
    /// Pushes every stone once. WasForced stops a stone from being pushed again by later
    /// explosions. Force scales with the terrain destroy radius: radius 1.5 gives a coefficient of
    /// 3, so force 100 with a start multiple of 10 becomes 100 * 10 * 3 / 10 = 300.
    /// </summary>
    public void ExplodeStones(DamageInfo explosionInfo)
    {
        var areadcoef = explosionInfo.terrainDestroyRadius * 2;
        for (int i = StonesOnScene.Count - 1; i >= 0; i--)
        {
            if(StonesOnScene[i] == null)
            {
                StonesOnScene.RemoveAt(i);
                continue;
            }

            if (StonesOnScene[i].WasForced)
                continue;

            AddExplosionForce(StonesOnScene[i].CachedRigidbody, explosionInfo.force * startStoneExplosionForceMultiple * areadcoef / 10,
                explosionInfo.position, startStoneExplosionRadiusMultiple * (explosionInfo.radius));
            StonesOnScene[i].WasForced = true;
        }

        for (int i = TemporaryStones.Count - 1; i >= 0; i--)
        {
            if(TemporaryStones[i] == null)
            {
                TemporaryStones.RemoveAt(i);
                continue;
            }

            if (TemporaryStones[i].WasForced)
                continue;

            AddExplosionForce(TemporaryStones[i].CachedRigidbody, explosionInfo.force * spawnStoneExplosionForceMultiple * areadcoef / 10,
                explosionInfo.position, spawnStoneExplosionRadiusMultiple * (explosionInfo.radius));
            TemporaryStones[i].WasForced = true;
        }
    }

    /// <summary>
    /// Distances are measured in the XY plane. Inside ExplosionRadius the object is destroyed;
    /// otherwise, inside JumpRadius, it jumps with the ratio of its distance to JumpRadius. That
    /// ratio approaches 1 toward the outer edge. Null entries are removed from the manager's list
    /// as they are found.
    /// </summary>
    public void ExplodeDestructableObjects(DamageInfo explosionInfo)
    {
        var terrainObjects = SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.ObjectsOnTerrainList;

        for (int i = terrainObjects.Count - 1; i >= 0; i--)
        {
            if(terrainObjects[i] == null)
            {
                SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.ObjectsOnTerrainList.RemoveAt(i);
                continue;
            }

            // The cast result is tested through Unity's object-to-bool conversion, so only
            // DestructibleObject instances are processed.
            if (terrainObjects[i] as DestructibleObject)
            {
                DestructibleObject destructibleObject = terrainObjects[i] as DestructibleObject;
                var offset = (Vector2)(destructibleObject.CachedTransform.position - explosionInfo.position);
                var offsetMagnitude = offset.magnitude;

                if (offsetMagnitude < destructibleObject.ExplosionRadius)
                {
                    destructibleObject.DestroyObject();
                }
                else if(offsetMagnitude < destructibleObject.JumpRadius)
                {
                    destructibleObject.Jump(offsetMagnitude / destructibleObject.JumpRadius);
                }
            }
        }
    }

    /// <summary>
    /// Bonus boxes within their own ExplosionRadius in the XY plane are exploded. Null entries are
    /// skipped and left in the manager's list.
    /// </summary>
    public void ExplodeBonusBoxes(DamageInfo explosionInfo)
    {
        var bonuseBoxes = SingletonMonoBehaviour<BonusManager>.Instance.BonusBoxes;

        for (int i = bonuseBoxes.Count - 1; i >= 0; i--)
        {
            if (bonuseBoxes[i] != null)
            {
                var offset = (Vector2)(bonuseBoxes[i].transform.position - explosionInfo.position);
                var offsetMagnitude = offset.magnitude;

                if (offsetMagnitude < bonuseBoxes[i].ExplosionRadius)
                {
                    bonuseBoxes[i].ExplodeBonusBox();
                }
            }
        }
    }

    /// <summary>
    /// Creates a new outline spline from the current surface points, slightly above and in front of
    /// the terrain, with grass sized to the border width. Each call adds another outline to the
    /// list.
    /// </summary>
    public void DrawOutline()
    {
        var bezierOutline = Instantiate(outlinePrefab, TerrainTransform);
        bezierOutline.transform.localPosition = new Vector3(0, 10, -5);
        bezierOutline.BezierSpline.SetPointsInRange(StartTerrainPoints, 1, StartTerrainPoints.Length / 2 + 1);
        bezierOutline.SetGrassItems(RightBorder - LeftBorder);
        bezierOutline.ConstructPlatform();

        outlines.Add(bezierOutline);
    }

    public void SpawnAnimals()
    {
        foreach (var animal in animals)
        {
            SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.CreateAnimals(animal.type, UnityEngine.Random.Range(animal.minSpawnCount, animal.maxSpawnCount));
        }
    }

    /// <summary>
    /// The base version returns an empty list. InitializeTerrain stores whatever this returns as
    /// the key frames for curve generation.
    /// </summary>
    protected virtual List<Vector2> GenerateKeyFrameProperties()
    {
        List<Vector2> keyFrameProperties = new List<Vector2>();

        return keyFrameProperties;
    }

    private void InitializeTerrain()
    {
        // Both arrays are sized from the collider path, and the touched flags cover only the
        // surface half.
        StartTerrainPoints = new Vector2[TerrainColliderIndices.Length];
        oldTerrainPoints = new Vector2[TerrainColliderIndices.Length];
        TerrainManager.TouchedIndecesPoints = new bool[TerrainColliderIndices.Length / 2];

        for (int i = 0; i < StartTerrainPoints.Length; i++)
        {
            StartTerrainPoints[i] = TerrainColliderIndices[i] * terrainScale;
        }

        // Single-player and the multiplayer master generate key frames locally. The master also
        // sends them, with the background type, so other players can build the same curve. Other
        // multiplayer clients use whatever key frames TerrainManager already holds.
        if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType != LevelType.Multiplayer)
        {
            TerrainManager.KeyFramePropertiesForGeneratingCurve = GenerateKeyFrameProperties();
        }
        else if (SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer)
        {
            TerrainManager.KeyFramePropertiesForGeneratingCurve = GenerateKeyFrameProperties();

            var mapInfoMessage = new MapInfoMessage();
            mapInfoMessage.key = 9;
            mapInfoMessage.KeyFramePropertiesForCurve = TerrainManager.KeyFramePropertiesForGeneratingCurve;
            mapInfoMessage.BackgroundType = (int)type;

            SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(mapInfoMessage);
        }

        // Generated key frames are used only from the second battle on, and only when
        // useGeneratedCurve is set. Earlier battles use the level's predefined curve.
        var generatedCurve = useGeneratedCurve && SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount > 1
            ? GenerateTerrainCurve(TerrainManager.KeyFramePropertiesForGeneratingCurve)
            : CurrentTerrainCurve.AnimationCurve;

        this.generatedCurve = generatedCurve;

        int pointsCount = TerrainColliderIndices.Length / 2;
        float prevOutlineY = 0;
        int platformLenght = 1;

        // Index i runs from 1 to pointsCount inclusive, sampling the curve at t = (i - 1) /
        // pointsCount. Only the y of each point changes, and the x spacing from the collider is
        // kept.
        for (int i = 1; i <= pointsCount; i++)
        {
            var t = (float)(i-1) / (float)pointsCount;
            var curveValue = generatedCurve.Evaluate(t);

            var currentBattleNumber = isDebugGeneration ? debugMatchesCount : SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount;

            var isHardMode = currentBattleNumber >= matchesCountForSwitchDifficulty;
            var bottomLimit = isHardMode ? bottomLimitGenerateHard : bottomLimitGenerateEasy;
            var topLimit = isHardMode ? topLimitGenerateHard : topLimitGenerateEasy;

            // Maps the curve value onto the height band and subtracts the terrain's world y.
            // Example: with the easy limits, curve value 0.5 gives 1200 + 800 * 0.5 = 1600 before
            // that subtraction.
            StartTerrainPoints[i] = new Vector2(StartTerrainPoints[i].x, -transform.position.y + bottomLimit + (topLimit - bottomLimit) * curveValue );

            // Counts runs of equal heights as flat platforms, recorded by length and last index.
            // Example: equal heights at i = 3, 4, 5 and a different height at 6 record a platform
            // of length 3 ending at 5. A run that reaches the last point is recorded there.
            if (prevOutlineY == StartTerrainPoints[i].y)
            {
                platformLenght++;

                if (i == pointsCount)
                {
                    terrainPlatforms.Add(new TerrainPlatform(platformLenght, i));
                }
            }
            else
            {
                if (platformLenght > 1)
                {
                    terrainPlatforms.Add(new TerrainPlatform(platformLenght, i - 1));
                    platformLenght = 1;
                }
            }

            prevOutlineY = StartTerrainPoints[i].y;
        }

        for (int i = 0; i < quads.Length; i++)
        {
            var currentQuad = Instantiate(quads[i], transform);
            var quadWidth = currentQuad.localScale.x * 0.5f + 100;

            // Places each quad just past a border by half its scaled width plus 100. Setting the
            // full position also puts its world y and z at zero.
            currentQuad.position = Vector3.right * (i < 1 ? LeftBorder - quadWidth : RightBorder + quadWidth);
        }

        // Pushes the reshaped points into the collider, replacing the authored path for all later
        // edits and reads.
        TerrainCollider.SetPath(0, StartTerrainPoints);
    }

    /// <summary>
    /// Applies a constant-magnitude push to bodies within explosionRadius; the strength does not
    /// fall off with distance. Normal bodies are pushed along the normalised offset, so a body
    /// exactly at the centre gets a zero direction and no force. Tanks are always pushed along (±1,
    /// 1.7) away from the blast horizontally and are flagged as flying. A tank outside the radius
    /// but horizontally within it is only flagged. isTank requires a Tank component on the body.
    /// </summary>
    public static void AddExplosionForce(Rigidbody2D rb, float explosionForce, Vector2 explosionPosition, float explosionRadius, ForceMode2D mode = ForceMode2D.Force, bool isTank = false)
    {
        var dir = (rb.position - explosionPosition);
        float wearoff = dir.magnitude;

        if (wearoff < explosionRadius)
        {
            if (wearoff != 0.0f)
            {
                dir = dir / wearoff;
            }
            {
                if(isTank)
                {
                    rb.GetComponent<Tank>().IsFlyAfterExplode = true;
                }

                var direction = (rb.position.x > explosionPosition.x ? 1 : -1);
                dir = isTank ? new Vector2(direction, 1.7f) : dir;

                Vector2 baseForce = explosionForce * dir.normalized;

                rb.AddForce(baseForce, mode);
            }
        }
        else if(Mathf.Abs(explosionPosition.x - rb.position.x) < explosionRadius && isTank)
        {
            rb.GetComponent<Tank>().IsFlyAfterExplode = true;
        }
    }

    /// <summary>
    /// Returns the count of the first entry whose decal type matches, or 0 when none matches or the
    /// array is empty.
    /// </summary>
    private int StoneCountByType(DecalType decalType)
    {
        foreach (var info in stoneDecalTypeInfo)
        {
            if (info.DecalType == decalType)
            {
                return info.StoneCount;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each vector becomes one key, with time from x and value from y, in the order given.
    /// </summary>
    private AnimationCurve GenerateTerrainCurve(List<Vector2> keyFrameProperties)
    {
        List<Keyframe> keysOfCurve = new List<Keyframe>();

        for (int i = 0; i < keyFrameProperties.Count; i++)
        {
            keysOfCurve.Add(new Keyframe(keyFrameProperties[i].x, keyFrameProperties[i].y));
        }

        return new AnimationCurve(keysOfCurve.ToArray());
    }

    /// <summary>
    /// Hands the spawn height and depth to the objects manager, creates the big object group and
    /// then the small object group with their spacing ranges, and finally spawns animals.
    /// </summary>
    private void SpawnObjectsOnTerrain()
    {
        var objectsOnTerrainManager = SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance;
        objectsOnTerrainManager.ObjectSpawnPositionY = objectSpawnPositionY;
        objectsOnTerrainManager.ObjectSpawnPositionZ = objectSpawnPositionZ;

        objectsOnTerrainManager.CreateObjects(typesBigObjectsOnTerrain, minDistanceFromBigObjects, maxDistanceFromBigObjects);
        objectsOnTerrainManager.CreateObjects(typesSmallObjectsOnTerrain, minDistanceFromSmallObjects, maxDistanceFromSmallObjects);

        SpawnAnimals();
    }
}
