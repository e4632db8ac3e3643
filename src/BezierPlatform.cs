/*
 * Builds a ground strip along a BezierSpline and persists it as JSON. ConstructPlatform samples
 * the spline, offsets each sample inward along the normal to form a textured quad strip, and
 * scatters grass and gradient sprites at randomized step indices. It then builds the polygon
 * collider, stands, decals and end caps from that same vertex buffer before clearing it. Serialize
 * copies the spline's points and modes, plus the stand and decal child transforms, into
 * BezierPlatformInfo. Deserialize loads that data back into the spline and rebuilds. For non-Basic
 * types, the spawned grass and the mesh object get color tweens from beginColor to endColor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//! Ground on Bezier curve. Derived from ObstacleBase
/*!
Provides methods and members to operate BezierPlatform objects.
*/
[ExecuteInEditMode]
public class BezierPlatform : ObstacleBase
{
    #region helpers
    /// <summary>
    /// Storage class for serialization of BezierPlatform
    /// </summary>
    [System.Serializable]
    public class BezierPlatformInfo
    {
        /// <summary>
        /// Key into CachedTextures; GetTexture falls back to the first entry of textures when the
        /// name is unknown.
        /// </summary>
        public string textureName;
        /// <summary>
        /// Samples per Bezier curve; ConstructPlatform makes stepPerPoint * CurveCount + 1
        /// cross-sections, and a product of zero or less skips the sampling loop.
        /// </summary>
        public int stepPerPoint;
        public Vector2[] basePoints;
        public BezierControlPointMode[] modes;
        /// <summary>
        /// Stored as an int; CurBezierPlatformType clamps it into 0..9 when read.
        /// </summary>
        public int platformType;
        public bool hasStands;                     ///> Has vertical walldetails on the ground?
        /// <summary>
        /// CreateStands spawns only when this is above zero; placement comes from standPositions,
        /// not from this spacing.
        /// </summary>
        public float distanceBetweenStands;        ///> distance between walldetails
        public float firstStandHeight;
        /// <summary>
        /// Local positions under standParent; Serialize refreshes them from the current children
        /// and CreateStands replays them.
        /// </summary>
        public Vector3[] standPositions;
        public bool hasDecals;              ///> Decorations on ground
        public float distanceBetweenDecals; ///> distance between decorations on ground
        /// <summary>
        /// Local 2D position and z angle of each decal under decalsParent, captured by Serialize
        /// and replayed by CreateDecals.
        /// </summary>
        public DecalTransform[] decalsTransforms;
    }
    #endregion
    #region fields
    private const string PREFAB_NAME = "BezierPlatform"; ///> name of prefab resource 
    /// <summary>
    /// Curve name looked up through GUIManager to shape the color tweens of non-Basic platforms.
    /// </summary>
    private const string CHANGE_COLOR_CURVE = "CraterOutlineChangeColor";

    /// <summary>
    /// Separate from description.platformType: the Basic checks in ConstructPlatform read this
    /// field, while CurBezierPlatformType and the type lookups read the description.
    /// </summary>
    [SerializeField()] private BezierPlatformType platformType; ///> type of ground
    /// <summary>
    /// Everything Serialize writes out; Deserialize replaces this object wholesale.
    /// </summary>
    [SerializeField()] protected BezierPlatformInfo description;
    [SerializeField()] protected MeshRenderer meshRender;
    [SerializeField()] protected MeshFilter meshFilter;

    [SerializeField()]
    protected PolygonCollider2D polygonCollider;
    [SerializeField()]
    protected BezierSpline bezierSpline;    ///> BezierSpline using for construcion curve
    [SerializeField()]
    protected List<Texture2D> textures = new List<Texture2D>(); ///> List of textures

    [Header("TweenColorSettings")]
    [SerializeField()]
    private Color32 beginColor;///> first color
    [SerializeField()]
    private Color32 endColor;///> second color
    [SerializeField()]
    private float changeColorDuration;///> color change duration

