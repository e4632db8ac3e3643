/*
 * Sets up one purchasable pack panel. Awake scales child mesh positions and the back sprite size
 * by the retina multiplier. InitWithPackInfo then writes the name to the label and its shadow,
 * sets the sprites and prices, hides the timer layout and starts the pack's effect on this
 * transform.
 */
using UnityEngine;

public class ShopPack : MonoBehaviour
{
	[SerializeField] tk2dSlicedSprite 	backSprite;
	[SerializeField] tk2dTextMesh 		packLabel;
	[SerializeField] tk2dTextMesh 		packShadowLabel;
	[SerializeField] tk2dSprite 		headerSprite;
	[SerializeField] tk2dUIItem		    buyButton;
	[SerializeField] GameObject 		priceObject;
	[SerializeField] GameObject 		priceWithTimerObject;
	[SerializeField] tk2dTextMesh[] 	priceLabels;
	[SerializeField] tk2dTextMesh 		timerLabel;
	[SerializeField] tk2dTextMesh 		diamondsCountLabel;
	[SerializeField] tk2dTextMesh       coinsCountLabel;
	[SerializeField] tk2dTextMesh 		boxesCountLabel;
	
	void Awake()
	{
		tk2dBaseMesh[] _baseMeshs = GetComponentsInChildren<tk2dBaseMesh>();
		
		for (int i = 0; i < _baseMeshs.Length; i ++)
		{
			_baseMeshs[i].CachedTransform.localPosition *= GameManager.RetinaMultiplier;
		}
		
		backSprite.dimensions *= GameManager.RetinaMultiplier;
	}
	
	public void InitWithPackInfo(PackInfo info)
	{
		packLabel.text = info.packName;
		packShadowLabel.text = info.packName;
		
		backSprite.SetSprite(info.backSpriteName);
		headerSprite.SetSprite(info.headerSpriteName);
		
		for (int i = 0; i < priceLabels.Length; i ++)
		{
			// Every price label gets the same text, "$" followed by the price's ToString output.
			priceLabels[i].text = "$" + info.priceInBucks.ToString();
		}
		
		priceWithTimerObject.SetActive(false);
		
		SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(info.effectType, transform, false);
	}
}
