/*
 * Spawns effects by EffectType from pooled prefabs. An inspector table maps each type to a prefab
 * link, and the public overloads all forward to one creation routine. That routine pops an
 * instance from the prefab's pool, parents and positions it, and can hand it back to the pool
 * after a delay through the Scheduler.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    #region Inspector
    [SerializeField, Header("Effects")]
    private EffectTypeInfo[] effectTypeInfos;
    #endregion

    #region Private
    private Dictionary<int, AssetLink> effectsTypeInfoDictionary;
    #endregion

    #region Properties
    /// <summary>
    /// Built on first access, and for duplicate effect types only the first table entry is kept.
    /// </summary>
    public Dictionary<int, AssetLink> EffectsTypeInfoDictionary
    {
        get
        {
            if (effectsTypeInfoDictionary == null)
            {
                effectsTypeInfoDictionary = new Dictionary<int, AssetLink>();

                for (int i = 0; i < effectTypeInfos.Length; i++)
                {
                    if (!effectsTypeInfoDictionary.ContainsKey((int)effectTypeInfos[i].effectType))
                        effectsTypeInfoDictionary.Add((int)effectTypeInfos[i].effectType, effectTypeInfos[i].effectPrefabLink);
                }
            }

            return effectsTypeInfoDictionary;
        }
    }
    #endregion

    #region PublicMethods
    /// <summary>
    /// Places the effect at the parent's origin, and it is returned to the pool after one second
    /// only if mustDestroy is set.
    /// </summary>
    public GameObject PlayEffectWith(EffectType effectType, Transform parent, bool mustDestroy = false)
    {
        return CreateEffect(effectType, parent, Vector3.zero, 1f, mustDestroy);
    }

    /// <summary>
    /// Passes no mustDestroy, so the effect is never scheduled for return here.
    /// </summary>
    public GameObject PlayEffectWith(EffectType effectType, Transform parent, Vector3 localPosition)
    {
        return CreateEffect(effectType, parent, localPosition, 1f);
    }

    /// <summary>
    /// Returns the effect to the pool after timeToDestroy seconds unless mustDestroy is false.
    /// </summary>
    public GameObject PlayEffectWith(EffectType effectType, Transform parent, float timeToDestroy, bool mustDestroy = true)
    {
        return CreateEffect(effectType, parent, Vector3.zero, timeToDestroy, mustDestroy);
    }
    #endregion

    #region PrivateMethods
    private GameObject CreateEffect(EffectType effectType, Transform parent, Vector3 localPosition, float timeTodestroy = 1f, bool mustDestroy = false)
    {
        AssetLink link;
        EffectsTypeInfoDictionary.TryGetValue((int)effectType, out link);

        // An effect type without a link is logged, and null is returned.
        if (link != null)
        {
            ObjectPool pool = PoolManager.Instance.PoolForObject((GameObject) link.GetAsset());
            // autoExtend lets Pop grow the pool when every instance is in use.
            pool.autoExtend = true;
            GameObject effect = pool.Pop();
            effect.transform.parent = parent;
            effect.transform.localPosition = localPosition;

            if (mustDestroy)
            {
                Scheduler.Instance.CallMethodWithDelay(this, () =>
                {
                    // Unity's null check skips an instance that was destroyed before the delay ran
                    // out.
                    if (effect != null)
                    {
                        ObjectPoolHelper.ReturnToPool(effect);
                    }
                }, timeTodestroy);
            }

            return effect;
        }
        else
        {
            CustomDebug.Log("Not set link to effect prefab with type" + effectType.ToString());
            return null;
        }
    }
    #endregion
}
