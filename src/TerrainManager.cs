using System;
using System.Collections.Generic;
using UnityEngine;

public class TerrainManager : SingletonMonoBehaviour<TerrainManager>
{
    [Serializable]
    public struct DecalPrefabInfo
    {
        public DecalType DecalType;
        public GameObject Prefab;
    }

    private struct DecalOnTerrain
    {
        public DecalType type;
        public GameObject decal;
    }

    private const float DECAL_LOCAL_Z = -140f;
    private const float CRATER_LOCAL_Z = -6f;
    private const float OUTLINE_LOCAL_Y = 10f;

    [SerializeField]
    private List<TerrainBase> terrainPrefabs = new List<TerrainBase>();
    [SerializeField]
    private List<TerrainCurve> terrainCurves = new List<TerrainCurve>();
    [SerializeField]
    private BackgroundType currentBackgroundType = BackgroundType.Canyon;
    [Header("Decals")]
    [SerializeField]
    private List<DecalPrefabInfo> decalPrefabs = new List<DecalPrefabInfo>();
    [SerializeField]
    private List<DecalDistanceInfo> decalDistances = new List<DecalDistanceInfo>();
    [Header("Craters")]
    [SerializeField]
    private BezierPlatform craterPrefab;

    private TerrainBase currentTerrain;
    private List<Vector2> keyFramePropertiesForGeneratingCurve = new List<Vector2>();
    private List<DecalOnTerrain> decals = new List<DecalOnTerrain>();
    private List<BezierPlatform> craters = new List<BezierPlatform>();

    public static event Action<Vector3, float> OnTerrainChanged;

    public TerrainBase CurrentTerrain
    {
        get { return currentTerrain; }
        set { currentTerrain = value; }
    }

    public BackgroundType CurrentBackgroundType
    {
        get { return currentBackgroundType; }
        set { currentBackgroundType = value; }
    }

    public List<Vector2> KeyFramePropertiesForGeneratingCurve
    {
        get { return keyFramePropertiesForGeneratingCurve; }
        set { keyFramePropertiesForGeneratingCurve = value ?? new List<Vector2>(); }
    }

    public bool[] TouchedIndecesPoints { get; set; }

    public List<int> CurrentTouchedIndecesPoints { get; set; }

    public List<TerrainBase> TerrainPrefabs { get { return terrainPrefabs; } }

    public List<TerrainCurve> TerrainCurves { get { return terrainCurves; } }

    public GameObject CreateTerrain(BackgroundType backgroundType, int landscapeCurveID)
    {
        TerrainBase prefab = terrainPrefabs.Find(item => item != null && item.Type == backgroundType);
        if (prefab == null)
        {
            prefab = terrainPrefabs.Find(item => item != null);
        }

        if (prefab == null)
        {
            throw new InvalidOperationException("No terrain prefab for background " + backgroundType);
        }

        decals.Clear();
        craters.Clear();
        CurrentTouchedIndecesPoints = new List<int>();

        currentTerrain = Instantiate(prefab);
        currentTerrain.LandscapeCurveID = landscapeCurveID;
        currentBackgroundType = currentTerrain.Type;

        return currentTerrain.gameObject;
    }

    public TerrainCurve GetCurveByLevelNumber()
    {
        if (terrainCurves.Count == 0)
        {
            return new TerrainCurve();
        }

        int battleCount = SingletonMonoBehaviour<ProgressManager>.Instance.BattleCount;
        TerrainCurve result = null;
        foreach (TerrainCurve curve in terrainCurves)
        {
            if (curve.LevelNumber <= battleCount && (result == null || curve.LevelNumber > result.LevelNumber))
            {
                result = curve;
            }
        }

        return result ?? terrainCurves[UnityEngine.Random.Range(0, terrainCurves.Count)];
    }

    public void UpdateTerrain(Vector2[] terrainPoints)
    {
        if (currentTerrain == null || terrainPoints == null || terrainPoints.Length != currentTerrain.StartTerrainPoints.Length)
        {
            return;
        }

        Array.Copy(terrainPoints, currentTerrain.StartTerrainPoints, terrainPoints.Length);
        Array.Copy(terrainPoints, currentTerrain.OldTerrainPoints, terrainPoints.Length);
        currentTerrain.TerrainCollider.SetPath(0, currentTerrain.StartTerrainPoints);
        currentTerrain.RecalculateMesh();
        RedrawOutline();

        RaiseTerrainChanged(currentTerrain.TerrainTransform.position, float.MaxValue);
    }

    public void DecreaseTerrain(Vector3 position, float radius, DecalType decalType, float decalScale, BezierPlatformType craterType)
    {
        IncreaseDecreaseTerrain(position, radius, false, decalType, decalScale, craterType);
    }

