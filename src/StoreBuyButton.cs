using System;
using UnityEngine;

public class StoreBuyButton : MonoBehaviour
{
	[SerializeField]
	private tk2dUIItem button;

	[SerializeField]
	private string shopItemID;

	public event Action<string> OnBuyButtonClick;

	public string CurrentShopItemID
	{
		get { return shopItemID; }
		set { shopItemID = value; }
	}

	private void OnEnable()
	{
		if (button == null)
		{
			button = GetComponent<tk2dUIItem>();
		}
		if (button != null)
		{
			button.OnClick += Button_OnClick;
		}
	}

	private void OnDisable()
	{
		if (button != null)
		{
			button.OnClick -= Button_OnClick;
		}
	}

	private void Button_OnClick()
	{
		if (OnBuyButtonClick != null)
		{
			OnBuyButtonClick(shopItemID);
		}
	}
}
