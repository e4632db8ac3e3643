/*
 * Adds a "radiation" animation event to the base tank: when it fires, lantern effects spawn at
 * every lantern transform, plus a radiation sign and a particle effect at their transforms if
 * those are assigned. All spawned effects go into the shared tankEffects list, so the base
 * EnableIdleAnimation pools them with the rest.
 */
using Spine;
using UnityEngine;
using Event = Spine.Event;

public class GarageTankAtomic : GarageTank
{
    [SerializeField]
    private Transform fxRadiationSignTransform;

    [SerializeField]
    private EffectType fxRadiationSignType;

    [SerializeField]
    private Transform fxRadiationParticleTransform;

    [SerializeField]
    private EffectType fxRadiationParticleType;

    private EventData cachedEventDataRadiation;

    private EventData CachedEventDataRadiation
    {
        get
        {
            if (cachedEventDataRadiation == null)
            {
                cachedEventDataRadiation = tankAnimation.Skeleton.Data.FindEvent("radiation");
            }

            return cachedEventDataRadiation;
        }
    }

	/// <summary>
	/// The base handler runs first, so the standard dust, fire and steam events still work; each
	/// effect has local rotation reset and is kept only when PlayEffectWith returns one.
	/// </summary>
	protected override void TankAnimation_State_Event(TrackEntry trackEntry, Event e)
	{
        base.TankAnimation_State_Event(trackEntry, e);
        if (trackEntry != null)
        {
            if (e.Data == CachedEventDataRadiation)
            {
                for (int i = 0; i < fxLanternTransform.Length; i++)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxLanternType, fxLanternTransform[i], 5f, true);
                    if (effect != null)
                    {
                        effect.transform.localRotation = Quaternion.identity;
                        tankEffects.Add(effect);
                    }
                }

                if (fxRadiationSignTransform != null)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxRadiationSignType, fxRadiationSignTransform, 5f, true);
                    if (effect != null)
                    {
                        effect.transform.localRotation = Quaternion.identity;
                        tankEffects.Add(effect);
                    }
                }

                if (fxRadiationParticleTransform != null)
                {
                    var effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxRadiationParticleType, fxRadiationParticleTransform, 5f, true);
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
