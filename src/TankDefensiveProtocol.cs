using UnityEngine;

public class TankDefensiveProtocol : MonoBehaviour
{
    [SerializeField]
    private float damageDecreasePercent = 30f;
    [SerializeField]
    private GameObject effect;

    public float DamageDecreasePercent
    {
        get { return damageDecreasePercent; }
        set { damageDecreasePercent = Mathf.Clamp(value, 0f, 100f); }
    }

    public GameObject Effect
    {
        get { return effect; }
        set { effect = value; }
    }

    public void SetVisibleEffect(bool isVisible)
    {
        if (effect != null)
        {
            effect.SetActive(isVisible);
        }
    }

    private void OnDestroy()
    {
        if (effect != null && effect != gameObject)
        {
            Destroy(effect);
        }
    }
}