    [SerializeField()]
    private Transform standParent;
    [SerializeField()]
    private Transform decalsParent;

    [SerializeField()]
    private tk2dSprite leftEdge;  ///> sprite
    [SerializeField()]
    private tk2dSprite rightEdge; ///> sprite

    [SerializeField()]
    private BoxCollider2D leftEdgeCollider;

    [SerializeField()]
    private BoxCollider2D rightEdgeCollider;
    /// <summary>
    /// Settings per platform type
    /// </summary>
    [SerializeField()]
    private List<PlatformTypeInfo> platformTypeInfos = new List<PlatformTypeInfo>();
    /// <summary>
    ///> kind of cache for textures
    /// </summary>
    private Dictionary<string, Texture2D> cachedTextures;
    /// <summary>
    ///> kind of cache for platformTypes
    /// </summary>
    private Dictionary<BezierPlatformType, PlatformTypeInfo> cachedPlatformTypes;
    /// <summary>
    ///> Grass items on ground
    /// </summary>
    [SerializeField()]
    private tk2dSprite[] grassItems;
    [SerializeField()]
    private float minGrassDistance;
    [SerializeField()]
    private float maxGrassDistance;
    /// <summary>
    /// Grass spacing as a fraction of the spline length, set by SetGrassItems; ConstructPlatform
    /// multiplies it by numSteps to get a gap in steps.
    /// </summary>
    private float minItemDistance;
    private float maxItemDistance;

    /// <summary>
    /// Gradient items on ground
    /// </summary>
    [SerializeField()]
    private tk2dSprite[] gradientItems;
    [SerializeField()]
    private float minGradientDistance;
    [SerializeField()]
    private float maxGradientDistance;
    /// <summary>
    /// Gradient spacing as a fraction of the spline length, set by SetCraterGradientItems and used
    /// like the grass spacing.
    /// </summary>
    private float minGradientDist;
    private float maxGradientDist;

    /// <summary>
    /// Mesh build buffers
    /// </summary>
    protected List<Vector3> vertices = new List<Vector3>();
    /// <summary>
    /// One UV per vertex, added in the same order as vertices so the two arrays stay the same
    /// length.
    /// </summary>
    protected List<Vector2> textureUV = new List<Vector2>();
    /// <summary>
    /// Six indices (two triangles) per pair of adjacent vertex pairs.
    /// </summary>
    protected List<int> indeces = new List<int>();
    /// <summary>
    /// Corner UVs; ConstructPlatform resets them to (0,0), (1,0), (1,1), (0,1) and uses indices 1,2
    /// and 0,3.
    /// </summary>
    private Vector2[] textureUVS = new Vector2[4];

    /// <summary>
    /// Multiplier applied together with Height (the texture height / 100) to give the strip
    /// thickness along the normal.
    /// </summary>
    [SerializeField()]
    protected float height = 100;
    [SerializeField()]
    private Vector3 itemsScale = Vector3.one;
    [SerializeField()]
    private Vector3 maxItemsScale = Vector3.one;
    [SerializeField()]
    private Vector3 gradientScale = Vector3.one;
    [SerializeField()]
    private Vector3 maxGradientScale = Vector3.one;

    /// <summary>
    /// Step index at which the next grass sprite spawns; starts at 1, only grows, and is not reset
    /// by ConstructPlatform.
    /// </summary>
    private int nextGrassIndex = 1;
    private int nextGradientIndex = 1;
    /// <summary>
    /// Gradient sprites sit this fraction of height inward from the spline along the normal.
    /// </summary>
    private float gradientPositionCoef = 0.2f;
    /// <summary>
    /// Grass sprites spawned so far; every entry gets a color tween for non-Basic types, and
    /// ConstructPlatform does not clear it.
    /// </summary>
    private List<tk2dSprite> items = new List<tk2dSprite>();
    #endregion

