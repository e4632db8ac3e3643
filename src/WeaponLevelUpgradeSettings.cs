/*
 * Exposes a read-only, inspector-set array of weapon level settings for other components to read.
 */
using UnityEngine;


public class WeaponLevelUpgradeSettings : MonoBehaviour
{

    #region Serializable Fields

    [SerializeField]
    private WeaponLevelSettings[] weaponLevelSettings;

    #endregion

    #region Properties

    public WeaponLevelSettings[] WeaponLevelSettings
    {
        get
        {
            return weaponLevelSettings;
        }
    }



    #endregion
}
