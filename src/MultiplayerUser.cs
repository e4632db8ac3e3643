/*
 * Flat data record for a multiplayer player, covering profile, tanks, weapons, chests, currencies,
 * rating, team and daily-gift state.
 */
using UnityEngine;

public class MultiplayerUser
{
	public string _id;
	public string nickname_TANKS;
	public AccountInfoTank[] tanks;
	public AccountInfoWeapon[] weapons;
	public int level;
	public int experience;
	public string fbAvatarUrl;
	public bool living;
	public int enemyDamages;
	public int team;
	public string lastEntry_TANKS;
	public int rating;
	public SocialInfo socialInfo;
	public ChestUserInfo[] chests;
	/// <summary>
	/// Times such as serverTime and dailyGiftsFinishTime are kept as strings, so any date
	/// arithmetic has to parse them first.
	/// </summary>
	public string serverTime;
	public int gems_TANKS;
	public int coins_TANKS;
	public string dailyGiftsFinishTime;
	public int dailyGiftsCount;

	public void MultiplayerUserDebug()
	{
	}
}
