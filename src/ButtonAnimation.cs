/*
 * Plays effects in step with a Spine button animation. While enabled it listens to the skeleton's
 * events and, for each configured entry whose eventName matches the fired event, plays that
 * entry's effect at its fxRoot.
 */
using UnityEngine;
using Spine.Unity;

public class ButtonAnimation : MonoBehaviour
{
	[SerializeField]
	private EffectForEvent[] effects;

	[SerializeField]
	private Vector3 effectsScale;

	[SerializeField]
	private SkeletonAnimation buttonAnimation;

	private void OnEnable()
	{
		buttonAnimation.State.Event += ButtonAnimation_State_Event;
	}

	private void OnDisable()
	{
		buttonAnimation.State.Event -= ButtonAnimation_State_Event;
	}

	private void PlayEffectForEventName(Spine.EventData currentEventData)
	{
		for (int i = 0; i < effects.Length; i++)
		{
			// All matching entries fire, so several effects can share one event name.
			if (effects[i].eventName == currentEventData.Name)
			{
				var effectObject = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(effects[i].effectType, effects[i].fxRoot, 0.95f, true);
			}
		}
	}

	private void ButtonAnimation_State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if (trackEntry != null)
		{
			PlayEffectForEventName(e.Data);
		}
	}
}
