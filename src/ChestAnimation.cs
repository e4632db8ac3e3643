/*
 * Presents a chest opening. PlayChestAnimation clones this object, moves the clone's skeleton
 * under GUIManager.ChestTransform and plays "appear" then "opening" on it. It also hides the
 * original, plays a sound for the chest type, shows a back screen and tweens the clone to the
 * centre. The clone's Spine events are handled by this original instance: matching event names
 * spawn effects, and the "Open" event schedules the roulette after 0.46 s and cleanup after 1.5 s.
 * The static events report when opening starts and stops and which chest type finished.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class ChestAnimation : MonoBehaviour
{
	public static event Action<bool> OnOpenChest;

	/// <summary>
	/// Raised with true when the clone starts and with false during cleanup.
	/// </summary>
	public static event Action<bool> OnChestOpening;

	/// <summary>
	/// Raised 0.1 s after RouletteManager reports that the chest has opened.
	/// </summary>
	public static event Action<ChestsType> OnChestEnd;

	private const string CHEST_ANIMATION_JUMP_NAME = "idle_jump";

	private const string CHEST_ANIMATION_OPEN_NAME = "opening";

	private const string CHEST_ANIMATION_APPEAR_NAME = "appear";

	private const string CHEST_ANIMATION_IDLE_NAME = "idle";

	private const string CHEST_EVENT_OPEN = "Open";

	[SerializeField]
	private EffectType openEffect;

	[SerializeField]
	private SkeletonAnimation  freeChestAnimation;

	[SerializeField]
	private RouletteChestType rouletteType;

	[SerializeField]
	private float chestAnimationMovingDelay = 0.35f;

	[SerializeField]
	private EffectForEvent[] effectsForEvent;

	[SerializeField]
	private Transform effectTransform;

	[SerializeField]
	private float freeChestJumpDelay = 10f;

	[SerializeField]
	private float timeToDestroyIdleEffect = 6f;

	[SerializeField]
	private Vector3 idleEffectPositionOffset;

	private EventData cachedEventDataLockedRight = null;

	private EventData cachedEventDataLockedLeft = null;

	private EventData cachedEventDataSideLeft = null;

	private EventData cachedEventDataOpen = null;

	private ChestAnimation copyChestAnimation;

	private SkeletonAnimation freeChestAnimationCopy;

	public SkeletonAnimation Animation
	{
		get
		{
			return freeChestAnimation;
		}
	}

	public ChestsType ChestType { get; set; }

	public RouletteChestType RouletteChestType
	{
		get
		{
			return this.rouletteType;
		}
	}

	public Transform EffectTransform
	{
		get
		{
			return this.effectTransform;
		}
	}

	/// <summary>
	/// Looked up once from the original skeleton's data, then compared by reference with the
	/// clone's fired event data.
	/// </summary>
	private EventData CachedEventDataOpen
	{
		get
		{
			if (cachedEventDataOpen == null)
			{
				cachedEventDataOpen = this.freeChestAnimation.Skeleton.Data.FindEvent(CHEST_EVENT_OPEN);
			}

			return this.cachedEventDataOpen;
		}
	}

	public Vector3 IdleEffectPositionOffset
	{
		get
		{
			return this.idleEffectPositionOffset;
		}
	}

	public EffectForEvent[] EffectsForEvent
	{
		get
		{
			return this.effectsForEvent;
		}
	}

	public void PlayChestAppearAnimation()
	{
		this.freeChestAnimation.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
	}

	public void PlayChestAnimation()
	{
		if (this.freeChestAnimation != null)
		{
			// Handlers attached below belong to this original instance, so inside them
			// copyChestAnimation and freeChestAnimationCopy refer to the clone.
			copyChestAnimation = Instantiate(this, this.transform);
			freeChestAnimationCopy = copyChestAnimation.Animation;
			freeChestAnimationCopy.State.Event += FreeChestAnimation_State_Event;
			freeChestAnimationCopy.State.End += FreeChestAnimation_State_End;

			freeChestAnimationCopy.transform.parent = GUIManager.ChestTransform;
			freeChestAnimationCopy.State.SetAnimation(0, CHEST_ANIMATION_APPEAR_NAME, false);
			freeChestAnimationCopy.State.AddAnimation(0, CHEST_ANIMATION_OPEN_NAME, false, 0f);

			// The original stays hidden until the roulette callback shows it again.
			this.freeChestAnimation.gameObject.SetActive(false);

			// Chest types not listed here play no sound.
			if (ChestType == ChestsType.Simple)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("GOLD_CHEST");
			}
			else if (ChestType == ChestsType.Silver)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("BLUE_CHEST");
			}
			else if (ChestType == ChestsType.Gold)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("EPIC_CHEST");
			}
			else if (ChestType == ChestsType.Crystal)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySingleAudioWithKey("LEGENDARY_CHEST");
			}

			GUIManager.ShowBackScreen();
			// Both tweens take chestAnimationMovingDelay seconds.
			TweenPosition.SetPosition(this.freeChestAnimationCopy.gameObject, Vector3.zero, chestAnimationMovingDelay);
			TweenScale.SetScale(this.freeChestAnimationCopy.gameObject, Vector3.one, chestAnimationMovingDelay);

			if (OnChestOpening != null)
			{
				OnChestOpening(true);
			}
		}
	}

	private void PlayEffectForEventName(EventData currentEventData)
	{
		for (int i = 0; i < this.effectsForEvent.Length; i++)
		{
			if (this.effectsForEvent[i].eventName == currentEventData.Name)
			{
				// Takes the effect type from this instance but the fxRoot from the clone's entry
				// at the same index, so effects attach to the clone's transforms.
				GameObject effectObject = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(effectsForEvent[i].effectType, copyChestAnimation.effectsForEvent[i].fxRoot, 10f, true);
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactLight);
			}
		}
	}

	private void FreeChestAnimation_State_End(Spine.TrackEntry trackEntry)
	{
		// Repeats the jump: each time it ends, it waits freeChestJumpDelay and replays only if the
		// jump is still the current animation.
		if (trackEntry.Animation.Name == CHEST_ANIMATION_JUMP_NAME)
		{
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
			{
				if (this.freeChestAnimationCopy.AnimationName == CHEST_ANIMATION_JUMP_NAME)
				{
					this.freeChestAnimationCopy.State.SetAnimation(0, CHEST_ANIMATION_JUMP_NAME, false);
				}
			}, freeChestJumpDelay);
		}

		if (trackEntry.Animation.Name == CHEST_ANIMATION_APPEAR_NAME)
		{
			if (copyChestAnimation.EffectTransform != null)
			{
				var set = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChestCrystalShineIdle, copyChestAnimation.EffectTransform, timeToDestroyIdleEffect, false);
				// The offset is multiplied by RetinaMultiplier and divided by GuiScale before it
				// is added to the effect's local position.
				set.transform.localPosition += copyChestAnimation.IdleEffectPositionOffset*GameManager.RetinaMultiplier / GUIManager.GuiScale;
			}
		}
	}

	private void FreeChestAnimation_State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		if (trackEntry != null)
		{
			PlayEffectForEventName(e.Data);

			if (e.Data == CachedEventDataOpen)
			{
				SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);
				var set = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(this.openEffect, GUIManager.ChestTransform, 2f, true);

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
					{
						// Re-enables UI input before the roulette opens.
						tk2dUIManager.Instance.InputEnabled = true;

						SingletonMonoBehaviour<RouletteManager>.Instance.OpenChest(rouletteType, () =>
							{
								freeChestAnimation.gameObject.SetActive(true);
								SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
								{
									if (OnChestEnd != null)
									{
										OnChestEnd(this.ChestType);
									}
								}, 0.1f);
							});
						// Runs straight after OpenChest is called, before its callback, which
						// later shows the original again.
						freeChestAnimation.gameObject.SetActive(false);
					}, 0.46f);

				SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
					{
						GUIManager.HideBackScreen();

				if (OnOpenChest != null)
				{
					OnOpenChest(false);
				}

				if (OnChestOpening != null)
				{
					OnChestOpening(false);
				}

				// Detaches the handlers before the clone is destroyed so its state no longer calls
				// back into this instance.
				freeChestAnimationCopy.State.Event -= FreeChestAnimation_State_Event;
				freeChestAnimationCopy.State.End -= FreeChestAnimation_State_End;
				Destroy(this.freeChestAnimationCopy.gameObject);
					}, 1.5f);
			}
		}
	}
}
