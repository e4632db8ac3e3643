/*
 * Plays a destroyed tank's tombstone sequence. StartGrave snaps the grave onto terrain and drops
 * the stone with position, rotation and scale tweens. When the drop finishes it cuts a crater,
 * replaces nearby graves registered in the level, moves and shakes the camera when required, and
 * plays impact sounds. Start must run first, because StartGrave looks up the tank's level in the
 * map Start builds to choose which stone sprite is shown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class Grave : MonoBehaviour {

	[SerializeField]
	private TweenPosition stoneTweenPosition;
	[SerializeField]
	private float stoneTweenEndY = 50f;
	[SerializeField]
	private TweenRotation stoneTweenRotation;
	[SerializeField]
	private TweenScale stoneTweenScale;

	[SerializeField]
	private TweenPosition grassTweenPosition;
	[SerializeField]
	private float grassTweenEndY = -31f;

	[SerializeField]
	private GameObject effectPrefab;


	/// <summary>
	/// Links one stone sprite to the tank levels that show it.
	/// </summary>
	[Serializable]
	public struct GraveInfo
	{
		public Transform spriteTranform;
		public List<int> levels;
	}
	[SerializeField]
	private List<GraveInfo> graveInfos;
	[SerializeField]
	private List<int> targetRotationAngles;
	[SerializeField]
	private Transform grassTransform;
	/// <summary>
	/// Maps tank level to sprite. When a level appears in several GraveInfo entries, the first
	/// entry wins.
	/// </summary>
	private Dictionary<int,Transform>allGraveInfos;
	/// <summary>
	/// Lists each distinct sprite once, so StartGrave can switch all of them.
	/// </summary>
	private List<Transform>allGravesTransforms;

	[SerializeField]
	private float slideYOnStart = -200f;

	void Start()
	{
		allGraveInfos = new Dictionary<int, Transform> ();
		allGravesTransforms = new List<Transform> ();
		for (int i = 0; i < graveInfos.Count; i++) {
			
			for (int j = 0; j < graveInfos[i].levels.Count; j++)
			{
				if (!allGraveInfos.ContainsKey (graveInfos [i].levels [j]))
				{
					allGraveInfos.Add (graveInfos [i].levels [j], graveInfos [i].spriteTranform);
				}
			}
			if(!allGravesTransforms.Contains(graveInfos [i].spriteTranform))
			{
				allGravesTransforms.Add (graveInfos [i].spriteTranform);
			}
		}
	}

	public void StartGrave(bool isPlayerTank,Tank tank)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("FLY_TOMBSTONE");
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("TANK_DEATH_SEQUENCE");

		// With the default -200 the grave starts 200 units lower. The terrain snap further down
		// replaces this position whenever a collide point is found.
		transform.position += Vector3.up * slideYOnStart;

		stoneTweenPosition.SetBeginStateImmediately();
		stoneTweenRotation.SetBeginStateImmediately();
		int randomAngleIndex = ArrayExtention.RandomObject (targetRotationAngles);
		// Vector3.back is multiplied by the chosen value, so 15 gives an end rotation of (0, 0,
		// -15). A negative value also mirrors the grass on x below.
		stoneTweenRotation.EndRotation = Vector3.back* randomAngleIndex;
		stoneTweenScale.SetBeginStateImmediately();
		grassTweenPosition.SetBeginStateImmediately();

		if (randomAngleIndex < 0) {
			grassTransform.localScale = new Vector3 (-grassTransform.localScale.x, grassTransform.localScale.y, grassTransform.localScale.z);	
		}



		stoneTweenPosition.endPosition = new Vector3 (0f, stoneTweenEndY, 10f);

		// This runs when the stone's drop tween finishes, so it reads the grave position already
		// set by the terrain snap further down.
		stoneTweenPosition.SetOnFinishedDelegate ((tw) => {


			GameObject temp = Instantiate(effectPrefab, stoneTweenPosition.CachedTransform.position, Quaternion.identity, transform);
			stoneTweenScale.enabled = true;
			stoneTweenRotation.enabled = true;


			SingletonMonoBehaviour<TerrainManager>.Instance.DecreaseTerrain(transform.position, 
				1.5f, 
				DecalType.Explosion_1, 
				1f,
				BezierPlatformType.MediumExplodeCrater);


			var graves = SingletonMonoBehaviour<LevelManager>.Instance.Level.Graves;

			// The loop walks backwards so RemoveAt skips no entries. Graves within 600 units on x
			// are destroyed, and then this grave is added in their place.
			for (int i = graves.Count - 1; i >= 0; i--) {
				if (this == null)
					break;
				
				if (graves [i] == null)
					continue;
				
				if (Mathf.Abs (graves [i].transform.position.x - transform.position.x) <= 600f) {
					Destroy (graves [i].gameObject);
					graves.RemoveAt (i);
				}
			}

			graves.Add (this);
			// Outside tournaments the camera always moves. In a tournament it moves only when this
			// tank is the last enemy or the last player tank.
			var needMoveCamera = SingletonMonoBehaviour<LevelManager>.Instance.Level.LevelType != LevelType.LevelTournament;
			var currentLevelType = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType;
			if (currentLevelType == LevelType.LevelTournament) {
				var currentLevel = (LevelTournamentWave) SingletonMonoBehaviour<LevelManager>.Instance.Level;
				needMoveCamera = needMoveCamera || currentLevel.IsLastEnemyTank (tank) || currentLevel.IsLastPlayerTank (tank);
			}

			if (needMoveCamera) {
				var cameraPosition = transform.position;
				SingletonMonoBehaviour<CameraController>.Instance.SetPosition(CameraInfo.SetCamera (0.5f, cameraPosition, float.MaxValue, 0, null, CameraTweenType.Default, CameraTweenType.Default, CameraState.ViewTankDeath), true);
				SingletonMonoBehaviour<CameraController>.Instance.ApplyShakeWithDuration (0.5f,5f,false,CameraShakeType.StoneFall,false);
			}

			SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("IMPACT_TOMBSTONE");
			// Applause plays only for a non-player tank whose death the camera shows.
			if (!isPlayerTank && needMoveCamera) {
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay (this, () => {
					SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("APPLAUSE");
				}, 0.2f);
			}
		});

		grassTweenPosition.endPosition = new Vector3 (0f, grassTweenEndY, 10f);

		stoneTweenPosition.enabled = true;
		grassTweenPosition.enabled = true;

		var newGravePosition = Vector3.back;

		// The ref position starts as Vector3.back and is used only if a terrain point within 20000
		// is found.
		if (GetCollidePosition (CollideObjectType.Terrain, ref newGravePosition, 20000f)) {
			transform.position = newGravePosition;
		} 

		Transform tr;
		// This shows only the sprite mapped to the tank's level and hides the rest. An unmapped
		// level leaves every sprite as it was.
		if (allGraveInfos.TryGetValue (tank.CurrentTankLevel, out tr)) {
			for (int i = 0; i < allGravesTransforms.Count; i++) {
				allGravesTransforms [i].gameObject.SetActive (tr==allGravesTransforms[i]?true:false);

			}

		}
			

	}


}
