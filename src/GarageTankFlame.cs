/*
 * Adds a burning effect to the base tank's idle state and an "Exhaust" animation event.
 * EnableIdleAnimation follows the base rules but spawns the burn effect before the lanterns, and
 * the exhaust effect reuses the fire transforms with its own effect type. Both kinds go into
 * tankEffects, so leaving idle pools them together.
 */
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GarageTankFlame : GarageTank
{
    [SerializeField]
    private EffectType fxExhaustType;

    [SerializeField]
    private Transform fxBurnTransform;

    [SerializeField]
    private EffectType fxBurnType;

    private EventData cachedEventDataExhaust;

    private EventData CachedEventDataExhaust
    {
        get
        {
            if (cachedEventDataExhaust == null)
            {
                cachedEventDataExhaust = tankAnimation.Skeleton.Data.FindEvent("Exhaust");
            }

            return cachedEventDataExhaust;
        }
    }

    /// <summary>
    /// Same rule as the base: idle only for this tank's own available type. The burn effect is
    /// added once, with the lanterns, while the list is empty; otherwise every listed effect
    /// returns to the pool.
    /// </summary>
    public override void EnableIdleAnimation(TankType type)
    {
        var tankItem = SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(type);
        isNeedIdle = type == CachedTankType && tankItem.IsAvailable;
        if (isNeedIdle)
        {
            tankAnimation.ignoreMonoUpdate = false;
            if (tankEffects.Count == 0)
            {
                tankEffects.Add(SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxBurnType, fxBurnTransform, false));

                for (int i = 0; i < fxLanternTransform.Length; i++)
                {
                    tankEffects.Add(SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxLanternType, fxLanternTransform[i], false));
                }
            }
        }
        else
        {
            for (int i = 0; i < tankEffects.Count; i++)
            {
                if (tankEffects[i] != null)
                {
                    ObjectPoolHelper.ReturnToPool(tankEffects[i]);
                }
            }
            tankEffects.Clear();
        }
    }

    /// <summary>
    /// Base events are handled first; an "Exhaust" event then spawns fxExhaustType at each fire
    /// transform, so a Fire event and an Exhaust event share positions but differ in effect type.
    /// </summary>
    protected override void TankAnimation_State_Event(TrackEntry trackEntry, Event e)
    {
        base.TankAnimation_State_Event(trackEntry, e);

        if (trackEntry != null)
        {
            if (e.Data == CachedEventDataExhaust)
            {
                for (int i = 0; i < fxFireTransforms.Length; i++)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxExhaustType, fxFireTransforms[i], 3f, true);
                    if (effect != null)
                    {
                        effect.transform.localRotation = Quaternion.identity;
                        tankEffects.Add(effect);
                    }
                }
            }
        }
    }
}
