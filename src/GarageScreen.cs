using System;
using UnityEngine;

public class GarageScreen : GUIScreen
{
	[SerializeField]
	private tk2dUIItem backgroundButton;

	public static event Action OnBackgroundButtonClick;

	public static event Action<TankType, bool> OnTankChoose;

	private void OnEnable()
	{
		if (backgroundButton != null)
		{
			backgroundButton.OnClick += BackgroundButton_OnClick;
		}
	}

	private void OnDisable()
	{
		if (backgroundButton != null)
		{
			backgroundButton.OnClick -= BackgroundButton_OnClick;
		}
	}

	public void ChooseTank(TankType tankType, bool isChoose)
	{
		if (OnTankChoose != null)
		{
			OnTankChoose(tankType, isChoose);
		}
	}

	private void BackgroundButton_OnClick()
	{
		if (OnBackgroundButtonClick != null)
		{
			OnBackgroundButtonClick();
		}
	}
}
