/*
 * A mine whose explosion, after the base Mine behaviour, also cuts the terrain at its position
 * using its inspector-set radius, decal, decal scale and platform type.
 */
using UnityEngine;

public class MineBuffer : Mine
{
	[Header ("MineBuffer")]
	[SerializeField]
	private float terrainDestroyRadius;
	[SerializeField]
	private DecalType decalType;
	[SerializeField]
	private float decalScale;
	[SerializeField]
	private BezierPlatformType bezierPlatformType;

	public override void ExplodeMine ()
	{
		base.ExplodeMine ();
		SingletonMonoBehaviour<TerrainManager>.Instance.DecreaseTerrain (CachedTransform.position, terrainDestroyRadius, decalType, decalScale, bezierPlatformType);
	}
}
