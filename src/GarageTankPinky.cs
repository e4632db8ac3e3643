/*
 * Adds three blink events to the base tank, for the crown, front horn and back horn. Each event
 * spawns its own effect type at its own transform, skipping any transform left unassigned, and
 * keeps the effect in tankEffects so the base EnableIdleAnimation pools it when the tank leaves
 * idle. Event data for all three is looked up by name once and compared by reference.
 */
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GarageTankPinky : GarageTank
{
    [SerializeField]
    private Transform fxCrownTransform;

    [SerializeField]
    private EffectType fxCrownBlinkType;

    [SerializeField]
    private Transform fxFrontHornTransform;

    [SerializeField]
    private EffectType fxFrontHornBlinkType;

    [SerializeField]
    private Transform fxBackHornTransform;

    [SerializeField]
    private EffectType fxBackHornBlinkType;

    private EventData cachedEventDataBlinkCrown;

    private EventData cachedEventDataFrontHorn;

    private EventData cachedEventDataBackHorn;

    /// <summary>
    /// Cached like the base event data; the lookup names must match the skeleton's event names
    /// exactly, spaces included.
    /// </summary>
    private EventData CachedEventDataBlinkCrown
    {
        get
        {
            if (cachedEventDataBlinkCrown == null)
            {
                cachedEventDataBlinkCrown = tankAnimation.Skeleton.Data.FindEvent("Blink stone crown");
            }

            return cachedEventDataBlinkCrown;
        }
    }

    private EventData CachedEventDataFrontHorn
    {
        get
        {
            if (cachedEventDataFrontHorn == null)
            {
                cachedEventDataFrontHorn = tankAnimation.Skeleton.Data.FindEvent("Blink front horn");
            }

            return cachedEventDataFrontHorn;
        }
    }

    private EventData CachedEventDataBackHorn
    {
        get
        {
            if (cachedEventDataBackHorn == null)
            {
                cachedEventDataBackHorn = tankAnimation.Skeleton.Data.FindEvent("Blink back horn");
            }

            return cachedEventDataBackHorn;
        }
    }

    /// <summary>
    /// The base handler runs first; each blink effect has local rotation reset and is added to
    /// tankEffects only when PlayEffectWith returns one, and a missing transform skips that effect
    /// without affecting the other two.
    /// </summary>
    protected override void TankAnimation_State_Event(TrackEntry trackEntry, Event e)
    {
        base.TankAnimation_State_Event(trackEntry, e);

        if (trackEntry != null)
        {
            if (e.Data == CachedEventDataBlinkCrown)
            {
                if (fxCrownTransform != null)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxCrownBlinkType, fxCrownTransform, 5f, true);
                    if (effect != null)
                    {
                        effect.transform.localRotation = Quaternion.identity;
                        tankEffects.Add(effect);
                    }
                }
            }
            if (e.Data == CachedEventDataFrontHorn)
            {
                if (fxFrontHornTransform != null)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxFrontHornBlinkType, fxFrontHornTransform, 5f, true);
                    if (effect != null)
                    {
                        effect.transform.localRotation = Quaternion.identity;
                        tankEffects.Add(effect);
                    }
                }
            }
            if (e.Data == CachedEventDataBackHorn)
            {
                if (fxBackHornTransform != null)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxBackHornBlinkType, fxBackHornTransform, 5f, true);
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
