/*
 * A physics stone that shatters into a pooled effect when it hits terrain, or, when flagged as a
 * start stone, is knocked away by a moving tank.
 */
using UnityEngine;

public class Stone : MonoBehaviour {
	[SerializeField]
	private float tankPushStone = 1100;
	[SerializeField]
	private GameObject decomposeEffectPrefab;

	private Rigidbody2D cachedRigidbody;
	private int roundLiveCount;
	private int currentRoundLive;

	public Rigidbody2D CachedRigidbody {
		get {
			if (cachedRigidbody == null) {
				cachedRigidbody = GetComponent<Rigidbody2D>();
			}

			return cachedRigidbody;
		}
	}

	public bool WasForced {
		get;
		set;
	}

	public bool IsStartStone {
		get;
		set;
	}

	void PlayDecomposeEffect() {
		if (gameObject != null) {
			ObjectPool objectPool = PoolManager.Instance.PoolForObject(decomposeEffectPrefab);
			objectPool.autoExtend = true;

			GameObject decomposeEffect = objectPool.Pop(null);
			decomposeEffect.transform.position = transform.position;
			decomposeEffect.transform.parent = transform.parent;

			Destroy(gameObject);

			// The effect is returned to the pool after 1.5 seconds, with a null check in case it
			// was destroyed in the meantime.
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
				if (decomposeEffect != null) {
					ObjectPoolHelper.ReturnToPool(decomposeEffect);
				}
			}, 1.5f);
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		LevelObject levelObject = collision.gameObject.GetComponent<LevelObject>();

		if (levelObject != null) {
			if (!IsStartStone) {
				if (levelObject.CollideObjectType == CollideObjectType.Terrain) {
					PlayDecomposeEffect();
				}
			} else {
				if (levelObject.CollideObjectType == CollideObjectType.Tank) {
					Tank tank = levelObject.GetComponent<Tank>();

					if (tank.MovingState != MovingState.None) {
						// The impulse points up plus the normalized collision velocity, scaled by
						// tankPushStone: a relative velocity of (3, 0) gives (1, 1) × 1100 =
						// (1100, 1100).
						CachedRigidbody.AddForce((Vector2.up + collision.relativeVelocity.normalized) * this.tankPushStone, ForceMode2D.Impulse);
					}
				}
			}
		}
	}
}
