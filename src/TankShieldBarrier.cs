using UnityEngine;

public class TankShieldBarrier : MonoBehaviour
{
    [SerializeField]
    private float shieldBarrierRadius = 500f;

    [SerializeField]
    private int healthPoints = 1000;

    private Transform cachedTransform;

    public float ShieldBarrierRadius
    {
        get { return shieldBarrierRadius; }
        set { shieldBarrierRadius = value; }
    }

    public int HealthPoints
    {
        get { return healthPoints; }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    private void OnEnable()
    {
        if (!SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.TankShieldBarriers.Contains(this))
        {
            SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.TankShieldBarriers.Add(this);
        }
    }

    public void ApplyDamage(int damage)
    {
        healthPoints -= Mathf.Max(0, damage);

        if (healthPoints <= 0)
        {
            Tank tank = GetComponentInParent<Tank>();
            if (tank != null && tank.TankShieldBarrier == this)
            {
                tank.TankShieldBarrier = null;
            }
            else
            {
                SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.RemoveShieldBarrier(this);
            }
        }
    }
}
