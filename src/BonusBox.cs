/*
 * Runs a falling pickup box in a level. On Start it tweens down to a terrain point below its
 * position, and it falls again whenever the terrain changes. A collision hands the box's weapons
 * to a driver by raising the static OnBonusReceived event, then plays a pooled pickup effect and
 * destroys the box. In multiplayer only the master instance decides pickups from tank collisions
 * and sends a message with key 18 carrying the box ID and the driver. Other clients receive that
 * message in WebsocketsManager_OnEventCall, match the ID and call GiveBonus locally.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using Newtonsoft.Json;

public class BonusBox : MonoBehaviour
{
	/// <summary>
	/// GiveBonus raises this only while IsUsed is false and then sets IsUsed, so a box raises it at
	/// most once per enable.
	/// </summary>
	public static event Action<string, List<WeaponBarInfo>, BonusType> OnBonusReceived;

	[SerializeField]
	private BonusType bonusType;

	[SerializeField]
	private List<WeaponType> rewardWeaponTypes;

	[SerializeField]
	private float fallingSpeed;

	[SerializeField]
	private tk2dSprite spriteBox;

	[SerializeField]
	private tk2dSprite spriteParachute;

	[SerializeField]
	private GameObject getUpEffectPrefab;

	[SerializeField]
	private GameObject destructibleEffectPrefab;

	[SerializeField]
	private float explosionRadius;

	private Transform cachedTransform;

	private Level level;

	private TweenPosition tweenPosition;

	public float ExplosionRadius
	{
		get
		{
			return this.explosionRadius;
		}
	}

	/// <summary>
	/// Lazily fetched from this GameObject, so a TweenPosition must be attached before FallDown
	/// first runs.
	/// </summary>
	private TweenPosition TweenPosition
	{
		get
		{
			if (this.tweenPosition == null)
			{
				this.tweenPosition = GetComponent<TweenPosition>();
			}

			return this.tweenPosition;
		}
	}

	/// <summary>
	/// Sent in the key-18 message and compared by receivers. On non-master multiplayer clients
	/// Awake does not assign it, so it stays 0 unless it is set from outside.
	/// </summary>
	public int ID { get; set; }

	public BonusType BonusType
	{
		get
		{
			return bonusType;
		}

		set
		{
			bonusType = value;
		}
	}

	/// <summary>
	/// Guards against granting twice, since both a collision and the network message can reach
	/// GiveBonus. OnEnable resets it.
	/// </summary>
	private bool IsUsed { get; set; }

	private Level Level
	{
		get
		{
			if (level == null)
			{
				level = SingletonMonoBehaviour<LevelManager>.Instance.Level;
			}

			return level;
		}
	}

	public Transform CachedTransform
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

	/// <summary>
	/// True only until the first fall finishes, so the idle effect starts once even when terrain
	/// changes cause more falls.
	/// </summary>
	private bool IsFirstFall { get; set; }

	/// <summary>
	/// The driver credited when a WeaponRegular box collides, used instead of whatever it hit.
	/// </summary>
	public string OwnerID { get; set; }

	private void Awake()
	{
		// Reduces to "not multiplayer, or master". The post-increment means a counter at 5 gives
		// this box ID 5 and leaves the counter at 6.
		if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType != LevelType.Multiplayer || SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer && SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer)
		{
			ID = SingletonMonoBehaviour<BonusManager>.Instance.CounterID++;
		}

		// Halves both sprites' scale on retina displays.
		spriteBox.scale *= tk2dSystem.IsRetina ? 0.5f : 1f;
		spriteParachute.scale *= tk2dSystem.IsRetina ? 0.5f : 1f;
	}

	private void OnEnable()
	{
		IsUsed = false;
		// Paired with the unsubscriptions in OnDisable, so a disabled or destroyed box stops
		// reacting. Disabling also drops the box from BonusManager's list.
		TerrainManager.OnTerrainChanged += TerrainManager_OnTerrainChanged;
		WebsocketsManager.OnEventCall += WebsocketsManager_OnEventCall;
	}

	private void OnDisable()
	{
		TerrainManager.OnTerrainChanged -= TerrainManager_OnTerrainChanged;
		WebsocketsManager.OnEventCall -= WebsocketsManager_OnEventCall;
		SingletonMonoBehaviour<BonusManager>.Instance.BonusBoxes.Remove(this);
	}

	private void Start()
	{
		IsFirstFall = true;
		FallDown();
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("WeaponAdditionalSound_BOX_DROP", transform.position);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		int layer = collision.gameObject.layer;

		// A WeaponRegular box pays out to OwnerID on any collision, whatever the layer. Only the
		// master broadcasts it.
		if (this.BonusType == BonusType.WeaponRegular)
		{
			this.GiveBonus(this.OwnerID);

			if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer && SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer)
			{
				GetBoxInfoMessage respond = new GetBoxInfoMessage();
				respond.key = 18;
				respond.driverID = this.OwnerID;
				respond.ID = this.ID;
				SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(respond);
			}
		}
		else if (layer == LayerMask.NameToLayer("CurrentTank") || layer == LayerMask.NameToLayer("Tank"))
		{
			Tank tank = collision.gameObject.GetComponent<Tank>();

			// Tank pickups are decided only by the master or outside multiplayer. Non-master
			// clients wait for the key-18 message instead.
			if (tank != null && ((SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer && SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer) || (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType != LevelType.Multiplayer)))
			{
				string currentDriverID = tank.DriverID;
				this.GiveBonus(currentDriverID);

				if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType == LevelType.Multiplayer)
				{
					GetBoxInfoMessage respond = new GetBoxInfoMessage();
					respond.key = 18;
					respond.driverID = currentDriverID;
					respond.ID = this.ID;
					SingletonMonoBehaviour<WebsocketsManager>.Instance.SendAct(respond);
				}
			}
		}
	}

	private void TerrainManager_OnTerrainChanged(Vector3 position, float radius)
	{
		// Position and radius are ignored, so every box recomputes its target and falls again on
		// any terrain change.
		FallDown();
	}

	public void ExplodeBonusBox()
	{
		if (this.destructibleEffectPrefab != null)
		{
			var pool = PoolManager.Instance.PoolForObject(this.destructibleEffectPrefab);
			var decomposeEffect = pool.Pop();
			decomposeEffect.transform.position = this.CachedTransform.position;
			decomposeEffect.transform.parent = this.CachedTransform.parent;
			// Scales the effect by 2 × RetinaMultiplier and returns it to its pool after 1.5 s.
			// The null check covers the effect being destroyed before then.
			decomposeEffect.transform.localScale *= 2f * GameManager.RetinaMultiplier;

			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(PoolManager.Instance, () =>
			{
				if (decomposeEffect != null)
				{
					ObjectPoolHelper.ReturnToPool(decomposeEffect);
				}
			}, 1.5f);
		}

		Destroy(gameObject);
	}

	private void GiveBonus(string driverID)
	{
		// Used only to compare against the local player's tank for the pickup sound.
		Tank tank = this.Level.GetTankByID(driverID);

		switch (this.bonusType)
		{
			case BonusType.Weapon:

				if (OnBonusReceived != null && !this.IsUsed)
				{
					List<WeaponBarInfo> weapons = SingletonMonoBehaviour<ContentManager>.Instance.GetNonRegularWeaponForTank(driverID);
					OnBonusReceived(driverID, weapons, this.BonusType);
					this.IsUsed = true;
				}

				break;
			case BonusType.WeaponRegular:

				if (OnBonusReceived != null && !this.IsUsed)
				{
					// Tutorial levels mark the box used without granting any weapons.
					if (Level.LevelType != LevelType.LevelTutorial)
					{
						List<WeaponBarInfo> regularWeapons = SingletonMonoBehaviour<ContentManager>.Instance.GetRegularWeaponForTank(driverID, SingletonMonoBehaviour<ContentManager>.Instance.WeaponCountAddWhenBoxFall);
						OnBonusReceived(driverID, regularWeapons, this.BonusType);
					}
					this.IsUsed = true;
				}

				break;
		}

		// The pickup sound plays only when the collecting tank is the local player's.
		if (SingletonMonoBehaviour<AudioManager>.Instance.IsSoundsEnabled && Level.PlayerTank == tank)
		{
			if (this.bonusType == BonusType.Weapon)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("picked_up_box");
			}
			else if (this.bonusType == BonusType.WeaponRegular)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("picked_up_regular_box");
			}
		}

		PlayGetUpEffect();
		// Runs even when nothing was granted because there were no subscribers.
		Destroy(gameObject);
	}

	private void PlayGetUpEffect()
	{
		if (getUpEffectPrefab != null)
		{
			var pool = PoolManager.Instance.PoolForObject(getUpEffectPrefab);
			var effect = pool.Pop();
			effect.transform.position = CachedTransform.position;
			effect.transform.parent = CachedTransform.parent;

			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(PoolManager.Instance, () =>
			{
				if (effect != null)
				{
					ObjectPoolHelper.ReturnToPool(effect);
				}
			}, 1.5f);
		}
	}

	private void FallDown()
	{
		var terrain = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
		// Takes the route index after the box, clamped to [1, Length/2 − 1]. For example, with 20
		// points a raw index of 12 gives 13, which is clamped to 9. Only the first half of
		// StartTerrainPoints is ever targeted.
		int firstPointIndex = Mathf.Clamp((terrain.GetRoutIndex(CachedTransform.position) + 1), 1, terrain.StartTerrainPoints.Length / 2 - 1);
		Vector3 firstPoint = (Vector3)SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.StartTerrainPoints[firstPointIndex];
		Vector3 endPosition = new Vector3(firstPoint.x, firstPoint.y, CachedTransform.localPosition.z);
		this.TweenPosition.beginPosition = CachedTransform.localPosition;
		this.TweenPosition.endPosition = endPosition;
		// Dividing by fallingSpeed keeps the speed constant: 6 units at 3 per second gives 2 s.
		this.TweenPosition.duration = Vector2.Distance(this.TweenPosition.beginPosition, this.TweenPosition.endPosition) / fallingSpeed;
		this.TweenPosition.enabled = true;

		// Snaps to the exact end point, stops the tween and hides the parachute, whether or not
		// this is the first fall.
		this.TweenPosition.SetOnFinishedDelegate((tw) =>
			{
				TweenPosition.ResetTween();
				CachedTransform.localPosition = endPosition;
				this.TweenPosition.enabled = false;
				this.spriteParachute.gameObject.SetActive(false);

				if (IsFirstFall)
				{
					IsFirstFall = false;
					SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.BonusBoxIdle, CachedTransform, false);
				}
			});
	}

	private void WebsocketsManager_OnEventCall(int eventcode, object content, object packet)
	{
		Packet res = (Packet)packet;
		// Extracts the "act" payload for every event code before the switch checks it.
		String jsonData = WebsocketsManager.PayloadToJson(res.Payload, "act");

		switch (eventcode)
		{
			case 18:

				GetBoxInfoMessage message = JsonConvert.DeserializeObject<GetBoxInfoMessage>(jsonData);

				// The master skips this because it already granted the bonus when the collision
				// happened.
				if (!SingletonMonoBehaviour<MultiplayerManager>.Instance.AmIMasterPlayer && this.ID == message.ID)
				{
					this.GiveBonus(message.driverID);
				}

				break;
		}
	}
}
