using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class Emission : MonoBehaviour
{
    [SerializeField]
    private EmissionType emissionType;

    [SerializeField]
    private WeaponGeneral[] emittedObjectsPrefabs;

    [SerializeField]
    private float spreadAngle = 30f;

    [SerializeField]
    private float velocityRatio;

    [SerializeField]
    private float burstDelay = 0.1f;

    [SerializeField]
    private float lineDistance = 150f;

    private List<WeaponGeneral> emittedObjects;

    public EmissionType EmissionType
    {
        get { return emissionType; }
        set { emissionType = value; }
    }

    public float BurstDelay
    {
        get { return burstDelay; }
    }

    public WeaponGeneral[] EmittedObjectsPrefabs
    {
        get
        {
            if (emittedObjectsPrefabs == null)
            {
                emittedObjectsPrefabs = new WeaponGeneral[0];
            }

            return emittedObjectsPrefabs;
        }
    }

    public List<WeaponGeneral> EmittedObjects
    {
        get
        {
            if (emittedObjects == null)
            {
                emittedObjects = new List<WeaponGeneral>(EmittedObjectsPrefabs);
            }

            return emittedObjects;
        }
    }

    public void AddEmittedObjectPrefab(WeaponGeneral prefab, int count)
    {
        for (int i = 0; i < count; i++)
        {
            EmittedObjects.Add(prefab);
        }
    }

    public WeaponGeneral EmitObject(WeaponGeneral parent, int index)
    {
        int count = EmittedObjects.Count;
        float angle = parent.VelocityAngle;
        Vector3 position = parent.CachedTransform.position;

        switch (emissionType)
        {
            case EmissionType.Divide:
                angle += count > 1 ? spreadAngle * ((float)index / (count - 1) - 0.5f) : 0f;
                break;
            case EmissionType.DivideCircle:
                angle += 360f * index / count;
                break;
            case EmissionType.DivideLine:
                position += Quaternion.Euler(0f, 0f, angle + 90f) * Vector3.right * (lineDistance * (index - (count - 1) * 0.5f));
                break;
            case EmissionType.Burst:
                angle = parent.CachedTransform.eulerAngles.z;
                break;
        }

        WeaponGeneral weapon = Instantiate(EmittedObjects[index], parent.transform.parent);
        weapon.transform.position = position;
        weapon.WeaponType = parent.WeaponType;
        weapon.WeaponLevel = parent.WeaponLevel;
        weapon.TankOwner = parent.TankOwner;
        weapon.ParentWeapon = parent;
        weapon.ParentWeaponCachedPosition = parent.CachedTransform.position;
        weapon.DivideNumber = index + 1;
        weapon.CreateWeaponId(parent.WeaponId);
        weapon.SetStartMoveParametrs(angle, parent.MovementsPhysics.WindVelocity, velocityRatio > 0f ? 0f : parent.Velocity, velocityRatio);
        parent.ChildEmitAction(weapon);
        SingletonMonoBehaviour<LevelManager>.Instance.Level.WeaponsAddQueue.Add(weapon);

        return weapon;
    }
}
