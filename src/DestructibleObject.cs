/*
 * A terrain prop that reacts to tanks entering its trigger: depending on the tank's engine speed
 * it plays a decompose effect, is destroyed (sound, pooled effect, terrain decal, removal through
 * ObjectsOnTerrainManager), or is pushed away along the tank's reversed heading. Pushes set
 * IsJump. The next terrain contact in OnCollisionStay2D then plays a squash tween, and
 * FinishedJump clears IsJump, which lets Jump act again. Objects flagged
 * IsNeedDestroyWithCollidTerrain are destroyed on terrain contact, and objects below y = -5000 are
 * removed.
 */
using UnityEngine;


public class DestructibleObject : ObjectOnTerrain
{
	[Header ("Destructible Object Setting:")]
	[SerializeField]
	private bool isNeedDestroyAtOnce;
	[SerializeField]
	private string destroySoundKey;
	[SerializeField]
	private Transform destructibleEffectPosition;
	[SerializeField]
	private GameObject destructibleEffectPrefab;
	[SerializeField]
	private float destroyProbability = 20f;
	[SerializeField]
	private float destroySpeed = 1500f;
	[SerializeField]
	private float playEffectSpeed = 200f;
	[SerializeField]
	private float ObjectPushingCoefficient = 14f;
	[SerializeField]
	private GameObject decalOnTerrain;

	[Header ("Object Radius")]
	[SerializeField]
	private float explosionRadius = 500f;
	[SerializeField]
	private float discardRadius = 1500f;
	[SerializeField]
	private float jumpRadius = 5000f;

	[Header ("Jump")]
	[SerializeField]
	private bool isNeedJumping;
	[SerializeField]
	private float jumpDuration = 0.3f;
	[SerializeField]
	private float jumpForce = 15000f;

	[SerializeField]
	private float jumpScaleOffsetX = 0.2f;
	[SerializeField]
	private float jumpScaleOffsetY = -0.2f;


	/// <summary>
	/// This starts true, so Jump does nothing until a first terrain contact has run FinishedJump.
	/// </summary>
	private bool isJump = true;
	private Transform cachedTransform;
	private Rigidbody2D cachedRigidbody;
	private TweenScale jumpTweenScale;
	private bool isNeedDestroy;
	private bool isNeedDestroyWithCollidTerrain;
		
	private TweenScale JumpTweenScale {
		get {
			if (jumpTweenScale == null) {
				jumpTweenScale = GetComponent<TweenScale>();
			}
			return jumpTweenScale;
		}
	}

	private bool IsJump {
		get {
			return isJump;
		}
		set {
			if (isJump != value) {
				isJump = value;
			}
		}
	}

	public float ExplosionRadius {
		get {
			return explosionRadius;
		}
	}

	public float DiscardRadius {
		get {
			return discardRadius;
		}
	}

	public float JumpRadius {
		get {
			return jumpRadius;
		}
	}

	public Transform CachedTransform {
		get {
			if (cachedTransform == null) {
				cachedTransform = transform;
			}
			return cachedTransform;
		}
		set {
			cachedTransform = value;
		}
	}

	public bool IsNeedDestroy {
		get {
			return isNeedDestroy;
		}
		set {
			isNeedDestroy = value;
		}
	}

	public bool IsNeedDestroyWithCollidTerrain {
		get {
			return isNeedDestroyWithCollidTerrain;
		}
		set {
			isNeedDestroyWithCollidTerrain = value;
		}
	}

	public Rigidbody2D CachedRigidbody {
		get {
			if (cachedRigidbody == null) {
				cachedRigidbody = this.gameObject.GetComponent<Rigidbody2D>();
			}
			return cachedRigidbody;
		}
	}

	public float PlayEffectSpeed {
		get {
			return playEffectSpeed;
		}
	}

	public TerrainBase CurrentTerrain {
		get {
			return SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain;
		}
	}

	void Update()
	{
		if (CachedTransform.position.y < -5000f) {
			SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.RemoveObject (this);
		}
	}

	public void Jump (float distanceRatio)
	{
		// The ratio is inverted so smaller ratios jump higher. A ratio of 0.25 gives 0.75 and a
		// force of 11250 with the default jumpForce; ratios above 1 give no force and ratios below
		// 0 give full force.
		distanceRatio = Mathf.Clamp01 (1f - distanceRatio);
		if (!IsJump && isNeedJumping) {
			// Animals stop walking for the jump, and FinishedJump starts them again.
			var animalObj = this as AnimalObject;
			if (animalObj != null)
				animalObj.StopMoving ();
			if (CachedRigidbody != null) {
				var force = Vector2.up * jumpForce * distanceRatio;
				CachedRigidbody.AddForce (force);
			}
			IsJump = true;
		}
	}

	/// <summary>
	/// This runs the sound, the pooled effect and the decal, then hands the object to
	/// ObjectsOnTerrainManager.RemoveObject. BreakableObject calls it after spawning its segments.
	/// </summary>
	public virtual void DestroyObject ()
	{
		PlayDecomposeSound ();
		PlayDecomposeEffect ();
		AddDecalOnTerrain (); 
		SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.RemoveObject (this);
	}

