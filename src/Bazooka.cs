/*
 * A launcher shell whose explosion effect is chosen by level at level setup. The explosion needs
 * WeaponDamage. The effect plays only when WeaponEffect is also present.
 */
using System;
using UnityEngine;

public class Bazooka : WeaponGeneralCollision
{
    [Serializable]
    public struct LevelSettings
    {
        public int level;

        public WeaponEffectType explosionEffect;
    }

    [Header("Bazooka")]
    [SerializeField]
    private LevelSettings[] levelSettings;

    private WeaponEffectType effectType;

    protected override void ExplosionActions()
    {
        if (WeaponDamage != null)
        {
            WeaponDamage.Explode(Level, decalType);
            if (WeaponEffect != null)
            {
                WeaponEffect.PlayWeaponEffect(effectType, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
            }
        }
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();
        // Entries are read by position, so levelSettings needs at least WeaponLevel entries in
        // level order. The level field in each entry is not read here.
        effectType = levelSettings[WeaponLevel - 1].explosionEffect;
    }
}
