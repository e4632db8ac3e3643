/*
 * A damage component on a weapon or a mine that turns an impact into a level explosion or a direct
 * tank hit. Explode fills the damage position from the weapon's collision point, or from its own
 * transform if no weapon is cached. It then asks the level to apply the explosion, raises the
 * static OnExplosion event, can shake the camera and plays the explosion sound. Hit does the same
 * for a single tank through Level.ApplyHit. The serialized flags decide which of the two has any
 * effect.
 */
using UnityEngine;
using System;

public class WeaponDamage : DamageBase
{
    #region Serializable fields

    [SerializeField]
    protected bool isExplosion;

    [SerializeField]
    private bool isHit;

    #endregion


    private WeaponGeneral weapon;
    private WeaponSound weaponSound;
    private Mine mine;

    #region Properties

    public WeaponGeneral Weapon
	{
		get
        {
            if(weapon == null)
            {
                weapon = GetComponent<WeaponGeneral>();
            }

            return weapon;
        }
		set
        { 
            weapon = value;
        }
	}

    public Mine Mine
    {
        get
        {
            if (mine == null)
            {
                mine = GetComponent<Mine>();
            }

            return mine;
        }
        set
        {
            mine = value;
        }
    }

    private WeaponSound WeaponSound
    {
        get
        {
            if (weaponSound == null)
            {
                weaponSound = GetComponent<WeaponSound>();
            }

            return weaponSound;
        }
        set
        {
            weaponSound = value;
        }
    }

    #endregion

    /// <summary>
    /// A static event, so every subscriber hears every weapon's explosion.
    /// </summary>
    public static event Action OnExplosion;


    public static float AddExplodeForce(Vector3 position, DamageInfo explosionInfo)
    {
        float distanceFromTheTerrainToUnit = Vector3.Distance(position, explosionInfo.position);
        float forwardMagnitude = 0f;

        // The falloff is linear with distance, capped by maxForce and then divided by it. For
        // example, with radius 100, distance 25 and maxForce 2 it gives min(0.75, 2) / 2 = 0.375.
        // Units beyond the radius give negative values.
        forwardMagnitude = Mathf.Min((explosionInfo.radius - distanceFromTheTerrainToUnit) / explosionInfo.radius, explosionInfo.maxForce) * 1f / explosionInfo.maxForce;

        return forwardMagnitude;
    }

    public override void Explode(Level level, DecalType decalType = DecalType.None, bool isWithShake = true, bool isWithTaptic = true)
    {
        if (isExplosion)
        {
            // Base gets isWithTaptic as true. The caller's flag is only used for the camera shake
            // below.
            base.Explode(level, decalType, isWithShake, true);

            damageInfo.position = weapon != null ? Weapon.CollidePosition : transform.position;

            InitializeWeapon();

            // Passes the mine as well, so a mine using this component is reported alongside its
            // linked weapon.
            level.Explode(damageInfo, Weapon, null, this.Mine);

            if (OnExplosion != null)
            {
                OnExplosion();
            }

            if (isWithShake)
            {
                CameraController controller = GameManager.Instance.GameCameraController;

                controller.ApplyShakeWithDuration(0.5f, DamageInfo.explosionDamage / SCALE, isWithTaptic, damageInfo.cameraShakeType);
            }

            // Prefers the weapon's sound component over one on this object. PlayAudio runs only
            // when neither exists.
            WeaponSound sound = Weapon != null ? Weapon.WeaponSound : WeaponSound;

            if (sound != null)
            {
                string key = sound.SoundKeyForWeaponSoundType(WeaponSoundType.OnExplosion);

                // A null key means no sound is configured for OnExplosion, and nothing plays.
                if (key != null)
                {
                    AudioManager.Instance.PlayAudioWithKey(key, damageInfo.position);
                }
            }

            else if (Weapon != null)
            {
                Weapon.PlayAudio(WeaponSoundType.OnExplosion);
            }
        }
    }

    public void SetPosition(Vector3 position)
    {
        this.damageInfo.position = position;
    }

    public void Hit(Level level, Tank damagedTank)
    {
        // Does nothing unless isHit is set in the inspector. It fills the owner and the weapon
        // type before the level applies the hit.
        if (isHit)
        {
            damageInfo.ownerTank = Weapon.TankOwner;
            damageInfo.weaponType = Weapon.WeaponType;

            damageInfo.position = weapon != null ? Weapon.CollidePosition : transform.position;

            level.ApplyHit(damagedTank, damageInfo, Weapon);
        }
    }
}
