using System.Collections;
using UnityEngine;

public class MagicArrow : WeaponGeneral
{
    [HeaderAttribute("MagicArrow Settings")]
    [SerializeField]
    protected float explosionDelay = 0.4f;
    [SerializeField]
    protected int damageApplyCounter = 5;

    [HeaderAttribute("Weapon level settings")]
    [SerializeField]
    private WeaponEffectType firstLevelActivateEffect;
    [SerializeField]
    private WeaponEffectType secondLevelActivateEffect;
    [SerializeField]
    private WeaponEffectType firstLevelExplodeEffect;
    [SerializeField]
    private WeaponEffectType secondLevelExplodeEffect;
    [SerializeField]
    protected float secondLevelTerrainDestroyRadius = 4f;

    private   WeaponEffectType onActivateEffect;
    private   WeaponEffectType onExplodeEffect;

    protected override void StartMovingAction()
    {
        base.StartMovingAction();

        WeaponLevelActivity();
    }

    protected override void PhysicActivity()
    {
        IsDisablePhysic = true;

        Level.CameraController.ApplyShakeWithDuration(0.5f, 5f, true, CameraShakeType.EasyShake, true);

        // Coroutines cannot run on an inactive object, so the black hole is skipped then.
        if (isActiveAndEnabled)
        {
            StartCoroutine(CreateBlackHole());
        }
    }

    protected virtual IEnumerator CreateBlackHole()
    {
        WeaponEffect.ClearEffects();
        WeaponEffect.PlayWeaponEffect(onActivateEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);

        // The arrow is hidden while the pulses run.
        transform.localScale = Vector3.zero;

        // Spacing is explosionDelay * 0.4. Example: 0.4 gives 0.16 s, so 5 pulses take about 0.8
        // s, then 0.2 s more before the final step.
        for (int i = 0; i < damageApplyCounter; i++)
        {
            yield return new WaitForSeconds(explosionDelay * 0.4f);

            ExplosionActions();

            // With damageApplyCounter at 0 or below the loop never runs, so nothing here sets
            // IsNeedDestroy.
            if (i == damageApplyCounter - 1)
            {
                yield return new WaitForSeconds(0.2f);
                UniqueLevelActivity();

                IsNeedDestroy = true;

                Level.CameraController.ApplyShakeWithDuration(0.5f, 5f, true, CameraShakeType.MediumShake, true);
            }
        }
    }

    protected override void WeaponLevelActivity()
    {
        base.WeaponLevelActivity();

        // Level 1 uses the first effects. Levels 2..6 widen the terrain radius and switch to the
        // second effects.
        switch (WeaponLevel)
        {
            case 1:
                onActivateEffect = firstLevelActivateEffect;
                onExplodeEffect = firstLevelExplodeEffect;
                break;

            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                terrainDestroyRadius = secondLevelTerrainDestroyRadius;
                onExplodeEffect = secondLevelExplodeEffect;
                onActivateEffect = secondLevelActivateEffect;
                break;
        }
    }
    protected virtual void UniqueLevelActivity()
    {
        // Levels 1..5 get the final blast. Level 6 falls through with none here.
        switch (WeaponLevel)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                WeaponEffect.PlayWeaponEffect(onExplodeEffect, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
                IncreaseDecreaseTerrain();
                ExplosionActions();
                break;
        }
    }
}
