using System;

public class SettingsPopup : PausePopup
{
	public static event Action OnPurchasesRestored;

	protected override void LocalizeSpecifiedTitles()
	{
		menuText.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetTextByKey(LocalizationKeys.POPUP_SETTINGS_RESTORE_BUTTON);
	}

	protected override void MenuButton_OnClick()
	{
		ShopManager shopManager = SingletonMonoBehaviour<ShopManager>.Instance;
		if (!shopManager.CanMakeStorePurchase())
		{
			GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
			return;
		}
		GUIManager.InputDisable(this);
		shopManager.RestoreStorePurchases((success) =>
		{
			GUIManager.InputEnable(this);
			if (success)
			{
				GUIManager.ShowAdditionalPopup(PopupType.RestorePurchases);
				if (OnPurchasesRestored != null)
				{
					OnPurchasesRestored();
				}
			}
		});
	}
}
