using System.Collections.Generic;
using UnityEngine;

public class DestroyTerrainEffect : MonoBehaviour
{
    [SerializeField]
    private int maxStonesCount = 4;
    [SerializeField]
    private float minStoneScale = 2f;
    [SerializeField]
    private float maxStoneScale = 3f;
    [SerializeField]
    private float lifeTime = 3f;

    public List<Vector2> TouchedTerrainPoints { get; set; }
    public Stone[] Stones { get; set; }

    private void Start()
    {
        TerrainBase terrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;

        if (terrain != null && TouchedTerrainPoints != null && Stones != null && Stones.Length > 0)
        {
            int pairsCount = TouchedTerrainPoints.Count / 2;
            int step = Mathf.Max(1, pairsCount / Mathf.Max(1, maxStonesCount));

            for (int i = 0; i < pairsCount; i += step)
            {
                Vector2 oldPoint = TouchedTerrainPoints[i * 2];
                Vector2 newPoint = TouchedTerrainPoints[i * 2 + 1];
                if (oldPoint.y - newPoint.y <= 0f)
                {
                    continue;
                }

                Vector3 position = terrain.TerrainTransform.TransformPoint(oldPoint);
                Stone stone = Instantiate(Stones[Random.Range(0, Stones.Length)], position, Quaternion.identity, terrain.StonesRoot);
                stone.transform.localScale = Vector3.one * Random.Range(minStoneScale, maxStoneScale);
                terrain.TemporaryStones.Add(stone);
            }
        }

        Destroy(gameObject, lifeTime);
    }
}
