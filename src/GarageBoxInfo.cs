/*
 * Serializable garage box description: type, sprite, diamond cost, coin and diamond rewards, popup
 * and info.
 */
using System;

[Serializable]
public struct GarageBoxInfo
{
	public GarageBoxType type;

	public string boxSpriteName;

	public int diamondsCount;

	public int rewardCoins;

	public int rewardDiamonds;

	public PopupBox popupBoxPrefab;

	public ChestInfoMessage infoMessage;

	public ChestUserInfo chestUserInfo;
	
	public string kind;
}
