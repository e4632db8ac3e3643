/*
 * Fills one roulette reel cell from a RouletteReward. Init first resets the icon position, scale,
 * background and the name/card block, then a switch on the reward type picks an icon from the
 * RouletteManager's sprite collections and writes an "x N" label. Coin and gem amounts come from
 * the manager's Coins1–4 and Gems1–2 values, while weapon and tank rewards use the reward's own
 * cardsCount and name. Init can run again on the same cell because every case starts from that
 * reset state.
 */
using UnityEngine;

public class GUIRouletteScrollCell : MonoBehaviour
{
	/// <summary>
	/// Tank icons are drawn at 0.7 of full size. Init resets the scale to one before the switch, so
	/// a reused cell that last showed a tank is not left shrunk.
	/// </summary>
	private const float TANK_ICON_COEFFICENT = 0.7f;

	[SerializeField]
	private tk2dBaseSprite rewardSprite;

	[SerializeField]
	private tk2dBaseSprite rewardBackgroundSprite;

	[SerializeField]
	private tk2dTextMesh rewardLabel;

	[SerializeField]
	private Vector3 spritePosition;

	[Header("WEAPON")]
	[SerializeField]
	private GameObject weaponRootObject;

	[SerializeField]
	private tk2dTextMesh weaponName;

	[SerializeField]
	private tk2dSlicedSprite cardBackground;

    [Header("Colors:")]
    [SerializeField]
    private Color cardColorWeapon;
    [SerializeField]
    private Color cardColorTank;

	private RouletteManager cachedRouletteManager;

	/// <summary>
	/// Fetches the RouletteManager singleton on first use and keeps it. If the cached Unity object
	/// later compares equal to null, it is fetched again.
	/// </summary>
	private RouletteManager CachedRouletteManager
	{
		get
		{
			if (cachedRouletteManager == null)
			{
				cachedRouletteManager = SingletonMonoBehaviour<RouletteManager>.Instance;
			}

			return cachedRouletteManager;
		}
	}

	private void Awake()
	{
		// On retina the serialized offsets and card size are doubled once per instance. Init later
		// overwrites the icon position with spritePosition, which replaces the doubled value.
		if (tk2dSystem.IsRetina)
		{
			rewardSprite.transform.localPosition *= 2f;
			rewardLabel.transform.localPosition *= 2f;
			weaponName.transform.localPosition *= 2f;
            cardBackground.dimensions *= 2f;
		}
	}

	public void Init(RouletteReward currentReward, GUILayoutCell parentCell = null)
	{
		// Starts hidden. Only the weapon and tank cases turn it back on, so coin and gem cells
		// never keep a name from an earlier reward.
		weaponRootObject.SetActive(false);

		tk2dSpriteCollectionData coinsSprites = CachedRouletteManager.SpriteCollections.coins;

		rewardSprite.transform.localPosition = spritePosition;
		// The backdrop sprite shows only for the two tank-upgrade types.
		rewardBackgroundSprite.gameObject.SetActive(currentReward.type == RouletteRewardType.TankUpgrade1 || currentReward.type == RouletteRewardType.TankUpgrade2);
		rewardSprite.scale = Vector3.one;

		switch (currentReward.type)
		{
		case RouletteRewardType.Coins1:
			rewardSprite.SetSprite(coinsSprites, "icon_coins_pinch");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Coins1);
			break;
		case RouletteRewardType.Coins2:
			rewardSprite.SetSprite(coinsSprites, "icon_coins_pocketful");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Coins2);
			break;
		case RouletteRewardType.Coins3:
			// Bigger coin art sits higher: spritePosition plus 5 units times RetinaMultiplier. The
			// same applies to the 25-unit raise used for Coins4 and the gems.
			rewardSprite.transform.localPosition += Vector3.up * 5f * GameManager.RetinaMultiplier;
			
			rewardSprite.SetSprite(coinsSprites, "icon_coins_pile");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Coins3);
			break;
		case RouletteRewardType.Coins4:
			rewardSprite.transform.localPosition += Vector3.up * 25f * GameManager.RetinaMultiplier;
			
			rewardSprite.SetSprite(coinsSprites, "icon_coins_safe");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Coins4);
			break;
		// All four weapon reward types share one layout. The icon and name come from the reward's
		// weapon, and the card count from the reward itself.
		case RouletteRewardType.Weapon5:
		case RouletteRewardType.Weapon10:
		case RouletteRewardType.WeaponBigShot5:
		case RouletteRewardType.WeaponBigShot10:
			rewardSprite.SetSprite(CachedRouletteManager.SpriteCollections.weapons, currentReward.weapon.WeaponIconName);
			weaponRootObject.SetActive(true);
			weaponName.text = currentReward.weapon.WeaponName;
			rewardLabel.text = string.Format("x {0}", currentReward.cardsCount);
            cardBackground.color = cardColorWeapon;
			break;
		case RouletteRewardType.TankUpgrade1:
		case RouletteRewardType.TankUpgrade2:
			rewardSprite.SetSprite(CachedRouletteManager.SpriteCollections.tanks, currentReward.tank.TankSpriteName);
			weaponRootObject.SetActive(true);
			weaponName.text = currentReward.tank.TankName;
			// The tank's backdrop sprite comes from the same tanks collection as its icon.
			rewardBackgroundSprite.SetSprite(CachedRouletteManager.SpriteCollections.tanks, currentReward.tank.TankBackgroundSpriteName);
			rewardSprite.scale = Vector3.one * TANK_ICON_COEFFICENT;
			rewardLabel.text = string.Format("x {0}", currentReward.cardsCount);
            cardBackground.color = cardColorTank;
			break;
		// A reward type with no case here keeps the label text from the previous Init.
		case RouletteRewardType.Gems1:
			rewardSprite.transform.localPosition += Vector3.up * 25f * GameManager.RetinaMultiplier;

			rewardSprite.SetSprite(coinsSprites, "gems_3");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Gems1);
			break;
		case RouletteRewardType.Gems2:
			rewardSprite.transform.localPosition += Vector3.up * 25f * GameManager.RetinaMultiplier;

			rewardSprite.SetSprite(coinsSprites, "gems_5");
			rewardLabel.text = string.Format("x {0}", CachedRouletteManager.Gems2);
			break;
		}
	}
}
