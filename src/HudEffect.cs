using System;
using System.Collections.Generic;
using UnityEngine;

public class HudEffect : MonoBehaviour
{
	[Serializable]
	public struct UpperCornerEffect
	{
		public UpperCornerEffectType type;
		public GameObject effect;
	}

	[SerializeField]
	private List<HudEffectInfo> hudEffectsInfo = new List<HudEffectInfo>();

	[SerializeField]
	private List<UpperCornerEffect> upperCornerEffects = new List<UpperCornerEffect>();

	[SerializeField]
	private Transform bottomEffectParentPortrait;

	[SerializeField]
	private Transform bottomEffectParentLandscape;

	[SerializeField]
	private Transform hillEffectParent;

	[SerializeField]
	private Transform moveControlEffectParent;

	private readonly Dictionary<WeaponOnTerrainType, GameObject> weaponEffects = new Dictionary<WeaponOnTerrainType, GameObject>();
	private readonly Dictionary<WeaponOnTerrainType, GameObject> hillEffects = new Dictionary<WeaponOnTerrainType, GameObject>();
	private readonly Dictionary<WeaponOnTerrainType, GameObject> moveControlEffects = new Dictionary<WeaponOnTerrainType, GameObject>();
	private readonly HashSet<WeaponOnTerrainType> activeMoveControlTypes = new HashSet<WeaponOnTerrainType>();
	private bool isMoveControlVisible = true;
	private bool isVertical = true;

	private Transform BottomParent
	{
		get
		{
			Transform parent = isVertical ? bottomEffectParentPortrait : bottomEffectParentLandscape;
			return parent != null ? parent : transform;
		}
	}

	public void SetEffectForWeaponOnTerrainType(WeaponOnTerrainType type, bool isActive)
	{
		SetEffect(weaponEffects, type, isActive, false, BottomParent);
	}

	public void SetEffectForHillOnTerrainType(WeaponOnTerrainType type, bool isActive)
	{
		SetEffect(hillEffects, type, isActive, false, hillEffectParent != null ? hillEffectParent : BottomParent);
	}

	public void SetActiveMoveControlEffectWithType(WeaponOnTerrainType type, bool isActive)
	{
		SetEffect(moveControlEffects, type, isActive, true, moveControlEffectParent != null ? moveControlEffectParent : transform);
		GameObject effect;
		if (moveControlEffects.TryGetValue(type, out effect) && effect != null)
		{
			effect.SetActive(isActive && isMoveControlVisible);
		}
	}

	public void SetActiveMoveControlEffect(bool isVisible)
	{
		isMoveControlVisible = isVisible;
		foreach (KeyValuePair<WeaponOnTerrainType, GameObject> pair in moveControlEffects)
		{
			if (pair.Value != null)
			{
				pair.Value.SetActive(isVisible && activeMoveControlTypes.Contains(pair.Key));
			}
		}
	}

	public void SetActiveUpperCornerEffectWithType(UpperCornerEffectType type, bool isActive)
	{
		foreach (UpperCornerEffect item in upperCornerEffects)
		{
			if (item.type == type && item.effect != null)
			{
				item.effect.SetActive(isActive);
			}
		}
	}

	public void ChangeEffectParentForNewOrientation(bool isVerticalOrientation)
	{
		isVertical = isVerticalOrientation;
		foreach (GameObject effect in weaponEffects.Values)
		{
			if (effect != null)
			{
				effect.transform.SetParent(BottomParent, false);
			}
		}
	}

	private void SetEffect(Dictionary<WeaponOnTerrainType, GameObject> effects, WeaponOnTerrainType type, bool isActive, bool isMoveControl, Transform parent)
	{
		if (isMoveControl)
		{
			if (isActive)
			{
				activeMoveControlTypes.Add(type);
			}
			else
			{
				activeMoveControlTypes.Remove(type);
			}
		}
		GameObject effect;
		if (!effects.TryGetValue(type, out effect) || effect == null)
		{
			if (!isActive)
			{
				return;
			}
			int index = hudEffectsInfo.FindIndex(item => item.weaponOnTerrainType == type);
			if (index < 0)
			{
				return;
			}
			HudEffects links = hudEffectsInfo[index].hudEffectsPrefab;
			AssetLink link = isMoveControl ? links.moveControlHudEffectPrefabLink : links.buttomHudEffecPrefabLink;
			GameObject prefab = link != null ? link.GetAsset() as GameObject : null;
			if (prefab == null)
			{
				return;
			}
			effect = Instantiate(prefab, parent);
			effect.transform.localPosition = Vector3.zero;
			effects[type] = effect;
		}
		effect.SetActive(isActive);
	}
}
