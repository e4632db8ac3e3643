using Spine.Unity;
using UnityEngine;

public class SkeletonColor : MonoBehaviour, ITweenColor
{
    private Color color = Color.white;

    public Color Color
    {
        get { return color; }
        set
        {
            color = value;
            foreach (SkeletonAnimation skeletonAnimation in GetComponentsInChildren<SkeletonAnimation>(true))
            {
                if (skeletonAnimation.Skeleton != null)
                {
                    skeletonAnimation.Skeleton.SetColor(value);
                }
            }
        }
    }
}
