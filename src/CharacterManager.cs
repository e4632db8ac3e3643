/*
 * Finds tank characters and weapon prefabs assigned in the inspector by linear search. A missing
 * tank or character throws, while an unknown weapon type falls back to the first prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : SingletonMonoBehaviour<CharacterManager>
{
    #region Inspector variables
    [SerializeField]
    private Character[] characters;
    [SerializeField]
    private List<WeaponGeneral> weaponsPrefabs;
	#endregion

	#region Properties
	public List<WeaponGeneral> WeaponPrefabs
    {
        get { return this.weaponsPrefabs; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Returns the first prefab of the matching type, otherwise the first prefab in the list. An
    /// empty list makes that fallback throw ArgumentOutOfRangeException.
    /// </summary>
    public WeaponGeneral WeaponByType(WeaponType weaponType)
    {
        foreach (WeaponGeneral item in weaponsPrefabs)	
        {
            if (item.WeaponType == weaponType)
            {
                return item;
            }
        }
        return this.weaponsPrefabs[0];
    }

    public Tank TankByType(TankType tankType)
    {
        foreach (Character item in this.characters)
        {
            if (item.TankType == tankType)
            {
                return item.Tank;
            }
        }
        throw new Exception("Missing tank with characterType: " + tankType);
    }

    public Character CharacterByTankType(TankType tankType)
    {
        foreach (Character item in this.characters)
        {
            if (item.TankType == tankType)
            {
                return item;
            }
        }
        throw new Exception("Missing character with tank type: " + tankType);
    }

    /// <summary>
    /// Returns the first character whose Tank compares equal with ==; no match throws.
    /// </summary>
    public Character CharacterByTank(Tank tank)
    {
        foreach (Character item in this.characters)
        {
            if (item.Tank == tank)
            {
                return item;
            }
        }
        throw new Exception("Missing character for tank:" + tank);
    }
	#endregion
}
