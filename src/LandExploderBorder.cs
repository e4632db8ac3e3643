using System.Collections.Generic;
using UnityEngine;

public class LandExploderBorder : MonoBehaviour
{
    private List<WeaponGeneral> activeWeapons = new List<WeaponGeneral>();
    public  List<WeaponGeneral> ActiveWeapons {
        get { return activeWeapons; }
        set { activeWeapons = value; }
    }

    public void RemoveWeapon(WeaponGeneral weapon)
    {
        // The loop goes backwards so RemoveAt skips nothing, and every copy of the weapon is
        // removed.
        for (int i = ActiveWeapons.Count - 1; i >= 0; i--)
        {
            if (ActiveWeapons[i] == weapon)
            {
                ActiveWeapons.RemoveAt(i);
            }
        }
    }
}
