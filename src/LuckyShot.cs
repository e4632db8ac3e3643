using UnityEngine;

public class LuckyShot : WeaponGeneral
{
    [HeaderAttribute("Lucky shot"), SerializeField]
    private WeaponType[] possibleWeapons;
    private WeaponType currentWeaponType;
    private string  weaponName;

    public override string WeaponName
    {
        get
        {
            return weaponName;
        }
        set
        {
            weaponName = value;
        }
    }

    /// <summary>
    /// A random weapon type is chosen, and every level is rewritten to spawn exactly one of that
    /// weapon.
    /// </summary>
    private void Awake()
    {
        // possibleWeapons must not be empty, or the draw has no valid range.
        currentWeaponType = possibleWeapons[Level.Random.Next(0, possibleWeapons.Length)];
        WeaponName = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(currentWeaponType).WeaponName;

        for (int i = 0; i < WeaponLevelUpgradeSettings.WeaponLevelSettings.Length; i++)
        {
            for (int j = 0; j < WeaponLevelUpgradeSettings.WeaponLevelSettings[i].weaponSpawnObjects.Length; j++)
            {
                WeaponLevelUpgradeSettings.WeaponLevelSettings[i].weaponSpawnObjects[j].spawnWeapon = SingletonMonoBehaviour<CharacterManager>.Instance.WeaponByType(currentWeaponType);
                WeaponLevelUpgradeSettings.WeaponLevelSettings[i].weaponSpawnObjects[j].spawnWeaponCount = 1;
            }
        }
    }

    public override void AfterInstantiateAction()
    {
        base.AfterInstantiateAction();

        // Set after the base call so that the chosen type is what stays on the weapon.
        WeaponType = currentWeaponType;
    }
}
