/*
 * Lays out and fills one shop offer card for either diamonds or coins. Awake scales the card's
 * child mesh positions and its back and shine sprite sizes by the retina multiplier once.
 * Afterwards one of the two Init methods sets the icon, the badges, the shine color and the button
 * style.
 */
using UnityEngine;

public class ShopCard : MonoBehaviour
{
	[SerializeField] private tk2dSprite        iconSprite;
	[SerializeField] private tk2dSlicedSprite  backSprite;
	[SerializeField] private tk2dSlicedSprite  shineSprite;
	[SerializeField] private GameObject        bestValueObject;
	[SerializeField] private GameObject        mostPopularObject;
	[SerializeField] private tk2dSprite        cardButtonSprite;
	[SerializeField] private tk2dUIItem        cardButton;
	[SerializeField] private tk2dTextMesh      cardButtonLabel;
	[SerializeField] private Color             bestValueShineColor;
	[SerializeField] private Color             mostPopularShineColor;
	[SerializeField] private Color             diamondsLabelColor;
	[SerializeField] private Color             coinsLabelColor;
	
	private const string DIAMONDS_BUTTON_SPRITE_NAME = "btn_shop_buy_for_gems";
	private const string COINS_BUTTON_SPRITE_NAME = "btn_shop_buy_for_money";
	
	void Awake()
	{
		tk2dBaseMesh[] _baseMeshs = GetComponentsInChildren<tk2dBaseMesh>();
		
		for (int i = 0; i < _baseMeshs.Length; i ++)
		{
			// Each position is multiplied once per instance, e.g. a child at (10, 5) with a
			// multiplier of 2 ends at (20, 10).
			_baseMeshs[i].CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		}
		// Sliced sprites size themselves through dimensions rather than transform scale, so their
		// sizes are multiplied here separately.
		backSprite.dimensions *= GameManager.RetinaMultiplier;
		shineSprite.dimensions *= GameManager.RetinaMultiplier;
	}
	
	void OnEnable()
	{

	}
	
	void OnDisable()
	{

	}
	
	public void InitWithDiamondsInfo(DiamondsInfo infoDiamonds)
	{
		iconSprite.SetSprite(infoDiamonds.iconSpriteName);
		bestValueObject.SetActive(infoDiamonds.isBestValue);
		mostPopularObject.SetActive(infoDiamonds.isMostPopular);
		// The shine shows when either badge is on; if both flags are set, the best value color
		// wins because it is tested first.
		shineSprite.gameObject.SetActive(infoDiamonds.isBestValue || infoDiamonds.isMostPopular);
		
		if (infoDiamonds.isBestValue)
		{
			shineSprite.color = bestValueShineColor;
		}
		else if (infoDiamonds.isMostPopular)
		{
			shineSprite.color = mostPopularShineColor;
		}
		
		// Button sprite and label color tell the currency apart; the coins variant below differs
		// from this method only here.
		cardButtonSprite.SetSprite(DIAMONDS_BUTTON_SPRITE_NAME);
		cardButtonLabel.color = diamondsLabelColor;
	}
	
	public void InitWithCoinsInfo(CoinsInfo infoCoins)
	{
		iconSprite.SetSprite(infoCoins.iconSpriteName);
		bestValueObject.SetActive(infoCoins.isBestValue);
		mostPopularObject.SetActive(infoCoins.isMostPopular);
		shineSprite.gameObject.SetActive(infoCoins.isBestValue || infoCoins.isMostPopular);
		
		if (infoCoins.isBestValue)
		{
			shineSprite.color = bestValueShineColor;
		}
		else if (infoCoins.isMostPopular)
		{
			shineSprite.color = mostPopularShineColor;
		}
		
		cardButtonSprite.SetSprite(COINS_BUTTON_SPRITE_NAME);
		cardButtonLabel.color = coinsLabelColor;
	}
}
