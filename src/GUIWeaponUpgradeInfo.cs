using System;
using UnityEngine;

public class GUIWeaponUpgradeInfo : MonoBehaviour
{
	private const string ENABLED_BUTTON_SPRITE = "btn_green";
	private const string DISABLED_BUTTON_SPRITE = "btn_skip";

	[SerializeField]
	private GUILayouter rootLayouter;

	[SerializeField]
	private GUIControl startGuiControl;

	[SerializeField]
	private tk2dUIItem upgradeButton;

	[SerializeField]
	private tk2dBaseSprite upgradeButtonSprite;

	[SerializeField]
	private tk2dBaseSprite weaponIcon;

	[SerializeField]
	private tk2dTextMesh levelLabel;

	[SerializeField]
	private tk2dTextMesh cardsLabel;

	[SerializeField]
	private tk2dTextMesh priceLabel;

	[SerializeField]
	private GameObject maxLevelObject;

	[SerializeField]
	private GameObject tutorialEffectPrefab;

	[SerializeField]
	private EffectType upgradeEffectType;

	private WeaponType weaponType;
	private GUIWeaponUpgradeInfoState state;
	private GameObject tutorialEffect;

	public event Action UpgradeWeaponCompleted;

	public GUILayouter RootLayouter
	{
		get { return rootLayouter; }
	}

	public GUIControl StartGuiControl
	{
		get { return startGuiControl; }
	}

	public WeaponType WeaponType
	{
		get { return weaponType; }
		set
		{
			weaponType = value;
			UpdateInfo(true);
		}
	}

	private void OnEnable()
	{
		if (upgradeButton != null)
		{
			upgradeButton.OnClick += UpgradeButton_OnClick;
		}
	}

	private void OnDisable()
	{
		if (upgradeButton != null)
		{
			upgradeButton.OnClick -= UpgradeButton_OnClick;
		}
	}

	private void UpdateInfo(bool withTutorial)
	{
		ProgressManager progress = SingletonMonoBehaviour<ProgressManager>.Instance;
		GUIWeapon weapon = SingletonMonoBehaviour<ContentManager>.Instance.GetWeaponByType(weaponType);
		int level = progress.GetWeaponLevel(weaponType);
		WeaponUpgradeInfo next = Array.Find(weapon.EnoughCardsForLevel, item => item.Level == level + 1);
		if (next.Level != level + 1)
		{
			state = GUIWeaponUpgradeInfoState.MaxLevel;
		}
		else if (progress.IsWeaponUpgradeAvailable(weaponType, false))
		{
			state = GUIWeaponUpgradeInfoState.UpgradeButtonEnable;
		}
		else if (progress.IsWeaponUpgradeAvailable(weaponType, true))
		{
			state = GUIWeaponUpgradeInfoState.UpgradeIsAvailable;
		}
		else
		{
			state = GUIWeaponUpgradeInfoState.UpgradeIsNotAvailable;
		}
		if (weaponIcon != null)
		{
			weaponIcon.SetSprite(weapon.WeaponIconName);
		}
		if (levelLabel != null)
		{
			levelLabel.text = level.ToString();
		}
		if (cardsLabel != null)
		{
			cardsLabel.text = state == GUIWeaponUpgradeInfoState.MaxLevel ? progress.GetWeaponCardsCount(weaponType).ToString() : string.Format("{0}/{1}", progress.GetWeaponCardsCount(weaponType), next.EnoughCardCount);
		}
		if (priceLabel != null)
		{
			priceLabel.text = next.EnoughMoney.ToString();
		}
		if (maxLevelObject != null)
		{
			maxLevelObject.SetActive(state == GUIWeaponUpgradeInfoState.MaxLevel);
		}
		if (upgradeButton != null)
		{
			upgradeButton.gameObject.SetActive(state != GUIWeaponUpgradeInfoState.MaxLevel);
		}
		if (upgradeButtonSprite != null)
		{
			upgradeButtonSprite.SetSprite(state == GUIWeaponUpgradeInfoState.UpgradeButtonEnable ? ENABLED_BUTTON_SPRITE : DISABLED_BUTTON_SPRITE);
		}
		if (state == GUIWeaponUpgradeInfoState.UpgradeButtonEnable && tutorialEffect == null && tutorialEffectPrefab != null && withTutorial)
		{
			tutorialEffect = Instantiate(tutorialEffectPrefab, upgradeButton.transform);
		}
	}

	public void PlayEffects()
	{
		UpdateInfo(false);
		if (weaponIcon != null)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(upgradeEffectType, weaponIcon.transform, 1f, true);
		}
	}

	public void DestroyTutorialEffects()
	{
		if (tutorialEffect != null)
		{
			Destroy(tutorialEffect);
			tutorialEffect = null;
		}
	}

	private void UpgradeButton_OnClick()
	{
		if (state == GUIWeaponUpgradeInfoState.UpgradeButtonEnable && SingletonMonoBehaviour<ProgressManager>.Instance.UpgradeWeapon(weaponType))
		{
			UpgradeWeaponPopup popup = GUIManager.ShowPopup(PopupType.UpdateWeaponLevel) as UpgradeWeaponPopup;
			if (popup != null)
			{
				popup.WeaponType = weaponType;
				popup.UpgradeLevel = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(weaponType);
				popup.UpgradeLevelType = UpgradeLevelType.UpgradeWeapon;
			}
			DestroyTutorialEffects();
			UpdateInfo(false);
			if (UpgradeWeaponCompleted != null)
			{
				UpgradeWeaponCompleted();
			}
		}
		else if (state == GUIWeaponUpgradeInfoState.UpgradeIsAvailable)
		{
			GUIManager.ShowPopup(PopupType.ShopCoinsPopup);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("NOT_ENOUGH_CARD_FOR_UPGRADE");
			GUIManager.PlayNotEnoughCardsAnimation();
		}
	}
}
