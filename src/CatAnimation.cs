/*
 * Runs an endless Spine animation loop for a cat and spawns effects on animation events. Start
 * plays the FirstObject of the configured names once on track 0. Each Complete callback then
 * queues the RandomObject of the list, so a new clip follows every finished one. Spine events
 * raised during playback are matched by name against effectsForEvent, and each match plays its
 * effect. Both handlers are attached in OnEnable and detached in OnDisable, so a disabled cat
 * neither chains clips nor spawns effects.
 */
using Spine;
using System.Collections.Generic;
using UnityEngine;

public class CatAnimation : MonoBehaviour
{
    #region Serizlized fields

    [SerializeField]
    private Spine.Unity.SkeletonAnimation catAnimation;

    [SerializeField, Spine.Unity.SpineAnimation("", "animationDataAsset")]
    private List<string> catAnimationNames;

    [SerializeField]
    private EffectForEvent[] effectsForEvent;

    #endregion

    #region Unity methods

    private void Start()
    {
        catAnimation.State.SetAnimation(0, catAnimationNames.FirstObject(), false);
    }

    private void OnEnable()
    {
        catAnimation.State.Event += CatAnimation_State_Event;
        catAnimation.State.Complete += CatAnimation_State_End;
    }

    private void OnDisable()
    {
        catAnimation.State.Event -= CatAnimation_State_Event;
        catAnimation.State.Complete -= CatAnimation_State_End;
    }

    #endregion

    /// <summary>
    /// Scans every entry rather than stopping at the first match, so several entries with the same
    /// event name each spawn their own effect.
    /// </summary>
    private void PlayEffectForEventName(EventData currentEventData)
    {
        for (int i = 0; i < effectsForEvent.Length; i++)
        {
            if (effectsForEvent[i].eventName == currentEventData.Name)
            {
                GameObject fxObject = EffectManager.Instance.PlayEffectWith(effectsForEvent[i].effectType, effectsForEvent[i].fxRoot);
                fxObject.transform.rotation = new Quaternion(0, 0, 0 ,0);
            }
        }
    }

    private void CatAnimation_State_End(TrackEntry trackEntry)
    {
        // A delay of 0 with AddAnimation queues the next clip to start when the current one ends
        // on track 0.
        catAnimation.State.AddAnimation(0, catAnimationNames.RandomObject(), false, 0f);
    }

    private void CatAnimation_State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        PlayEffectForEventName(e.Data);
    }
}
