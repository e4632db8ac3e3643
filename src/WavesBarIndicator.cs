/*
 * Tints and places a single waves bar sprite. Its reported width is the layout cell's size, or 0
 * when no sprite is assigned.
 */
using UnityEngine;

public class WavesBarIndicator : MonoBehaviour
{
    [SerializeField]
    private GUILayoutCell indicator;
    [SerializeField]
    private tk2dSprite sprite;

    public float SpriteWidth { get { return sprite != null ? indicator.SizeValue : 0; } }

    public void SetIndicatorColor(Color color)
    {
        sprite.color = color;
    }

    public void Initialize(Color startColor, Vector3 position)
    {
        sprite.color = startColor;
        transform.localPosition = position;
    }
}
