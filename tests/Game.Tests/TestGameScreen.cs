using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class TestGameScreen : IGameScreen
{
	public readonly HashSet<WeaponOnTerrainType> HudEffects = new HashSet<WeaponOnTerrainType>();
	public readonly GameObject Root = new GameObject("TestGameScreen");

	public GameObject ParentForTankUI { get { return Root; } }
	public SharingDamageInfo SharingDamageInfo { get; set; }
	public GUILayoutCell ControlWeaponStickCell { get { return null; } }
	public GUILayoutCell ControlTankStickCell { get { return null; } }
	public GUILayoutCell FireButtonCell { get { return null; } }
	public GUILayoutCell WeaponChooseCell { get { return null; } }
	public List<WeaponSlot> WeaponSlots { get { return new List<WeaponSlot>(); } }
	public Transform ControlWeaponStickTransform { get { return Root.transform; } }
	public Transform ControlTankStickTransform { get { return Root.transform; } }
	public Transform FireButtonTransform { get { return Root.transform; } }
	public Transform WeaponChooseTransform { get { return Root.transform; } }
	public Transform FuelTransform { get { return Root.transform; } }
	public Transform CachedTransform { get { return Root.transform; } }
	public Transform SelectButtonTransform { get { return Root.transform; } }
	public bool IsPlayerTankVisible { get; set; }
	public bool IsNeedShowWeaponsBar { set { } }
	public GUILayoutCell DamageLayoutCell { get { return null; } }
	public SkeletonAnimation ControlTankTutorialAnimation { get { return null; } }
	public SkeletonAnimation ControlWeaponTutorialAnimation { get { return null; } }
	public SkeletonAnimation WeaponChooseTutorialAnimation { get { return null; } }
	public void Show() { }
	public EmojiPositionInfo GetPositionForEmoji(bool isFromLeft) { return null; }
	public void UpdateFuelProgresBarVolume(Tank tank, bool isScaleBar = false) { }
	public void SetTimerActive(bool isActive) { }
	public void DeactiveHudOnFire() { }
	public void ChangeWeaponOn(Tank tank, WeaponType weaponType, int weaponLevel) { }
	public void SetTimerFillAmount(float fillAmount, int currentTime) { }
	public void SetActiveHudUpperCornerEffect(UpperCornerEffectType upperCornerEffectType, bool isActive) { }
	public void SetActiveHudEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive)
	{
		if (isActive)
		{
			HudEffects.Add(weaponOnTerrainType);
		}
		else
		{
			HudEffects.Remove(weaponOnTerrainType);
		}
	}
	public void SetActiveHudHillEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive) { SetActiveHudEffectWithType(weaponOnTerrainType, isActive); }
	public void SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive) { }
	public void CustomUpdate() { }
	public void InitializeWeaponSlots(List<WeaponBarInfo> weaponTypes) { }
	public void SetWeaponIcon(string iconName) { }
	public void SetWeaponName(string name) { }
	public void InitHUDWithNicknames(string leftName, string rightName) { }
	public void EnableFireButtons(bool isEnable) { }
	public void EnableMenuButtons(bool isEnable) { }
	public void EnableDisabledFireButtons(bool isEnable) { }
}