	public virtual void PlayDecomposeEffect ()
	{
		if (destructibleEffectPrefab != null) {
			// The effect comes from the prefab's pool and is placed under this object's parent at
			// destructibleEffectPosition. It goes back to the pool 1.5 s later unless it has been
			// destroyed meanwhile.
			ObjectPool pool = PoolManager.Instance.PoolForObject(destructibleEffectPrefab);
			GameObject decomposeEffect = pool.Pop();
			decomposeEffect.transform.parent = CachedTransform.parent;
			decomposeEffect.transform.position = destructibleEffectPosition.position;
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay (PoolManager.Instance,()=>
				{
					if(decomposeEffect!=null)
						ObjectPoolHelper.ReturnToPool(decomposeEffect);
				}, 1.5f);
		}
	}

	public virtual void StartCollision (Collider2D other)
	{
		Tank tank = other.attachedRigidbody.gameObject.GetComponent<Tank>();

		if (tank != null) {
			float speed = tank.Engine.Speed;
			float absSpeed = Mathf.Abs (tank.Engine.Speed);
			bool isNeedPlayDecompose = absSpeed > PlayEffectSpeed;
			// Random.Range(0, 100) returns 0–99, so a destroyProbability of 20 destroys about 20%
			// of hits faster than destroySpeed. isNeedDestroyAtOnce skips both checks.
			IsNeedDestroy = isNeedDestroyAtOnce ||(absSpeed > destroySpeed && Random.Range (0, 100) < destroyProbability);
			// The effect is skipped when destroying, because DestroyObject plays it itself.
			if (isNeedPlayDecompose && !IsNeedDestroy) {
				PlayDecomposeEffect ();
			}
			if (IsNeedDestroy) {
				DestroyObject ();
			} else if (CachedRigidbody != null) {
				// The push follows the tank's reversed heading. At a tank rotation of 180 the
				// angle is 0, so a speed of 100 with the default coefficient 14 gives a force of
				// (1400, 0); a negative engine speed reverses the push.
				var angle = tank.CachedTransform.eulerAngles.z - 180f;
				var vectorX = Mathf.Cos (angle * Mathf.PI / 180f) * speed* ObjectPushingCoefficient;
				var vectorY = Mathf.Sin (angle * Mathf.PI / 180f) * speed* ObjectPushingCoefficient;
				CachedRigidbody.AddForce (new Vector2(vectorX,vectorY));
				// This marks the object airborne, so the next terrain contact plays the landing
				// squash and calls FinishedJump.
				IsJump = true;
			}
		}

	}

	public void PlayDecomposeSound ()
	{
		if (!string.IsNullOrEmpty (destroySoundKey)) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey (destroySoundKey);
		}
	}

	private void AddDecalOnTerrain ()
	{
		if (decalOnTerrain != null) {
			// The decal keeps this object's local x and y and forces z to -140 under the terrain's
			// DecalsRoot.
			Vector3 objectPosition = new Vector3 (CachedTransform.localPosition.x, CachedTransform.localPosition.y, -140f);
			GameObject decal = Instantiate (decalOnTerrain, CurrentTerrain.DecalsRoot);
			decal.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			decal.transform.localPosition = objectPosition;
			var tweenScale = decal.GetComponentInChildren<TweenTk2dSpriteScale>();
			if (tweenScale != null)
				tweenScale.enabled = true;
		}
	}

	private void FinishedJump()
	{
		var animalObj = this as AnimalObject;
		if (animalObj != null)
			animalObj.StartMoving ();
		IsJump = false;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		var otherLayer = other.gameObject.layer;
		// Only colliders on these three tank layers start a collision response.
		if (otherLayer == LayerMask.NameToLayer ("TankForWeaponCollisionChecking") ||
			otherLayer == LayerMask.NameToLayer ("CurrentTank") || otherLayer == LayerMask.NameToLayer ("Tank")) {
			StartCollision (other);
		}

	}

	void OnCollisionStay2D (Collision2D collision)
	{
		bool onTerrain = collision.gameObject.layer == LayerMask.NameToLayer ("Terrain");
		// This is checked on every frame of terrain contact, and the jump handling below still
		// runs afterwards.
		if (IsNeedDestroyWithCollidTerrain && onTerrain) {
			DestroyObject ();
		}
		if (IsJump && onTerrain) {
			if (JumpTweenScale != null && !JumpTweenScale.enabled) {
				Vector3 beginScale = CachedTransform.localScale;
				// This is the landing squash. A scale of (1, 1, 1) with the default offsets 0.2
				// and -0.2 tweens to (1.2, 0.8, 1) over jumpDuration, and FinishedJump is
				// scheduled for when it ends.
				Vector3 endScale = new Vector3(beginScale.x * (1f + jumpScaleOffsetX), beginScale.y * (1f + jumpScaleOffsetY), beginScale.z);
				JumpTweenScale.BeginScale = beginScale;
				JumpTweenScale.EndScale = endScale;
				JumpTweenScale.duration = jumpDuration;
				JumpTweenScale.ResetTween ();
				JumpTweenScale.enabled = true;
				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay (this, () => FinishedJump(), jumpDuration);
			}
			else if(JumpTweenScale == null || !JumpTweenScale.enabled){
				FinishedJump();
			}
		}
	}
}
