/*
 * Stand sprite pair whose Resize sets the lower part's y scale so its untrimmed bounds match a
 * height (bounds 2 at scale 1, height 5 gives 2.5), x scale becoming 0.01.
 */
using UnityEngine;

public class BezierPlatformStand : MonoBehaviour
{
    [SerializeField()]
    private tk2dSprite lowerPart;

    [SerializeField()]
    private tk2dSprite upperSprite;

    public Vector3 UpperSpriteSize
    {
        get
        {
            return upperSprite.GetUntrimmedBounds().size;
        }
    }

    public void Resize(float height)
    {
        lowerPart.scale = new Vector3(0.01f, height / lowerPart.GetUntrimmedBounds().size.y * lowerPart.scale.y);
    }
}
