using System;
using UnityEngine;

public class GarageMenuScreen : GUIScreen
{
	[SerializeField]
	private tk2dUIItem[] boxButtons = new tk2dUIItem[0];

	public static event Action<int> OnBoxClickWithNumber;

	private void OnEnable()
	{
		foreach (tk2dUIItem button in boxButtons)
		{
			button.OnClickUIItem += BoxButton_OnClickUIItem;
		}
	}

	private void OnDisable()
	{
		foreach (tk2dUIItem button in boxButtons)
		{
			button.OnClickUIItem -= BoxButton_OnClickUIItem;
		}
	}

	public void ClickBoxWithNumber(int number)
	{
		if (OnBoxClickWithNumber != null)
		{
			OnBoxClickWithNumber(number);
		}
	}

	private void BoxButton_OnClickUIItem(tk2dUIItem button)
	{
		ClickBoxWithNumber(Array.IndexOf(boxButtons, button));
	}
}