    public void IncreaseDecreaseTerrain(Vector3 position, float radius, bool isIncrease, DecalType decalType, float decalScale, BezierPlatformType craterType)
    {
        if (currentTerrain == null || radius <= 0f)
        {
            return;
        }

        currentTerrain.RecalculateCollider(position, radius, isIncrease);

        int index = currentTerrain.GetRoutIndex(position) + 1;
        currentTerrain.RecalculateMesh();
        currentTerrain.SmoothTerrainPoints(index);
        currentTerrain.SmoothTerrainMesh();
        RedrawOutline();

        if (!isIncrease)
        {
            CreateCrater(craterType);

            if (IsMustCreateDecal(decalType, position))
            {
                AddDecalWithType(position, decalType, decalScale);
            }

            currentTerrain.SpawnStones(position, decalType);
        }

        RaiseTerrainChanged(position, radius * currentTerrain.TerrainScale);
    }

    public bool IsMustCreateDecal(DecalType decalType, Vector3 position)
    {
        if (decalType == DecalType.None || currentTerrain == null || !decalPrefabs.Exists(item => item.DecalType == decalType && item.Prefab != null))
        {
            return false;
        }

        float minDistance = 0f;
        foreach (DecalDistanceInfo info in decalDistances)
        {
            if (info.DecalType == decalType)
            {
                minDistance = info.DecalDistance;
                break;
            }
        }

        decals.RemoveAll(item => item.decal == null);
        foreach (DecalOnTerrain item in decals)
        {
            if (item.type == decalType && Vector2.Distance(item.decal.transform.position, position) < minDistance)
            {
                return false;
            }
        }

        return true;
    }

    public GameObject AddDecalWithType(Vector3 position, DecalType decalType, float decalScale)
    {
        DecalPrefabInfo info = decalPrefabs.Find(item => item.DecalType == decalType);
        if (info.Prefab == null || currentTerrain == null)
        {
            return null;
        }

        GameObject decal = Instantiate(info.Prefab, currentTerrain.DecalsRoot);
        Vector3 localPosition = currentTerrain.DecalsRoot.InverseTransformPoint(position);
        localPosition.z = DECAL_LOCAL_Z;
        decal.transform.localPosition = localPosition;
        decal.transform.localScale = Vector3.one * (decalScale > 0f ? decalScale : 1f);
        decal.transform.localEulerAngles = Vector3.forward * UnityEngine.Random.Range(0f, 360f);

        currentTerrain.DecalsOnTerrain.Add(decal);
        decals.Add(new DecalOnTerrain { type = decalType, decal = decal });

        return decal;
    }

    private void CreateCrater(BezierPlatformType craterType)
    {
        List<int> touched = CurrentTouchedIndecesPoints;
        if (craterPrefab == null || touched == null || touched.Count == 0)
        {
            return;
        }

        int minIndex = int.MaxValue;
        int maxIndex = int.MinValue;
        for (int i = craters.Count - 1; i >= 0; i--)
        {
            BezierPlatform crater = craters[i];
            if (crater == null)
            {
                craters.RemoveAt(i);
            }
            else if (crater.TerrainIndeces != null && crater.ContainIndeses(touched))
            {
                foreach (int index in crater.TerrainIndeces)
                {
                    minIndex = Mathf.Min(minIndex, index);
                    maxIndex = Mathf.Max(maxIndex, index);
                }
                Destroy(crater.gameObject);
                craters.RemoveAt(i);
            }
        }

        foreach (int index in touched)
        {
            minIndex = Mathf.Min(minIndex, index);
            maxIndex = Mathf.Max(maxIndex, index);
        }

        int topCount = currentTerrain.StartTerrainPoints.Length / 2;
        minIndex = Mathf.Clamp(minIndex - 1, 1, topCount);
        maxIndex = Mathf.Clamp(maxIndex + 1, 1, topCount);

        List<int> indeces = new List<int>();
        for (int i = minIndex; i <= maxIndex; i++)
        {
            indeces.Add(i);
        }

        BezierPlatform newCrater = Instantiate(craterPrefab, currentTerrain.CraterBezierRoot);
        newCrater.transform.localPosition = new Vector3(0f, OUTLINE_LOCAL_Y, CRATER_LOCAL_Z);
        newCrater.CurBezierPlatformType = craterType;
        newCrater.TerrainIndeces = indeces;
        newCrater.BezierSpline.SetPointsInRange(currentTerrain.StartTerrainPoints, minIndex, maxIndex + 1);
        float length = (maxIndex - minIndex + 1) * currentTerrain.DistanceBetweenPoints * currentTerrain.TerrainScale;
        newCrater.SetCraterGradientItems(Mathf.Max(length, 1f));
        newCrater.ConstructPlatform();
        craters.Add(newCrater);
    }

    private void RedrawOutline()
    {
        foreach (Transform child in currentTerrain.TerrainTransform)
        {
            BezierPlatform outline = child.GetComponent<BezierPlatform>();
            if (outline != null && !craters.Contains(outline))
            {
                Destroy(outline.gameObject);
            }
        }

        currentTerrain.DrawOutline();
    }

    private void RaiseTerrainChanged(Vector3 position, float radius)
    {
        if (OnTerrainChanged != null)
        {
            OnTerrainChanged(position, radius);
        }
    }

    private void OnEnable()
    {
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
    }

    private void OnDisable()
    {
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
    }

    private void GameManager_OnGameStateChanged(GameState previousState, GameState currentState)
    {
        if (currentState == GameState.Menu)
        {
            decals.Clear();
            craters.Clear();
            currentTerrain = null;
        }
    }
}
