/// <summary>
/// A napalm fragment. After napalm's collision handling, it applies a CantMove freeze through the
/// level using this weapon's damage info.
/// </summary>
public class BlizzardEmpty : Napalm
{
	protected override void CollisionActivity(CollisionInfo collisionInfo)
	{
		base.CollisionActivity(collisionInfo);
		base.Level.Freeze(base.WeaponDamage.DamageInfo, FreezeType.CantMove);
	}
}
