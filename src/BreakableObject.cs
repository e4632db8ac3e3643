/*
 * A breakable prop: when a tank hits it fast enough and a random roll passes, it hides its whole
 * sprite and releases its segment objects, each pushed along the tank's reversed heading and
 * scaled by the tank's speed. Slower hits above PlayEffectSpeed only play the decompose effect,
 * and non-tank colliders go to the base handler.
 */
using UnityEngine;

public class BreakableObject : DestructibleObject
{
	[SerializeField]
	private GameObject oneObjectSprite;
	[SerializeField]
	private GameObject[] segments;
	[Header ("Breakable Object Setting:")]
	[SerializeField]
	private float breakingSpeed = 1500f;
	[SerializeField]
	private float breakingProbability = 20f;
	[SerializeField]
	private float breakingCoefficient = 14f;

	/// <summary>
	/// These hold the segment launch speed and angle in degrees. If DestroyObject runs without a
	/// tank break they stay at 1 and 90, so each segment gets a force of about (0, 14) with the
	/// default coefficient.
	/// </summary>
	private float startSegmentsSpeed = 1f;
	private float startSegmentsAngle = 90f;

	public override void DestroyObject ()
	{
		oneObjectSprite.SetActive (false);
		SpawnSegments (startSegmentsSpeed, startSegmentsAngle);
		base.DestroyObject ();
	}

	public override void StartCollision (Collider2D other)
	{
		Tank tank = other.attachedRigidbody.gameObject.GetComponent<Tank>();

		if (tank != null) {
			float speed = tank.Engine.Speed;
			float absSpeed = Mathf.Abs (tank.Engine.Speed);
			// Both checks must pass. Random.Range(0, 100) returns 0–99, so the default 20 breaks
			// about one fast hit in five.
			bool isNeedBreak = absSpeed > breakingSpeed && Random.Range (0, 100) < breakingProbability;
				
			if (isNeedBreak) {
				startSegmentsSpeed = speed;
				startSegmentsAngle = tank.CachedTransform.localEulerAngles.z - 180f;
				DestroyObject ();
			} else if (absSpeed > PlayEffectSpeed) {
				PlayDecomposeEffect ();
			}
		}
		else {
			base.StartCollision (other);
		}

	}

	private void SpawnSegments (float speed, float angle)
	{
		foreach (var t in segments) {
			var destructibleObject = t.GetComponent<DestructibleObject> ();
			if (destructibleObject != null) {
				// Each segment independently gets a 40 in 100 chance to destroy itself on touching
				// terrain.
				destructibleObject.IsNeedDestroyWithCollidTerrain = Random.Range (0, 100) < 40 ? true : false;
				SingletonMonoBehaviour<ObjectsOnTerrainManager>.Instance.ObjectsOnTerrainList.Add (destructibleObject);
			}
			// Segments are reparented under the terrain's ObjectsRoot before activation, so they
			// stop following this object's transform.
			t.transform.parent = SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.ObjectsRoot;
			t.SetActive (true);
			var segmentRigidBody = t.GetComponent<Rigidbody2D>();
			if (segmentRigidBody != null) {
				var vectorX = Mathf.Cos (angle * Mathf.PI / 180f) *speed* breakingCoefficient;
				var vectorY = Mathf.Sin (angle * Mathf.PI / 180f) *speed* breakingCoefficient;
				segmentRigidBody.AddForce (new Vector2(vectorX,vectorY));
			}
		}
	}


}
