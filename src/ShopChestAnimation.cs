/*
 * Drives the shop chest's Spine animation. The idle jump replays after a pause for as long as it
 * stays the current animation. The skeleton's Open event starts a timed opening sequence:
 * vibration, effect, roulette and screen cleanup.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

public class ShopChestAnimation : MonoBehaviour
{
    public static event Action<bool> OnOpenChest;
    private const string CHEST_ANIMATION_JUMP_NAME = "idle_jump";
    private const string CHEST_ANIMATION_OPEN = "Open";

    [SerializeField]
    private SkeletonAnimation chestAnimation;
    [SerializeField]
    private float freeChestJumpDelay = 10;

    private EventData cachedEventDataOpen;
    /// <summary>
    /// Looked up once by name from the skeleton data. The event handler compares event data against
    /// it by reference.
    /// </summary>
    private EventData CachedEventDataOpen
    {
        get
        {
            if(cachedEventDataOpen == null)
            {
                cachedEventDataOpen = chestAnimation.Skeleton.Data.FindEvent(CHEST_ANIMATION_OPEN);
            }

            return cachedEventDataOpen;
        }
    }

    private void OnEnable()
    {
        chestAnimation.State.Event += FreeChestAnimation_State_Event;
        chestAnimation.State.Complete += FreeChestAnimation_State_End;
    }

    private void OnDisable()
    {
        chestAnimation.State.Event -= FreeChestAnimation_State_Event;
        chestAnimation.State.Complete -= FreeChestAnimation_State_End;
    }

    private void FreeChestAnimation_State_End(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == CHEST_ANIMATION_JUMP_NAME)
        {
            // Replays the jump after freeChestJumpDelay seconds (10 by default), but only if the
            // jump is still the current animation, so switching to another animation ends the
            // loop.
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                if (chestAnimation.AnimationName == CHEST_ANIMATION_JUMP_NAME)
                {
                    chestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
                }
            }, freeChestJumpDelay);
        }
    }

    private void FreeChestAnimation_State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (trackEntry != null && e.Data == CachedEventDataOpen)
        {
            VibrationManager.Instance.PlayVibration(VibrationType.ImpactHeavy);

            EffectManager.Instance.PlayEffectWith(EffectType.ChestOpenSilver, GUIManager.ChestTransform, 2f, true);
            // After 0.46 s, input is enabled, the ad chest opens in the roulette and the chest
            // object is hidden. After 1.5 s, the back screen is hidden and OnOpenChest is raised
            // with false.
            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                tk2dUIManager.Instance.InputEnabled = true;
                RouletteManager.Instance.OpenChest(RouletteChestType.Ad, null);
                chestAnimation.gameObject.SetActive(false);
            }, 0.46f);

            Scheduler.Instance.CallMethodWithDelay(this, () =>
            {
                GUIManager.HideBackScreen();
                OnOpenChest?.Invoke(false);
            }, 1.5f);
        }
    }
}
