/*
 * Contract for the in-battle screen. It exposes the layout cells and transforms of the control
 * sticks, fire button, weapon chooser and fuel bar, plus the Spine tutorial animations. Its
 * methods update the timer, fuel, weapon, nickname and effect visuals. Callers reach the HUD only
 * through these members, so anything added here must be implemented by every class that implements
 * the interface.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
/// <summary>
/// Game screen interface.
/// </summary>
public interface IGameScreen
{
    GameObject ParentForTankUI { get; }
    SharingDamageInfo SharingDamageInfo { get; }
    GUILayoutCell ControlWeaponStickCell { get; }
    GUILayoutCell ControlTankStickCell { get; }
    GUILayoutCell FireButtonCell { get; }
    GUILayoutCell WeaponChooseCell { get; }
    List<WeaponSlot> WeaponSlots { get; }
    Transform ControlWeaponStickTransform { get; }
    Transform ControlTankStickTransform { get; }
    Transform FireButtonTransform { get; }
    Transform WeaponChooseTransform { get; }
    Transform FuelTransform { get; }
	Transform CachedTransform {get;}
    Transform SelectButtonTransform { get; }

    bool IsPlayerTankVisible { get; set; }
    /// <summary>
    /// Write-only: callers can toggle the weapons bar but cannot read its state back through this
    /// interface.
    /// </summary>
    bool IsNeedShowWeaponsBar { set; }
    GUILayoutCell DamageLayoutCell { get; }

    SkeletonAnimation ControlTankTutorialAnimation { get; }
    SkeletonAnimation ControlWeaponTutorialAnimation { get; }
    SkeletonAnimation WeaponChooseTutorialAnimation { get; }

    void Show();
    /// <summary>
    /// The bool picks the side of the screen the emoji position is taken for.
    /// </summary>
    EmojiPositionInfo GetPositionForEmoji(bool isFromLeft);
    /// <summary>
    /// isScaleBar is optional and defaults to false when callers omit it.
    /// </summary>
    void UpdateFuelProgresBarVolume(Tank tank, bool isScaleBar = false);
    void SetTimerActive(bool isActive);
    void DeactiveHudOnFire();
    void ChangeWeaponOn(Tank tank, WeaponType weaponType, int weaponLevel);
    void SetTimerFillAmount(float fillAmount, int currentTime);
    void SetActiveHudUpperCornerEffect(UpperCornerEffectType upperCornerEffectType, bool isActive);
    void SetActiveHudEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive);
    void SetActiveHudHillEffectWithType(WeaponOnTerrainType WeaponOnTerrainType, bool isActive);
    void SetActiveHudMoveControlEffectWithType(WeaponOnTerrainType weaponOnTerrainType, bool isActive);
    void CustomUpdate();
	void InitializeWeaponSlots(List<WeaponBarInfo> weaponTypes);
    void SetWeaponIcon(string iconName);
	void SetWeaponName(string name);
    void InitHUDWithNicknames(string leftName, string rightName);
	void EnableFireButtons(bool isEnable);
	void EnableMenuButtons(bool isEnable);
	void EnableDisabledFireButtons(bool isEnable);
}
