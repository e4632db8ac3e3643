using System;
using UnityEngine;

public class ProposalBase : MonoBehaviour
{
	public static event Action OnProposalOpen;
	public static event Action<bool> OnProposalReload;

	[SerializeField]
	private ProposalType type;

	[SerializeField]
	private GUILayoutCell proposalRootCell;

	[SerializeField]
	private tk2dTextMesh timerLabel;

	private ProposalManager cachedProposalManager;
	private ProgressManager cachedProgressManager;

	public ProposalType Type
	{
		get
		{
			return type;
		}
	}

	public GUILayoutCell ProposalRootCell
	{
		get
		{
			if (proposalRootCell == null)
			{
				proposalRootCell = GetComponent<GUILayoutCell>();
			}

			return proposalRootCell;
		}
	}

	protected ProposalManager CachedProposalManager
	{
		get
		{
			if (cachedProposalManager == null)
			{
				cachedProposalManager = SingletonMonoBehaviour<ProposalManager>.Instance;
			}

			return cachedProposalManager;
		}
	}

	protected ProgressManager CachedProgressManager
	{
		get
		{
			if (cachedProgressManager == null)
			{
				cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
			}

			return cachedProgressManager;
		}
	}

	public bool IsAvailable
	{
		get
		{
			switch (type)
			{
				case ProposalType.TimerChest:
					return CachedProposalManager.IsTimerChestAvailable;
				case ProposalType.VideoChest:
					return CachedProposalManager.IsVideoChestAvailable;
				case ProposalType.AvailableChests:
					return CachedProposalManager.IsOwnedChestsAvailable;
				case ProposalType.StarterPack:
					return CachedProposalManager.IsStarterPackProposalAvailable;
				case ProposalType.TankOffer:
					return CachedProposalManager.IsTankOfferProposalAvailable;
				case ProposalType.ChestShop:
					return CachedProposalManager.IsChestShopProposalAvailable;
				default:
					return true;
			}
		}
	}

	protected virtual void Start()
	{
		ReloadProposal();
	}

	public void UpdateTimer(string timeLeft)
	{
		if (timerLabel != null)
		{
			timerLabel.text = timeLeft;
		}
	}

	public virtual void OpenProposal()
	{
		if (OnProposalOpen != null)
		{
			OnProposalOpen();
		}

		if (type == ProposalType.DailyGift)
		{
			SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Gift;
		}
	}

	public virtual void ReloadProposal()
	{
		bool isAvailable = IsAvailable;
		TimeSpan timeNeed = type == ProposalType.TimerChest ? CachedProposalManager.TimerChestTimeNeed : TimeSpan.Zero;
		UpdateTimer(CachedProposalManager.GetProposalTimeString(timeNeed));

		if (OnProposalReload != null)
		{
			OnProposalReload(isAvailable);
		}
	}
}