    #region properties
    /// <summary>
    /// Gets the cashed platform types.
    /// </summary>
    /// <value>The cashed platform types.</value>
    public Dictionary<BezierPlatformType, PlatformTypeInfo> CachedPlatformTypes
    {
        get
        {
            // Built once on first access; when two entries share a type, the first one in
            // platformTypeInfos wins, and later list edits are not seen.
            if (cachedPlatformTypes == null)
            {
                cachedPlatformTypes = new Dictionary<BezierPlatformType, PlatformTypeInfo>();
                for (int i = 0; i < platformTypeInfos.Count; i++)
                {
                    if (!cachedPlatformTypes.ContainsKey(platformTypeInfos[i].type))
                    {
                        cachedPlatformTypes.Add(platformTypeInfos[i].type, platformTypeInfos[i]);
                    }
                }
            }

            return cachedPlatformTypes;
        }
    }

    /// <summary>
    /// Gets or sets the type of the current bezier platform.
    /// </summary>
    /// <value>The type of the current bezier platform.</value>
    public BezierPlatformType CurBezierPlatformType
    {
        get
        {
            // Out-of-range stored values are clamped, e.g. 12 reads as type 9 and -1 as type 0.
            return (BezierPlatformType)Mathf.Clamp(description.platformType, 0, 9);
        }

        set
        {
            if (description.platformType != (int)value)
            {
                description.platformType = (int)value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the decal distance.
    /// </summary>
    /// <value>The decal distance.</value>
    public float DistanceBetweenDecals
    {
        get
        {
            return description.distanceBetweenDecals;
        }

        set
        {
            if (description.distanceBetweenDecals != value)
            {
                description.distanceBetweenDecals = value;
                // CreateDecals rebuilds only when decals are on and saved transforms exist, so
                // this may leave the current decals unchanged.
                CreateDecals();
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BezierPlatform"/> has decals.
    /// </summary>
    /// <value><c>true</c> if has decals; otherwise, <c>false</c>.</value>
    public bool HasDecals
    {
        get
        {
            return description.hasDecals;
        }

        set
        {
            if (description.hasDecals != value)
            {
                description.hasDecals = value;
                if (value)
                {
                    CreateDecals();
                }
                else
                {
                    DestroyDecals();
                }
            }
        }
    }

    /// <summary>
    /// Gets the cashed textures.
    /// </summary>
    /// <value>The cashed textures.</value>
    public Dictionary<string, Texture2D> CachedTextures
    {
        get
        {
            // Filled once from textures, keyed by asset name; Dictionary.Add throws if two
            // textures share a name.
            if (cachedTextures == null)
            {
                cachedTextures = new Dictionary<string, Texture2D>();
                for (int i = 0; i < textures.Count; i++)
                {
                    cachedTextures.Add(textures[i].name, textures[i]);
                }
            }
            return cachedTextures;
        }
    }

    /// <summary>
    /// Gets the name of the prefab.
    /// </summary>
    /// <value>The name of the prefab.</value>
    public override string PrefabName
    {
        get
        {
            return PREFAB_NAME;
        }
    }

    /// <summary>
    /// Gets or sets the name of the texture.
    /// </summary>
    /// <value>The name of the texture.</value>
    public string TextureName
    {
        get
        {
            return description.textureName;
        }

        set
        {
            if (description.textureName != value)
            {
                description.textureName = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the step per point.
    /// </summary>
    /// <value>The step per point.</value>
    public int StepPerPoint
    {
        get
        {
            return description.stepPerPoint;
        }

        set
        {
            if (description.stepPerPoint != value)
            {
                description.stepPerPoint = value;
            }
        }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public virtual float Height
    {
        get
        {
            // Pixel height scaled by 0.01, e.g. a 256-pixel texture gives 2.56, and
            // ConstructPlatform multiplies this by height.
            return GetTexture(TextureName).height * .01f;
        }
    }

    /// <summary>
    /// Gets or sets the texture UVs.
    /// </summary>
    /// <value>The texture UVs.</value>
    public Vector2[] TextureUVS
    {
        get
        {
            return textureUVS;
        }

        set
        {
            if (textureUVS != value)
            {
                textureUVS = value;
            }
        }
    }

    /// <summary>
    /// Gets the bezier spline.
    /// </summary>
    /// <value>The bezier spline.</value>
    public BezierSpline BezierSpline
    {
        get
        {
            return bezierSpline;
        }
    }

    /// <summary>
    /// Gets or sets the stand distance.
    /// </summary>
    /// <value>The stand distance.</value>
    public float DistanceBetweenStands
    {
        get
        {
            return description.distanceBetweenStands;
        }

        set
        {
            if (description.distanceBetweenStands != value)
            {
                description.distanceBetweenStands = value;
                CreateStands();
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BezierPlatform"/> has stands.
    /// </summary>
    /// <value><c>true</c> if has stands; otherwise, <c>false</c>.</value>
    public bool HasStands
    {
        get
        {
            return description.hasStands;
        }

        set
        {
            if (description.hasStands != value)
            {
                description.hasStands = value;
                if (value)
                {
                    CreateStands();
                }
                else
                {
                    DestroyStands();
                }
            }
        }
    }

    // stand height of first wallpart
    public float FirstStandHeight
    {
        get
        {
            return description.firstStandHeight;
        }

        set
        {
            if (description.firstStandHeight != value)
            {
                description.firstStandHeight = value;
                CreateStands();
            }
        }
    }

    /// <summary>
    /// Gets or sets the terrain indeces.
    /// </summary>
    /// <value>The terrain indeces.</value>
    public List<int> TerrainIndeces { get; set; }

    /// <summary>
    /// Gets the mesh render.
    /// </summary>
    /// <value>The mesh render.</value>
    public MeshRenderer MeshRenderer
    {
        get
        {
            return meshRender;
        }
    }
    #endregion
    public void SetGrassItems(float lenght)
    {
        // Converts absolute spacing to a fraction of the spline length, e.g. 2 units on a 40-unit
        // spline gives 0.05.
        minItemDistance = minGrassDistance / lenght;
        maxItemDistance = maxGrassDistance / lenght;
    }

    public void SetCraterGradientItems(float lenght)
    {
        minGradientDist = minGradientDistance / lenght;
        maxGradientDist = maxGradientDistance / lenght;
    }

    /// <summary>
    /// Rebuilds the mesh, sprites, collider, stands, decals and edges; the spline and description
    /// must already be set. Grass and gradient sprites from earlier calls are not removed here.
    /// </summary>
    public virtual void ConstructPlatform()
    {
        // inits
        TextureUVS = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };

        // material init
        meshRender.material = new Material(meshRender.material);
        // clear list
        vertices.Clear();
        textureUV.Clear();

        // calc number of points
        int numSteps = description.stepPerPoint * BezierSpline.CurveCount;

        // create points
        if (numSteps > 0)
        {            
            // The inclusive bound gives numSteps + 1 samples, e.g. stepPerPoint 10 on 2 curves
            // gives 21 samples and 84 vertices.
            for (int step = 0; step <= numSteps; step++)
            {
                // Tangent rotated 90 degrees about z; the inner edge lies opposite this normal.
                Vector3 dir = BezierSpline.GetNormale((float)step / (float)numSteps);

                Vector3 point = BezierSpline.GetPoint((float)step / (float)numSteps);
                // Same spline position moved inward by Height * height along the normal, forming
                // the strip's inner edge.
                Vector3 point2 = BezierSpline.GetPoint((float)step / (float)numSteps) - dir * Height * height;
                if (step == nextGrassIndex && grassItems != null && grassItems.Length > 0)
                { 
                    int oldNext = nextGrassIndex;
                    // Gap in steps = numSteps * a random fraction between min and max, truncated;
                    // e.g. numSteps 200, range 0.05..0.1 and random 0.5 give 200 * 0.075 = 15
                    // steps.
                    nextGrassIndex += (int)(numSteps * (minItemDistance + (UnityEngine.Random.Range(0.0f, 1.0f) * (maxItemDistance - minItemDistance))));
                    // A gap that truncates to 0 is forced to 1 so the index still passes the
                    // current step.
                    nextGrassIndex = nextGrassIndex == oldNext ? nextGrassIndex + 1 : nextGrassIndex;                                
                    tk2dSprite item = UnityEngine.Object.Instantiate(grassItems.RandomObject());
                    items.Add(item);                            
                    if (platformType != BezierPlatformType.Basic)
                    {
                        item.color = beginColor;                     
                    }

                    item.CachedTransform.parent = CachedTransform;
                    // Basic grass sits at half the thickness; other types land between 0.35 and
                    // 0.6 of height because coef is halved.
                    float coef = platformType == BezierPlatformType.Basic ? 1 :UnityEngine.Random.Range(0.7f,1.2f);
                    item.CachedTransform.localPosition = point - dir * height * coef / 2;
                    Vector3 itemScale = new Vector3(UnityEngine.Random.Range(itemsScale.x, maxItemsScale.x), UnityEngine.Random.Range(itemsScale.y, maxItemsScale.y), 1f);
                    item.CachedTransform.localScale = itemScale;
                    // Rotates the sprite by the normal's angle via atan(x / y); skipped when dir.y
                    // is zero, leaving the rotation it was instantiated with.
                    if (dir.y != 0)
                    {
                        item.CachedTransform.eulerAngles = Vector3.back * Mathf.Atan(dir.x / dir.y) * Mathf.Rad2Deg;
                    }
                }
                if (step == nextGradientIndex && gradientItems != null && gradientItems.Length > 0)
                {
                    int oldNext = nextGradientIndex;
                    nextGradientIndex += (int)(numSteps * (minGradientDist + (UnityEngine.Random.Range(0.0f, 1.0f) * (maxGradientDist - minGradientDist))));
                    nextGradientIndex = nextGradientIndex == oldNext ? nextGradientIndex + 1 : nextGradientIndex;
                    tk2dSprite gradient = UnityEngine.Object.Instantiate(gradientItems.RandomObject());
                    gradient.CachedTransform.parent = CachedTransform;
                    Vector3 itemScale = new Vector3(UnityEngine.Random.Range(gradientScale.x, maxGradientScale.x), UnityEngine.Random.Range(gradientScale.y, maxGradientScale.y), 1f);
                    gradient.CachedTransform.localScale = itemScale;
                    // Places the gradient 0.2 of height inward from the spline point.
                    gradient.CachedTransform.localPosition = point - dir * height * gradientPositionCoef;
                    if (dir.y != 0)
                    {
                        gradient.CachedTransform.eulerAngles = Vector3.back * Mathf.Atan(dir.x / dir.y) * Mathf.Rad2Deg;
                    }
                }
                // top part
                vertices.Add(point2);
                // Even indices hold the inner point and odd indices the spline point;
                // ConstructCollider, UpdateEdges and the index loop rely on this pairing.
                vertices.Add(point);               
                textureUV.Add(TextureUVS[1]);
                textureUV.Add(TextureUVS[2]);
                // bottom part
                vertices.Add(point2);
                // The same pair is added again with UVs 0 and 3, so each sample yields four
                // vertices and sample k starts at index 4k.
                vertices.Add(point);
                textureUV.Add(TextureUVS[0]);
                textureUV.Add(TextureUVS[3]);
            }
        }

        // mesh creation
        Mesh mesh = meshFilter.mesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
        }
        mesh.Clear();
        meshFilter.mesh = mesh;
        // Only non-Basic platforms get tweens; the grass colors were set to beginColor when
        // spawned, while the mesh tween sets beginColor here.
        if (platformType != BezierPlatformType.Basic)
        {
            for (int i = 0; i < items.Count; i++)
            {
                TweenColor tween = TweenColor.SetColor(items[i].gameObject, endColor,changeColorDuration);
                tween.useCurve = true;
                tween.animationCurve = GUIManager.Instance.GetCurve(CHANGE_COLOR_CURVE);
            }
            TweenColor tween2 = TweenColor.SetColor(meshFilter.gameObject, endColor,changeColorDuration);
            tween2.beginColor = beginColor;
            tween2.useCurve = true;
            tween2.animationCurve = GUIManager.Instance.GetCurve(CHANGE_COLOR_CURVE);
        }
        // add indices
        indeces.Clear();
        // Joins each vertex pair to the next: the second pair of one sample (u=0) to the first
        // pair of the next (u=1) spreads the texture width over one segment, and quads between a
        // sample's own two pairs have zero area. Example: 84 vertices give 41 quads and 246
        // indices.
        for (int i = 0; i < ((vertices.Count / 2) - 1); i++)
        {
            indeces.Add((i * 2));
            indeces.Add((i * 2) + 1);
            indeces.Add((i * 2) + 2);
            indeces.Add((i * 2) + 2);
            indeces.Add((i * 2) + 1);
            indeces.Add((i * 2) + 3);
        }

        // add data
        mesh.vertices = vertices.ToArray();
        // UV count equals vertex count because both are appended in lockstep.
        mesh.uv = textureUV.ToArray();
        mesh.triangles = indeces.ToArray();

        // create collider
        ConstructCollider();
        CreateStands();
        CreateDecals();
        // ConstructCollider and UpdateEdges read vertices, so they run before the buffers are
        // cleared below.
        UpdateEdges();

        // clear memory
        vertices.Clear();
        textureUV.Clear();
        indeces.Clear();
    }

    /// <summary>
    /// Constructs the collider.
    /// </summary>
    protected virtual void ConstructCollider()
    {
        // update collider shape
        PolygonCollider2D collider = polygonCollider;
        // Inner points fill the path forward from the start and spline points fill it backward
        // from the end, closing an outline. Example with 8 vertices: i=0 sets path[0]=v0 and
        // path[7]=v1; i=6 sets path[3]=v6 and path[4]=v7.
        if (collider != null)
        {
            Vector2[] path = new Vector2[vertices.Count];
            for (int i = 0; i < vertices.Count; i += 2)
            {
                path[i / 2] = vertices[i];
                path[vertices.Count - i / 2 - 1] = vertices[i + 1];
            }

            polygonCollider.SetPath(0, path);
        }
    }

    /// <summary>
    /// Creates the decals.
    /// </summary>
    private void CreateDecals()
    {
        // Rebuilds only when decals are on, the type has a decal prefab, saved transforms exist,
        // the distance is above zero and a parent is set; otherwise existing decals stay.
        if (HasDecals)
        {
            PlatformTypeInfo itemInfo = null;
            if (CachedPlatformTypes.TryGetValue(CurBezierPlatformType, out itemInfo))
            {
                if (itemInfo.decalsPrefabs != null && description.decalsTransforms != null && description.decalsTransforms.Length > 0 && DistanceBetweenDecals > 0 && decalsParent != null)
                {
                    // Clears old decals first so repeated calls do not stack duplicates.
                    DestroyDecals();
                    int standsCount = description.decalsTransforms.Length;


                    for (int i = 0; i < standsCount; i++)
                    {
                        GameObject go = (GameObject)Instantiate(itemInfo.decalsPrefabs);
                        go.transform.SetParent(decalsParent.transform);
                        go.transform.localPosition = description.decalsTransforms[i].position;
                        go.transform.localEulerAngles = new Vector3(0, 0, description.decalsTransforms[i].angle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Positions the two end-cap sprites and sizes their colliders from the first and last vertex
    /// pairs; does nothing when the type has no end sprite name.
    /// </summary>
    private void UpdateEdges()
    {
        PlatformTypeInfo itemInfo = null;
        if (CachedPlatformTypes.TryGetValue(CurBezierPlatformType, out itemInfo))
        {
            if (!string.IsNullOrEmpty(itemInfo.platformEndSpriteName))
            {
                leftEdge.SetSprite(itemInfo.platformEndSpriteName);
                rightEdge.SetSprite(itemInfo.platformEndSpriteName);
                Vector3 edgeSpriteSize = leftEdge.GetBounds().size;

                // Angle of the vector from the first spline point to its inner point, minus 90
                // degrees, applied as the left cap's z rotation.
                float angle = Mathf.Atan2(vertices[0].y - vertices[1].y, vertices[0].x - vertices[1].x) * Mathf.Rad2Deg - 90;
                leftEdge.transform.localPosition = (vertices[1]).Rotate(new Vector3(-0.5f * edgeSpriteSize.x, 0.5f * edgeSpriteSize.y), angle);
                leftEdge.transform.localEulerAngles = new Vector3(0, 0, angle);

                angle = Mathf.Atan2(vertices[vertices.Count - 2].y - vertices[vertices.Count - 1].y, vertices[vertices.Count - 2].x - vertices[vertices.Count - 1].x) * Mathf.Rad2Deg - 90;
                // The right cap mirrors the left: it uses the last pair, and its half-width offset
                // is positive in x instead of negative.
                rightEdge.transform.localPosition = (vertices[vertices.Count - 1]).Rotate(new Vector3(0.5f * edgeSpriteSize.x, 0.5f * edgeSpriteSize.y), angle);
                rightEdge.transform.localEulerAngles = new Vector3(0, 0, angle);

                // Both box colliders take the cap sprite's bounds size, centered with a zero
                // offset.
                rightEdgeCollider.size = edgeSpriteSize;
                rightEdgeCollider.offset = Vector2.zero;

                leftEdgeCollider.size = edgeSpriteSize;
                leftEdgeCollider.offset = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Destroys the decals.
    /// </summary>
    private void DestroyDecals()
    {
        StuffUtility.DestroyAllChildren(decalsParent);
    }

    /// <summary>
    /// Destroys the stands.
    /// </summary>
    private void DestroyStands()
    {
        StuffUtility.DestroyAllChildren<BezierPlatformStand>(standParent.transform);
    }

    /// <summary>
    /// Creates the stands.
    /// </summary>
    private void CreateStands()
    {
        if (HasStands)
        {
            PlatformTypeInfo itemInfo = null;
            if (CachedPlatformTypes.TryGetValue(CurBezierPlatformType, out itemInfo))
            {
                if (itemInfo.standPrefab != null && DistanceBetweenStands > 0 && description.standPositions != null && description.standPositions.Length != 0)
                {
                    DestroyStands();
                    int standsCount = description.standPositions.Length;


                    for (int i = 0; i < standsCount; i++)
                    {
                        BezierPlatformStand stand = (BezierPlatformStand)UnityEngine.Object.Instantiate(itemInfo.standPrefab);
                        stand.transform.parent = standParent.transform;
                        stand.transform.localPosition = description.standPositions[i];
                        stand.Resize(FirstStandHeight + description.standPositions[i].y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the texture.
    /// </summary>
    /// <returns>The texture.</returns>
    protected Texture2D GetTexture(string name)
    {
        // Unknown names fall back to textures[0]; with an empty list the result is null.
        Texture2D texture = null;
        if (!CachedTextures.TryGetValue(name, out texture))
        {
            if (textures.Count > 0)
            {
                texture = textures[0];
            }
        }

        return texture;
    }

    /// <summary>
    /// Creates the material.
    /// </summary>
    /// <returns>The material.</returns>
    /// <param name="texture">Texture.</param>
    protected Material CreateMaterial(Texture2D texture, Shader shader = null)
    {
        // Uses the tk2d/PremulVertexColor shader when none is passed.
        return new Material(shader ?? Shader.Find("tk2d/PremulVertexColor"))
        {
            mainTexture = texture
        };
    }

    /// <summary>
    /// Creates the material.
    /// </summary>
    /// <returns>The material.</returns>
    /// <param name="textureName">Texture name.</param>
    protected Material CreateMaterial(string textureName, Shader shader = null)
    {
        return new Material(shader ?? Shader.Find("tk2d/PremulVertexColor"))
        {
            mainTexture = GetTexture(textureName)
        };
    }

    /// <summary>
    /// Copies the current spline and child transforms into description before writing JSON; stand
    /// and decal arrays are refreshed only while their flags are on, otherwise the previous arrays
    /// are kept.
    /// </summary>
    protected override string Serialize()
    {
        // Spline points are Vector3 but are stored as Vector2, so z is dropped.
        description.basePoints = new Vector2[BezierSpline.Points.Count];
        for (int i = 0; i < BezierSpline.Points.Count; i++)
        {
            description.basePoints[i] = BezierSpline.Points[i];
        }
        description.modes = new BezierControlPointMode[BezierSpline.Modes.Count];
        for (int i = 0; i < BezierSpline.Modes.Count; i++)
        {
            description.modes[i] = BezierSpline.Modes[i];
        }

        // Writes back the clamped value, so a stored out-of-range type is normalized on save.
        description.platformType = (int)CurBezierPlatformType;
        if (HasStands)
        {
            Vector3[] positions = new Vector3[standParent.transform.childCount];
            int index = 0;
            foreach (Transform child in standParent.transform)
            {
                positions[index] = child.localPosition;
                index++;
            }
            description.standPositions = positions;
        }
        if (HasDecals)
        {
            List<DecalTransform> decalTransforms = new List<DecalTransform>();

            foreach (Transform child in decalsParent)
            {
                DecalTransform transform = new DecalTransform((Vector2)child.localPosition, child.localEulerAngles.z);
                decalTransforms.Add(transform);
            }

            description.decalsTransforms = decalTransforms.ToArray();
        }


        return JsonUtility.ToJson(description);
    }

    /// <summary>
    /// Replaces description, loads its points and modes into the spline, then rebuilds; stands and
    /// decals come from the saved arrays.
    /// </summary>
    protected override void Deserialize(string jsonString)
    {
        BezierPlatformInfo info = JsonUtility.FromJson<BezierPlatformInfo>(jsonString);
        description = info;
        BezierSpline.SetPoints(BezierSpline, description.basePoints, description.modes);
        ConstructPlatform();
    }

    /// <summary>
    /// Raises the collision enter2 d event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    public override void OnCollisionEnter2D(Collision2D collision)
    {
        base.OnCollisionEnter2D(collision);
    }

    /// <summary>
    /// True when any given index is in TerrainIndeces, which must be set first; an empty list gives
    /// false.
    /// </summary>
    public bool ContainIndeses(List<int> indeces)
    {
        bool result = false;

        for (int i = 0; i < indeces.Count; i++)
        {
            if (TerrainIndeces.Contains(indeces[i]))
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Assets for one platform type, looked up by type through CachedPlatformTypes.
    /// </summary>
    [System.Serializable]
    public class PlatformTypeInfo
    {
        public BezierPlatformType type;
        public BezierPlatformStand standPrefab;
        public GameObject decalsPrefabs;
        public Texture2D texture;
        /// <summary>
        /// tk2d sprite name used for both end caps; an empty name makes UpdateEdges skip them.
        /// </summary>
        public string platformEndSpriteName;
    }

    /// <summary>
    /// Decal placement stored per decal: local 2D position and z rotation in degrees.
    /// </summary>
    [System.Serializable]
    public struct DecalTransform
    {
        public Vector2 position;
        public float angle;

        public DecalTransform(Vector2 pos, float ang)
        {
            position = pos;
            angle = ang;
        }
    }

}
