/*
 * Serializable record of one damage event: where it happened, which weapon and owner tank, then
 * explosion terrain radius, force and damage, tank fly force and radius, direct hit damage, and
 * GUI timing, count and feedback type. The Header attributes only group the fields in the Unity
 * inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct DamageInfo
{
	public Vector3 position;
	public WeaponType weaponType;
	public Tank ownerTank;

	[Header("Explosion")]
	public float terrainDestroyRadius;

	[Header("Explosion")]
	public float force;
	public float maxForce;
	public float radius;
	public float explosionDamage;
	public CameraShakeType cameraShakeType;
	
	[Header("Tank Fly")]
	public bool disableFlyingForTank;
	public float tankFlyForce;
	public float tankFlyRadius;
	
	[Header("Hit")]
	public float hitDamage;

	[Header("GUI settings")]
	public float generalDamageTime;
	public int damageInfoCount;
	public PositiveFeedbackType positiveFeedbackType;
}
