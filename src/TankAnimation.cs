/*
 * Drives a Spine tank skeleton through an entry animation followed by an attack animation, and
 * reacts to the skeleton's events. Start scales the skeleton, builds the map from animation name
 * to audio key and queues the first pair of animations. The Start, End and Event listeners are
 * attached only while the component is enabled. Each animation start plays the sound mapped to its
 * name, each ended entry queues the pair again, and each "Fire" event spawns a fire effect at
 * every configured transform on the UI layer, which later moves to the Default layer.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class TankAnimation : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation tankAnimation;

    [Header("Animations")]
    [SerializeField]
    private SoundAnimationSettings inAnimationSetting;
    [SerializeField]
    private SoundAnimationSettings attackAnimationSetting;

    [Header("Effects")]
    [SerializeField]
    protected List<Transform> fxFireTransforms;
    [SerializeField]
    private EffectType fxFireType;

    private const string FIRE_ANIMATION_EVENT = "Fire";
    private const float EFFECT_PLAY_DELAY = 2.5f;

    private Dictionary<string, string> audioEffectDictionary = new Dictionary<string, string>();

    private EventData cachedEventDataFire;
    private EventData cachedEventDataIn;

    #region Properties
    /// <summary>
    /// Finds the "Fire" event data in the skeleton data on first access and reuses it afterwards,
    /// so the event handler compares references instead of searching each time.
    /// </summary>
    private EventData CachedEventDataFire
    {
        get
        {
            if (cachedEventDataFire == null)
            {
                cachedEventDataFire = tankAnimation.Skeleton.Data.FindEvent(FIRE_ANIMATION_EVENT);
            }
            return cachedEventDataFire;
        }
    }
    #endregion

    #region Unity Methods
    void Start()
    {
        tankAnimation.transform.localScale *= GameManager.RetinaMultiplier;
        transform.localPosition *= GameManager.RetinaMultiplier;

        InitializeAudioEffectDictionary();

        // SetAnimation replaces whatever is on track 0 with the entry animation, and the attack
        // animation is queued behind it with no extra delay.
        tankAnimation.State.SetAnimation(0, inAnimationSetting.animationName, false);
        tankAnimation.State.AddAnimation(0, attackAnimationSetting.animationName, false, 0f);
    }

    void OnEnable()
    {
        tankAnimation.State.End += TankAnimation_State_End;
        tankAnimation.State.Event += TankAnimation_State_Event;
        tankAnimation.State.Start += TankAnimation_State_Start;
    }

    void OnDisable()
    {
        tankAnimation.State.End -= TankAnimation_State_End;
        tankAnimation.State.Event -= TankAnimation_State_Event;
        tankAnimation.State.Start -= TankAnimation_State_Start;
    }
    #endregion

    /// <summary>
    /// Keys must be unique, so Add throws if both settings use the same animation name.
    /// </summary>
    private void InitializeAudioEffectDictionary()
    {
        audioEffectDictionary.Add(inAnimationSetting.animationName, inAnimationSetting.audioKey);
        audioEffectDictionary.Add(attackAnimationSetting.animationName, attackAnimationSetting.audioKey);
    }

    private void InitializeAnimations()
    {
        tankAnimation.State.AddAnimation(0, inAnimationSetting.animationName, false, 0f);
        tankAnimation.State.AddAnimation(0, attackAnimationSetting.animationName, false, 0f);
    }

    #region TrackEntry Delegates
    /// <summary>
    /// Every ended track entry appends another entry-plus-attack pair to track 0, so playback keeps
    /// cycling through the two animations.
    /// </summary>
    void TankAnimation_State_End(TrackEntry trackEntry)
    {
        if (trackEntry != null)
        {
            InitializeAnimations();
        }
    }

    void TankAnimation_State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Comparing against the cached event data filters out every event except "Fire".
        if (trackEntry != null && e.Data == CachedEventDataFire)
        {
            foreach (Transform fxFireTransform in fxFireTransforms)
            {
                GameObject myEffect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(fxFireType, fxFireTransform, 3f, true);
                myEffect.transform.localRotation = Quaternion.identity;
                myEffect.SetLayerRecursively(LayerMask.NameToLayer("UI"));

                // Each effect is drawn on the UI layer first and moved to Default after
                // EFFECT_PLAY_DELAY (2.5 seconds). The lambda captures this iteration's effect
                // object.
                SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                {
                    myEffect.SetLayerRecursively(LayerMask.NameToLayer("Default"));
                }, EFFECT_PLAY_DELAY);
            }
        }
    }

    void TankAnimation_State_Start(TrackEntry trackEntry)
    {
        // The indexer throws KeyNotFoundException if a started animation's name is not one of the
        // two names mapped in Start.
        SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(audioEffectDictionary[trackEntry.Animation.name], null);
    }
    #endregion
}
