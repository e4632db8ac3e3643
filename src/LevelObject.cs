using UnityEngine;

public class LevelObject : MonoBehaviour
{
    [SerializeField]
    private CollideObjectType collideObjectType;

    public CollideObjectType CollideObjectType
    {
        get { return collideObjectType; }
        set { collideObjectType = value; }
    }
}
