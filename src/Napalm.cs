public class Napalm : WeaponGeneral
{
    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (collisionInfo.Type == CollideObjectType.Tank && WeaponDamage != null)
        {
            WeaponDamage.Hit(Level, collisionInfo.Tank);
        }

        if (WeaponEffect != null)
        {
            WeaponEffect.ClearEffects();
            WeaponEffect.CreateWeaponOnTerrain(SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.transform, CollidePosition, this);
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnHit, EffectsRoot, CollidePosition);
        }

        ExplosionActions();
        IsNeedDestroy = true;
    }
}
