using UnityEngine;

public class Mine : MonoBehaviour
{
    [Header("Mine")]
    [SerializeField]
    private float radius = 300f;

    [SerializeField]
    private WeaponType weaponType;

    [SerializeField]
    private string iconSpriteName;

    private WeaponDamage weaponDamage;
    private Transform cachedTransform;

    public Tank TankOwner { get; set; }

    public bool IsExploded { get; set; }

    public float Radius
    {
        get { return radius; }
        set { radius = value; }
    }

    public WeaponType WeaponType
    {
        get { return weaponType; }
        set { weaponType = value; }
    }

    public string IconSpriteName
    {
        get { return iconSpriteName; }
        set { iconSpriteName = value; }
    }

    public WeaponDamage WeaponDamage
    {
        get
        {
            if (weaponDamage == null)
            {
                weaponDamage = GetComponent<WeaponDamage>();
            }

            return weaponDamage;
        }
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
        IsExploded = false;

        if (!SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.MinesOnTerrain.Contains(this))
        {
            SingletonMonoBehaviour<EffectsOnTerrainManager>.Instance.MinesOnTerrain.Add(this);
        }
    }

    public virtual void ExplodeMine()
    {
        IsExploded = true;

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (WeaponDamage != null)
        {
            WeaponDamage.SetPosition(CachedTransform.position);
            WeaponDamage.Explode(SingletonMonoBehaviour<LevelManager>.Instance.Level);
        }

        WeaponEffect weaponEffect = GetComponent<WeaponEffect>();
        if (weaponEffect != null)
        {
            weaponEffect.PlayWeaponEffect(WeaponEffectType.OnExplosion, SingletonMonoBehaviour<TerrainManager>.Instance.CurrentTerrain.EffectsRoot, CachedTransform.position);
        }

        ObjectPoolHelper.ReturnToPool(gameObject);
    }
}
