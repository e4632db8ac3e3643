/*
 * Drives a Spine chest shown inside a box popup. Start loops the idle animation with an idle
 * effect. Open plays the opening once and asks BoxPopup to create cards at cardsInitialTransform.
 * Events raised during the animation play sparks on the lock events. On the Open event they play
 * the open effect, destroy the idle effect and move the cards to a new parent one second later.
 * When the opening animation completes, the popup's scale control is reset. BoxPopup has to be
 * assigned before Open.
 */
using UnityEngine;
using Spine;

using Spine.Unity;

public class PopupBox : MonoBehaviour
{
    [SerializeField]
    private Transform openFxTransform = null;

    [SerializeField]
    private Transform cardsInitialTransform = null;

    [SerializeField]
    private SkeletonAnimation boxAnimation = null;

    [SerializeField]
    private Transform leftSparksTransform = null;

    [SerializeField]
    private Transform rightSparksTransform = null;

    private BoxPopup boxPopup;
    private Spine.Animation cachedAnimationBoxOpen;
    private Spine.Animation cachedAnimationBoxIdle;
    private EventData cachedEventDataOpen;
    private EventData cachedEventDataLockedLeft;
    private EventData cachedEventDataLockedRight;
    private GameObject fxIdle = null;
    private bool isNeedAdditionalCards = false;

    public BoxPopup BoxPopup
    {
        get { return boxPopup; }
        set { boxPopup = value; }
    }

    /// <summary>
    /// Looks the animation up by name on first access and caches it. If Spine finds no animation
    /// with that name it returns null, and the lookup then runs again on every access.
    /// </summary>
    private Spine.Animation CachedAnimationBoxOpen
    {
        get
        {
            if (cachedAnimationBoxOpen == null)
            {
                cachedAnimationBoxOpen = boxAnimation.Skeleton.Data.FindAnimation("opening");
            }
            return cachedAnimationBoxOpen;
        }
    }

    private Spine.Animation CachedAnimationBoxIdle
    {
        get
        {
            if (cachedAnimationBoxIdle == null)
            {
                cachedAnimationBoxIdle = boxAnimation.Skeleton.Data.FindAnimation("idle");
            }
            return cachedAnimationBoxIdle;
        }
    }

    /// <summary>
    /// Same lazy lookup for the animation's event definitions, which are compared by reference in
    /// the event handler.
    /// </summary>
    private EventData CachedEventDataOpen
    {
        get
        {
            if (cachedEventDataOpen == null)
            {
                cachedEventDataOpen = boxAnimation.Skeleton.Data.FindEvent("Open");
            }
            return cachedEventDataOpen;
        }
    }

    private EventData CachedEventDataLockedLeft
    {
        get
        {
            if (cachedEventDataLockedLeft == null)
            {
                cachedEventDataLockedLeft = boxAnimation.Skeleton.Data.FindEvent("Locker_left");
            }
            return cachedEventDataLockedLeft;
        }
    }

    private EventData CachedEventDataLockedRight
    {
        get
        {
            if (cachedEventDataLockedRight == null)
            {
                cachedEventDataLockedRight = boxAnimation.Skeleton.Data.FindEvent("Locker_right");
            }
            return cachedEventDataLockedRight;
        }
    }

    private void Start()
    {
        boxAnimation.State.SetAnimation(0, CachedAnimationBoxIdle, true);
        fxIdle = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestRegularIdle, openFxTransform, false);
        fxIdle.transform.localScale = Vector3.one;
        // The idle effect sits 40 units below the open point, scaled by the retina multiplier.
        fxIdle.transform.localPosition = Vector3.down * 40.0f * GameManager.RetinaMultiplier;
    }

    private void OnEnable()
    {
        boxAnimation.State.Complete += BoxAnimation_State_Complete;
        boxAnimation.State.Event += BoxAnimation_State_Event;
    }

    private void OnDisable()
    {
        boxAnimation.State.Complete -= BoxAnimation_State_Complete;
        boxAnimation.State.Event -= BoxAnimation_State_Event;
    }

    /// <summary>
    /// Starts the one-shot opening animation on track 0, which replaces the idle loop, and creates
    /// the cards right away.
    /// </summary>
    public void Open(bool isNeedAdditional)
    {
        boxAnimation.State.SetAnimation(0, CachedAnimationBoxOpen, false);
        isNeedAdditionalCards = isNeedAdditional;
        boxPopup.InitializeCards(cardsInitialTransform, isNeedAdditionalCards);
    }

    /// <summary>
    /// Compares each event's data with the cached definitions. Every match plays its own effect.
    /// </summary>
    private void BoxAnimation_State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (trackEntry != null)
        {
            if (e.Data== CachedEventDataLockedRight)
            {
                SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestSparksRight, rightSparksTransform, 2.0f);
            }
            if (e.Data == CachedEventDataLockedLeft)
            {
                SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestSparksLeft, leftSparksTransform, 2.0f);
            }
            if (e.Data == CachedEventDataOpen)
            {
                SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestOpenGreen, openFxTransform, 2.0f);
                // Cards are reparented one second after the Open event, while the open effect
                // plays at once.
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    boxPopup.ChangeCardsParent();
                }
                , 1.0f);
                Destroy(fxIdle);
            }
        }
    }

    /// <summary>
    /// Complete also fires at the end of each idle loop, so only the opening animation resets the
    /// scale control.
    /// </summary>
    private void BoxAnimation_State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            if (trackEntry.Animation == CachedAnimationBoxOpen)
            {
                boxPopup.ResetScaleControl();
            }
        }
    }
}
