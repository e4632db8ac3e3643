using UnityEngine;

public class Mark : WeaponGeneral
{
    [Header("Mark")]
    [SerializeField]
    protected WeaponGeneral fallWeaponPrefab;

    [SerializeField]
    protected int fallItemCount = 1;

    [SerializeField]
    protected float markActionDelay = 1f;

    [SerializeField]
    protected float markDestroyDelay = 3f;

    [SerializeField]
    protected float spawnOffsetX = 300f;

    [SerializeField]
    protected float spawnOffsetY = 3000f;

    [SerializeField]
    protected float velocityAngleForEmitedObject = -90f;

    [SerializeField]
    protected float velocityRatioForEmitedObject = 0.5f;

    [SerializeField]
    protected bool isRotateToNormaleAfterCollide = true;

    private bool isAirStrikeStarted;

    public WeaponGeneral FallWeaponPrefab
    {
        get { return fallWeaponPrefab; }
        set { fallWeaponPrefab = value; }
    }

    public int FallItemCount
    {
        get { return fallItemCount; }
        set { fallItemCount = value; }
    }

    protected override void CollisionActivity(CollisionInfo collisionInfo)
    {
        base.CollisionActivity(collisionInfo);

        if (isRotateToNormaleAfterCollide)
        {
            ChangeMoveParametrs(GetCollideNormalAngle(CollideObjectType.Terrain, 20000f), 0f, 0f, 0f);
        }

        if (!isAirStrikeStarted)
        {
            isAirStrikeStarted = true;
            AirStrikeActivity();
        }
    }

    protected virtual void AirStrikeActivity()
    {
        PlayMarkWeaponSound();
        IsDisablePhysic = true;

        if (WeaponEffect != null)
        {
            WeaponEffect.PlayWeaponEffect(WeaponEffectType.IdleEffect, CachedTransform, CachedTransform.position);
        }

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            for (int i = 0; i < fallItemCount; i++)
            {
                Vector3 offset = Vector3.right * ((i - (fallItemCount - 1) * 0.5f) * spawnOffsetX) + Vector3.up * spawnOffsetY;
                SpawnFallWeapon(CollidePosition + offset, i);
            }
        }, markActionDelay);

        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
        {
            IsNeedDestroy = true;
        }, markDestroyDelay);
    }

    protected WeaponGeneral SpawnFallWeapon(Vector3 position, int number)
    {
        if (fallWeaponPrefab == null)
        {
            return null;
        }

        WeaponGeneral weapon = Instantiate(fallWeaponPrefab, transform.parent);
        weapon.transform.position = position;
        weapon.WeaponLevel = WeaponLevel;
        weapon.TankOwner = TankOwner;
        weapon.WeaponType = WeaponType;
        weapon.DivideNumber = number + 1;
        weapon.ParentWeapon = this;
        weapon.ParentWeaponCachedPosition = CachedTransform.position;
        weapon.CreateWeaponId(WeaponId);
        weapon.ChangeMoveParametrs(velocityAngleForEmitedObject, 0f, velocityRatioForEmitedObject);
        ChildEmitAction(weapon);
        Level.WeaponsAddQueue.Add(weapon);

        return weapon;
    }

    protected void PlayMarkWeaponSound()
    {
        if (WeaponSound != null && !string.IsNullOrEmpty(WeaponSound.AnnouncerKey))
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey(WeaponSound.AnnouncerKey);
        }

        PlayAudio(WeaponSoundType.AdditionalSound);
    }
}
