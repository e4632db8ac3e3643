/*
 * Maps weapon sound types to audio keys and holds an announcer key. Awake builds the lookup, and
 * callers fetch a key by type.
 */
using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class WeaponSound : MonoBehaviour
{
    #region Serializable Fields

    [SerializeField]
    private WeaponSoundInfo[] weaponSounds;

    [Header("Announcer")]
    [Enum(typeof(AudioKeys.Announcer))]
    [SerializeField]
    private string announcerKey;

    #endregion

    #region Private Fields

    private string flyAudioKey;


    private Dictionary<int, string> weaponSoundForType = new Dictionary<int, string>();

    #endregion

    #region MonoBehaviour Functions

    private void Awake()
    {
        SetSounds();
    }

    #endregion


    #region Properties

    public string AnnouncerKey
    {
        get
        {
            return announcerKey;
        }
    }

    #endregion

    public string SoundKeyForWeaponSoundType(WeaponSoundType weaponSoundType)
    {
		string key = null;

        // Returns null when no sound is mapped for the type. WeaponDamage checks for null before
        // playing.
        if (!weaponSoundForType.TryGetValue((int)weaponSoundType, out key))
        {
        }

		return key;
    }
    
    private void SetSounds ()
    {
        for (int i = 0; i < weaponSounds.Length; i++)
        {
            // If a type is listed more than once, the first entry wins and later duplicates are
            // skipped without an error.
            if (!weaponSoundForType.ContainsKey((int)weaponSounds[i].weaponSoundType))
            {
                weaponSoundForType.Add((int)weaponSounds[i].weaponSoundType, weaponSounds[i].audioKey);
            }
        }
    }
}
