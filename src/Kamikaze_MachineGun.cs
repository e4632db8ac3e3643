/*
 * When it has a parent weapon, sets its launch angle to the parent's z rotation plus a random
 * offset of up to half the spread angle either way.
 */
using UnityEngine;

public class Kamikaze_MachineGun : WeaponGeneralCollision
{
    [Header("KamikazeEmpty")]
    [SerializeField]
    private int kamikazeSpreadAngle;

    protected override void StartMovingAction()
    {
        base.StartMovingAction();

        if (ParentWeapon != null)
        {
            ChangeMoveParametrs(ParentWeapon.CachedTransform.eulerAngles.z + Level.Random.Next(-kamikazeSpreadAngle / 2, kamikazeSpreadAngle / 2), 0, 0);
        }
    }
}
