/*
 * Fires a timed chain of corrosive explosions when the weapon's physics action triggers, then
 * scatters effects along the terrain. PhysicActivity runs the base action and one explosion at
 * once, and then starts CorrosiveAction. CorrosiveAction waits between the further explosions and
 * flags the shot for destruction after the last one. The count of further explosions comes from
 * the per-level table.
 */
using UnityEngine;
using System.Collections;
using System;

public class CorosiveShot : WeaponGeneral 
{

    #region Serializable Fields

    [Header("Weapon Level Settings")]
    [SerializeField]
    private ExplosionsCountOnLevel[] levelSetting;

    [SerializeField]
    protected float coroosionDelay = 0.5f;    //delay between explotions

    [SerializeField]
    protected int damageApplyCounter = 2;    //explosions (corrosion) Count

    [SerializeField]
    protected float distanceeBetweenAdditionalEffect = 100;

    [SerializeField]
    protected int additionalEffectCount = 8;
    #endregion

    protected float destroyDelay = 0.2f;

    [Serializable]
    public struct ExplosionsCountOnLevel
    {
        public int level;
        public int explosionsCount;
    }

    protected override void PhysicActivity()
    {
        base.PhysicActivity();

        ExplosionActions();

        StartCoroutine(CorrosiveAction());
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        // Overwrites the serialized count. For example, level 2 reads
        // levelSetting[1].explosionsCount.
        damageApplyCounter = levelSetting[WeaponLevel - 1].explosionsCount;
    }

    protected virtual IEnumerator CorrosiveAction()
    {
        WeaponEffect.ClearEffects();
        WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnActivate,
                                      TerrainManager.Instance.CurrentTerrain.EffectsRoot,
                                      CachedTransform.position);
        // With a counter of 2, a delay of 0.5 and a destroyDelay of 0.2, explosions happen at 0 s
        // (from PhysicActivity), 0.5 s and 1.0 s, and destruction is flagged at 1.2 s. A counter
        // of 0 skips the loop entirely.
        for (int i = 0; i < damageApplyCounter; i++)
        {
            yield return new WaitForSeconds(coroosionDelay);

            ExplosionActions();

            WeaponEffect.PlayWeaponEffect(WeaponEffectType.OnActivate,
                                       TerrainManager.Instance.CurrentTerrain.EffectsRoot,
                                       CachedTransform.position);

            PlayAudio(WeaponSoundType.AdditionalSound);

            if (i == damageApplyCounter - 1)
            {
                yield return new WaitForSeconds(destroyDelay);
                IsNeedDestroy = true;
            }
        }

        // Runs only after the loop and its final wait are over, so the terrain effects appear
        // after IsNeedDestroy has been set.
        AddAdditionalEffectOnTerrain();
    }

    private void AddAdditionalEffectOnTerrain()
    {
        for (int i = 1; i <= additionalEffectCount / 2; i++)
        {
            // Pair i sits i * distanceeBetweenAdditionalEffect from the collision point on each
            // side. With 100 that gives x offsets of ±100, ±200, ±300 and ±400 for 8 effects.
            Vector3 rightPosition = CollidePosition + (Vector3.right * i * distanceeBetweenAdditionalEffect);
            Vector3 leftPosition = CollidePosition - (Vector3.right * i * distanceeBetweenAdditionalEffect);

            WeaponEffect.CreateWeaponOnTerrain(TerrainManager.Instance.CurrentTerrain.transform, rightPosition, this);
            WeaponEffect.CreateWeaponOnTerrain(TerrainManager.Instance.CurrentTerrain.transform, leftPosition, this);
        }
    }

  
}
