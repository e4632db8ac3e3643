/*
 * Places prefab objects and animals on the current terrain under its ObjectsRoot and keeps a list
 * of the spawned instances plus a running animal count. CreateObjects walks forward along the
 * terrain's x axis and drops randomly chosen types at random gaps. CreateAnimals places animals at
 * random route points between the two terrain borders, each moved 100 units inward. RemoveObject
 * undoes the bookkeeping and destroys the instance, and entering the Menu state empties the list
 * without destroying anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsOnTerrainManager : SingletonMonoBehaviour<ObjectsOnTerrainManager>
{
	[SerializeField]
	private List<ObjectOnTerrain> objectOnTerrainPrefabs;

	private TerrainBase currentTerrain;

	private List<ObjectOnTerrain> objectsOnTerrainList = new List<ObjectOnTerrain>();

	private float objectSpawnPositionY = 6000f;

	private float objectSpawnPositionZ = 200f;

	[SerializeField]
	private int maxAnimalsCountOnTerrain = 10;

	private int currentAnimalsCountOnTerrain;

	[SerializeField]
	private float offsetPositionY = 15f;

	public List<ObjectOnTerrain> ObjectsOnTerrainList
	{
		get
		{
			return objectsOnTerrainList;
		}
	}

	public float ObjectSpawnPositionY
	{
		get
		{
			return objectSpawnPositionY;
		}
		set
		{
			objectSpawnPositionY = value;
		}
	}

	public float ObjectSpawnPositionZ
	{
		get
		{
			return objectSpawnPositionZ;
		}
		set
		{
			objectSpawnPositionZ = value;
		}
	}

	private TerrainBase CurrentTerrain
	{
		// The terrain is looked up once and then cached. It is fetched again only when Unity's
		// null check reports the cached object as destroyed.
		get
		{
			if (currentTerrain == null)
			{
				currentTerrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
			}
			return currentTerrain;
		}
	}

	/// <summary>
	/// Moving 100 units in from each border keeps random animal spawns away from the terrain edges.
	/// </summary>
	private int StartIndexBorder
	{
		get
		{
			return CurrentTerrain.GetRoutIndex(CurrentTerrain.LeftBorder + 100f);
		}
	}

	private int EndIndexBorder
	{
		get
		{
			return CurrentTerrain.GetRoutIndex(CurrentTerrain.RightBorder - 100f);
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

	public ObjectOnTerrain GetObjectOnTerrainByType(ObjectOnTerrainType type)
	{
		if (objectOnTerrainPrefabs != null)
		{
			// The first prefab with a matching type wins, so later duplicates of the same type are
			// never spawned.
			foreach (ObjectOnTerrain objectOnTerrainPrefab in objectOnTerrainPrefabs)
			{
				if (objectOnTerrainPrefab.Type == type)
				{
					return objectOnTerrainPrefab;
				}
			}
		}
		return null;
	}

	public void CreateObjects(ObjectOnTerrainType[] types, float minOffset, float maxOffset)
	{
		// The walk starts at terrain point 1 and stops maxOffset short of the point at index
		// Length/2 - 1 (index 9 for 20 points). It ends only once x reaches that limit, so the
		// offsets must move x forward.
		Vector3 vector = CurrentTerrain.StartTerrainPoints[1];
		int num = -1;
		int index = CurrentTerrain.StartTerrainPoints.Length / 2 - 1;
		float num2 = CurrentTerrain.StartTerrainPoints[index].x - maxOffset;
		while (vector.x < num2)
		{
			num = GetRandomObjectTypeIndex(types.Length, num);
			ObjectOnTerrainType type = types[num];
			ObjectOnTerrain objectOnTerrainByType = GetObjectOnTerrainByType(type);
			if (objectOnTerrainByType != null)
			{
				float num3 = UnityEngine.Random.Range(minOffset, maxOffset);
				float x = vector.x + num3;
				// Each spawn snaps to the terrain point just after the random x. The next gap is
				// then measured from that snapped point.
				vector = CalculateSpawnPositionOnTerrain(Vector3.right * x);
				CreateObject(objectOnTerrainByType, vector);
			}
			else
			{
				// A type with no prefab still moves the walk forward, so the loop can still reach
				// its end.
				vector.x += UnityEngine.Random.Range(minOffset, maxOffset);
			}
		}
	}

	public void CreateAnimals(ObjectOnTerrainType type, int spawnCount)
	{
		ObjectOnTerrain objectOnTerrainByType = GetObjectOnTerrainByType(type);
		if (objectOnTerrainByType != null)
		{
			for (int i = 0; i < spawnCount; i++)
			{
				CreateObject(objectOnTerrainByType, CalculateSpawnPosition(StartIndexBorder, EndIndexBorder));
				// The count grows even when an instance is not added to the list because its
				// component is disabled.
				currentAnimalsCountOnTerrain++;
			}
		}
	}

	public void RemoveObject(ObjectOnTerrain gameObject)
	{
		AnimalObject animalObject = gameObject as AnimalObject;
		if (animalObject != null)
		{
			currentAnimalsCountOnTerrain--;
		}
		ObjectsOnTerrainList.Remove(gameObject);
		UnityEngine.Object.Destroy(gameObject.gameObject);
	}

	private void CreateObject(ObjectOnTerrain prefab, Vector3 position)
	{
		ObjectOnTerrain objectOnTerrain = UnityEngine.Object.Instantiate(prefab, CurrentTerrain.ObjectsRoot);
		objectOnTerrain.transform.localPosition = position;
		// A disabled component leaves the instance in the scene but outside the tracked list.
		if (objectOnTerrain.enabled)
		{
			ObjectsOnTerrainList.Add(objectOnTerrain);
		}
	}

	private Vector3 CalculateSpawnPositionOnTerrain(Vector3 localPoint)
	{
		Vector3 position = CurrentTerrain.ObjectsRoot.transform.TransformPoint(localPoint);
		int num = CurrentTerrain.GetRoutIndex(position) + 1;
		Vector3 vector = CurrentTerrain.StartTerrainPoints[num];
		return new Vector3(vector.x, vector.y + offsetPositionY * GameManager.RetinaMultiplier, ObjectSpawnPositionZ);
	}

	private Vector3 CalculateSpawnPosition(int startIndex, int endIndex)
	{
		// Random.Range with integers excludes endIndex, so the last route index inside the border
		// is never chosen.
		int num = UnityEngine.Random.Range(startIndex, endIndex);
		Vector2 vector = CurrentTerrain.StartTerrainPoints[num];
		// The height offset is scaled by RetinaMultiplier, and z is taken from the shared spawn
		// depth.
		return new Vector3(vector.x, vector.y + offsetPositionY * GameManager.RetinaMultiplier, ObjectSpawnPositionZ);
	}

	private int GetRandomObjectTypeIndex(int maxIndex, int lastIndex)
	{
		// Draws again until the result differs from the previous index, so the same type never
		// appears twice in a row. With a single type it returns 0 at once.
		int num = UnityEngine.Random.Range(0, maxIndex);
		if (maxIndex > 1 && lastIndex == num)
		{
			num = GetRandomObjectTypeIndex(maxIndex, lastIndex);
		}
		return num;
	}

	private void GameManager_OnGameStateChanged(GameState prevGameState, GameState currentGameState)
	{
		if (currentGameState == GameState.Menu)
		{
			ObjectsOnTerrainList.Clear();
		}
	}
}
