/*
 * Exposes a read-write Color so tweens can animate any implementer's color.
 */
using UnityEngine;

public interface ITweenColor
{
    Color Color { get; set; }
}
