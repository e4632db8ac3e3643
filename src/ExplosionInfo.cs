/*
 * Explosion data with centre, radius, owner tank and weapon, plus a per-tank damage amount.
 */
using UnityEngine;

public class ExplosionInfo {

    public Vector3 explosionPosition;
	public float explosionRadius;
    public string tankOwnerId;
    public string weaponId;
}

public class DamageTankInfo {
    public string id;
    public float value;
}
