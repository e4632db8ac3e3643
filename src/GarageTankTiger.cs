/*
 * Extends GarageTank's Spine event handling. When the skeleton fires the "Smoke_effect_small"
 * event, it plays a steam effect at each configured transform. Each spawned object is added to the
 * inherited tankEffects list.
 */
using Spine;
using UnityEngine;

public class GarageTankTiger : GarageTank
{
	[SerializeField]
	private Transform[] fxTigerSteamTransforms;

	[SerializeField]
	private EffectType fxTigerSteamType;

	private Spine.EventData cachedEventDataTigerAdditionalSteam;

	private Spine.EventData CachedEventDataTigerAdditionalSteam
	{
		get
		{
			if (cachedEventDataTigerAdditionalSteam == null)
			{
				// The event data is looked up once from the skeleton data. Later events are
				// matched by reference to this object.
				cachedEventDataTigerAdditionalSteam = tankAnimation.Skeleton.Data.FindEvent("Smoke_effect_small");
			}

			return cachedEventDataTigerAdditionalSteam;
		}
	}

	protected override void TankAnimation_State_Event(TrackEntry trackEntry, Spine.Event e)
	{
		base.TankAnimation_State_Event(trackEntry, e);

		if (trackEntry != null && e.Data == CachedEventDataTigerAdditionalSteam)
		{
			for (int i = 0; i < fxTigerSteamTransforms.Length; i++)
			{
				GameObject gameObject = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxTigerSteamType, fxTigerSteamTransforms[i], 5f);

				if (gameObject != null)
				{
					// Rotation is reset so the steam follows its anchor's orientation.
					gameObject.transform.localRotation = Quaternion.identity;

					tankEffects.Add(gameObject);
				}
			}
		}
	}
}
