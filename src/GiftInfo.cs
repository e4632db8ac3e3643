/*
 * Serializable gift entry: type, header color, reward text toggle, sprite name, reward amount.
 */
using UnityEngine;
using System;

[Serializable]
public struct GiftInfo
{
	public GiftType giftType;
	public GiftHeaderType headerType;
	public bool isVisibleRewardText;
	[Enum(typeof(GiftImages)), Header("if gift type = Coins or Gems")]
	public string spriteName;
	public int rewardValue;
}
