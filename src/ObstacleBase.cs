using UnityEngine;

public abstract class ObstacleBase : MonoBehaviour
{
    private Transform cachedTransform;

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

    public abstract string PrefabName { get; }

    public string SerializedData
    {
        get { return Serialize(); }
        set { Deserialize(value); }
    }

    protected abstract string Serialize();

    protected abstract void Deserialize(string jsonString);

    public GameObject LastCollidedObject { get; private set; }

    public virtual void OnCollisionEnter2D(Collision2D collision)
    {
        LastCollidedObject = collision.gameObject;
    }
}
